using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GameCore
{
    /// <summary>
    /// Scene-wide game state: money spent and earned through the save, the win of a level, the
    /// tutorial pause, info messages and the music chosen by the settings asset.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        public enum GameState
        {
            Game,
            Tutorial,
            Win
        }

        private static GameManager instance;

        public GameManagerSettings settings;
        public bool isAlternativeUI;
        public Text levelReward;
        public Text moneyText;
        public Text infoText;
        public float infoTime = 3f;
        public Transform mapMarksContainer;
        public Tutorial tutorial;
        public GameObject winPanel;
        // Stars written for a won level; the menu opens the next level when they are above 0.
        public int winStars = 3;

        public GameState state { get; private set; }
        private Coroutine infoCoroutine;

        public static GameManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<GameManager>();
                }

                return instance;
            }
        }

        /// <summary>
        /// The balance sheet id of the settings asset, or null when none is set.
        /// </summary>
        public static string balanceSheetId
        {
            get
            {
                GameManager manager = Instance;
                if (manager == null || manager.settings == null || string.IsNullOrEmpty(manager.settings.cloudId))
                {
                    return null;
                }
                return manager.settings.cloudId;
            }
        }

        public bool IsAngryAnimal
        {
            get
            {
                return settings != null && settings.isAngryAnimal;
            }
        }

        private void Start()
        {
            UpdateMoney();
            bool isInGame = SceneManager.GetActiveScene().name.ToLower() == "game";
            if (settings != null)
            {
                SoundManager.PlayMusic(isInGame ? settings.inGameMusic : settings.inMenuMusic);
                // Nothing else hands the licence text to the settings panel.
                SettingsManager panel = FindObjectOfType<SettingsManager>();
                if (panel != null && panel.licensesText != null)
                {
                    panel.licensesText.text = settings.licensesText;
                }
            }
            // The tutorial runs once, on the first game started.
            if (isInGame && tutorial != null && PlayerPrefs.GetInt("tutorialDone") == 0)
            {
                SetGameState(GameState.Tutorial);
            }
            else
            {
                SetGameState(GameState.Game);
            }
        }

        /// <summary>
        /// Takes the price from the saved money; false, with nothing taken, when it is too little.
        /// </summary>
        public bool Buy(int price)
        {
            SaveCell save = SaveManager.Instance != null ? SaveManager.Instance.saveCell : null;
            if (save == null || save.MONEY < price)
            {
                ShowInfo("Not enough money!");
                return false;
            }
            save.MONEY -= price;
            SaveManager.Instance.SaveData();
            UpdateMoney();
            return true;
        }

        public void AddMoney(int amount)
        {
            SaveCell save = SaveManager.Instance != null ? SaveManager.Instance.saveCell : null;
            if (save == null)
            {
                return;
            }
            save.MONEY += amount;
            SaveManager.Instance.SaveData();
            UpdateMoney();
        }

        /// <summary>
        /// Marks the level being played (the one the menu stored for the current animal) as beaten.
        /// </summary>
        public void Win()
        {
            int currentAnimal = SaveManager.Instance != null && SaveManager.Instance.saveCell != null ? SaveManager.Instance.saveCell.CURRENT_ANIMAL : 0;
            string key = "levelStars" + PlayerPrefs.GetInt("currentLevel" + currentAnimal);
            PlayerPrefs.SetInt(key, Mathf.Max(PlayerPrefs.GetInt(key), winStars));
            PlayerPrefs.Save();
            Debug.Log("Win: " + key + " = " + PlayerPrefs.GetInt(key));
            SetGameState(GameState.Win);
        }

        public void ShowInfo(string text)
        {
            Debug.Log("Info: " + text);
            if (infoText == null)
            {
                return;
            }
            infoText.text = text;
            infoText.gameObject.SetActive(true);
            if (infoCoroutine != null)
            {
                StopCoroutine(infoCoroutine);
            }
            infoCoroutine = StartCoroutine(HideInfo());
        }

        /// <summary>
        /// The game runs only in the Game state; the tutorial and the win screen pause it.
        /// </summary>
        public void SetGameState(GameState newState)
        {
            state = newState;
            Time.timeScale = state == GameState.Game ? 1f : 0f;
            if (winPanel != null)
            {
                winPanel.SetActive(state == GameState.Win);
            }
            if (state == GameState.Tutorial && tutorial != null)
            {
                tutorial.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Leaves the win screen for the next mission: its button calls this beside NextMission.
        /// </summary>
        public void ExitWin()
        {
            SetGameState(GameState.Game);
        }

        public void ExitTutorial()
        {
            PlayerPrefs.SetInt("tutorialDone", 1);
            if (tutorial != null)
            {
                tutorial.gameObject.SetActive(false);
            }
            SetGameState(GameState.Game);
        }

        private void UpdateMoney()
        {
            if (moneyText != null && SaveManager.Instance != null && SaveManager.Instance.saveCell != null)
            {
                moneyText.text = SaveManager.Instance.saveCell.MONEY.ToString();
            }
        }

        private IEnumerator HideInfo()
        {
            yield return new WaitForSeconds(infoTime);
            infoText.gameObject.SetActive(false);
            infoCoroutine = null;
        }
    }
}
