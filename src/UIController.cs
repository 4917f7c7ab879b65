using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game HUD: a progress bar with the icon of what is in progress (eating, feeding), hidden
/// when no progress is reported for a moment, and the records panel.
/// </summary>
public class UIController : MonoBehaviour
{
    private static UIController instance;

    public GameObject progressPanel;
    public Image progressIcon;
    public Image progressBar;
    public float progressHideDelay = 0.5f;
    public RecordsPanel recordsPanel;

    private float lastProgressTime;

    public static UIController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<UIController>();
            }

            return instance;
        }
    }

    /// <summary>
    /// progress runs from 0 to 1.
    /// </summary>
    public void ShowProgress(Sprite icon, float progress)
    {
        lastProgressTime = Time.time;
        if (progressPanel != null)
        {
            progressPanel.SetActive(true);
        }
        if (progressIcon != null)
        {
            progressIcon.sprite = icon;
        }
        if (progressBar != null)
        {
            progressBar.fillAmount = Mathf.Clamp01(progress);
        }
    }

    /// <summary>
    /// Starts showing a new progress from its current value.
    /// </summary>
    public void ResetProgressBar(Sprite icon, float progress)
    {
        ShowProgress(icon, progress);
    }

    public void UpdateRecords(int meters, int killedAnimals, int allies)
    {
        if (recordsPanel != null)
        {
            recordsPanel.Set(meters, killedAnimals, allies);
        }
    }

    private void Update()
    {
        if (progressPanel != null && progressPanel.activeSelf && Time.time - lastProgressTime > progressHideDelay)
        {
            progressPanel.SetActive(false);
        }
    }
}
