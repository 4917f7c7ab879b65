using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A level in the menu's level list: locked at -1 stars, otherwise its click starts the level.
/// </summary>
public class LevelButton : MonoBehaviour
{
    public int levelNumber = 1;
    public Text textLevelNumber;
    public GameObject lockIcon;
    public GameObject[] stars;

    private Button button;

    private void Awake()
    {
        button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(OnClick);
        }
    }

    /// <summary>
    /// -1 locks the level, 0 opens it without stars, more shows that many stars.
    /// </summary>
    public void SetStars(int count)
    {
        if (button != null)
        {
            button.interactable = count >= 0;
        }
        if (lockIcon != null)
        {
            lockIcon.SetActive(count < 0);
        }
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].SetActive(i < count);
        }
    }

    private void OnClick()
    {
        GameMenu.MenuManager menu = FindObjectOfType<GameMenu.MenuManager>();
        if (menu != null)
        {
            menu.btnLevel(levelNumber);
        }
    }
}
