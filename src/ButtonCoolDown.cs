using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on an ability button: each click greys the button for coolDown × CD_multiplier seconds,
/// the grey image filling down as the time runs out.
/// </summary>
public class ButtonCoolDown : MonoBehaviour
{
    public float coolDown = 5f;
    public float CD_multiplier = 1f;
    public Image coolDownImage;

    private Button button;
    private bool cooling;
    private float startTime;

    private void Awake()
    {
        button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(StartCoolDown);
        }
    }

    public void StartCoolDown()
    {
        cooling = true;
        startTime = Time.time;
        if (button != null)
        {
            button.interactable = false;
        }
    }

    private void Update()
    {
        if (!cooling)
        {
            return;
        }
        // The length is read every frame, so a multiplier set by the click's own action counts.
        float length = coolDown * CD_multiplier;
        float left = startTime + length - Time.time;
        if (left <= 0f)
        {
            cooling = false;
            if (button != null)
            {
                button.interactable = true;
            }
        }
        if (coolDownImage != null)
        {
            coolDownImage.fillAmount = left > 0f ? left / length : 0f;
        }
    }
}
