/*
 * Runs the main menu. On Awake it fills in missing PlayerPrefs defaults, unlocks levels based on
 * saved stars, creates the level buttons and sets the level grid layout from LevelMax. Its UI
 * callbacks then read and write the same PlayerPrefs keys to start a level, switch sound on or
 * off, or choose a control type. Starting a level writes the chosen level to a per-animal
 * "currentLevel" key, using the current animal index from SaveManager, and then loads the game
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace GameMenu
{
    public class MenuManager : MonoBehaviour
    {
        [Header("GUI")]
        public GameObject popupMainMenu;
        public GameObject popupLevels;
        public GameObject popupOptions;
        public GameObject textLoading;
        public GameObject textLoadingLevel;
        public GameObject loadingPanel;
        public GameObject mainPanel;
        public Text textScores;
        public Text textCrystals;
        public GridLayoutGroup panelLevel;
        public SwipePanelLevel panelLevelSwipe;
        public int crystals;
        public int xp;
        public Image[] controlTypeImage;

        [Header("Button Audio On/Off")]
        public Image imageSoundButton;
        public Sprite soundEnabled;
        public Sprite soundDisabled;
        public Slider soundSlider;
        public float soundValue;

        [Header("Buttons Select Level")]
        public GameObject panelLevels;
        public GameObject levelButton;
        public LevelButton[] levelButtons;

        [Header("Game Parameters")]
        public int LevelMax = 6;

        [Header("Main")]
        public Camera cameraMain;
        public AudioListener cameraAudioListener;
        public AudioSource soundEffects;
        public AudioSource music;

        public bool soundOn;
        public int controlType;
        private float ftimer;

        [Header("IAP")]
        public GameObject iapMessage;
        public GameObject iapMessageGold;

        public void OpenGameURL(string sURL)
        {
            Application.OpenURL(sURL);
        }

        public void btnQuit()
        {
            Application.Quit();
        }

        /// <summary>
        /// Relies on PlayerPrefsLoad having written "levelMax" during Awake. With a single level it
        /// sets the level to 1 and loads straight into the game; otherwise it swaps the main popup
        /// for the level list.
        /// </summary>
        public void btnStart()
        {
            Time.timeScale = 1;

            if (PlayerPrefs.GetInt("levelMax") == 1)
            {
                PlayerPrefs.SetInt("currentLevel" + SaveManager.Instance.saveCell.CURRENT_ANIMAL, 1);
                textLoading.SetActive(true);
                SceneManager.LoadScene("Game");
            }
            else
            {
                popupMainMenu.SetActive(false);
                popupLevels.SetActive(true);
            }
        }

        /// <summary>
        /// When the player has an AgeAbility, the selected age index from AgesShop is saved instead
        /// of n. Either way the missions flag is set before the scene loads.
        /// </summary>
        public void btnLevel(int n)
        {
            Debug.Log("<color=yellow><b>Уровень " + n + " загружен</b></color>");
            Time.timeScale = 1;

            //Специализация: Возраст
            AgeAbility ageAbility = Player.Instance.GetAbility<AgeAbility>();

            if (ageAbility != null)
            {
                PlayerPrefs.SetInt("currentLevel" + SaveManager.Instance.saveCell.CURRENT_ANIMAL, AgesShop.Instance.selectedAge);
                Debug.Log("Загрузка миссии по возрасту " + AgesShop.Instance.ageItems[AgesShop.Instance.selectedAge].age.name);
            }
            else
            {
                PlayerPrefs.SetInt("currentLevel" + SaveManager.Instance.saveCell.CURRENT_ANIMAL, n);
                Debug.Log("Загрузка миссии " + n);
            }


            PlayerPrefs.SetInt("MissionsMode", 1);
            textLoadingLevel.SetActive(true);
            SceneManager.LoadScene("Game");
        }

        /// <summary>
        /// Called from Awake, so every key the other handlers read exists before any button is
        /// pressed.
        /// </summary>
        public void PlayerPrefsLoad()
        {
            PlayerPrefs.SetInt("levelMax", LevelMax);
            if (!PlayerPrefs.HasKey("sound"))
            {
                PlayerPrefs.SetFloat("sound", 1f);
            }
            //Загрузка состояния
            for (int i = 0; i < SaveManager.Instance.saveCell.Animals.Count; i++)
            {
                if (!PlayerPrefs.HasKey("currentLevel" + i))
                {
                    PlayerPrefs.SetInt("currentLevel" + i, 0);
                }
            }

            // Seeding level 1 with 0 here keeps the loop below from marking it -1.
            if (!PlayerPrefs.HasKey("levelStars1"))
            {
                PlayerPrefs.SetInt("levelStars1", 0);
            }

            // Example: with levelStars1 = 2 and levelStars2 = -1, level 2 is moved to 0. An absent
            // next key is read as 0, not -1, so it stays unchanged and is only set to -1 on the
            // next pass.
            for (int i = 1; i <= LevelMax; i++)
            {
                if (!PlayerPrefs.HasKey("levelStars" + i))
                {
                    PlayerPrefs.SetInt("levelStars" + i, -1);
                }
                else if (PlayerPrefs.GetInt("levelStars" + i) > 0 && i != PlayerPrefs.GetInt("levelMax"))
                {
                    if (PlayerPrefs.GetInt("levelStars" + (i + 1)) == -1)
                    {
                        PlayerPrefs.SetInt("levelStars" + (i + 1), 0);
                    }
                }
            }

            // The existing levelButton becomes entry 0. Its clones, for levels 2 to LevelMax, are
            // placed at index i - 1, so the array lines up with levelStars1 to levelStarsN.
            if (LevelMax != 1)
            {
                levelButtons = new LevelButton[LevelMax];
                levelButtons[0] = levelButton.GetComponent<LevelButton>();

                for (int i = 2; i <= LevelMax; i++)
                {
                    GameObject levelButtonNew = Instantiate(levelButton);
                    levelButtonNew.transform.parent = panelLevels.transform;
                    levelButtonNew.name = "btnLevel" + i;
                    levelButtonNew.GetComponent<LevelButton>().levelNumber = i;
                    levelButtonNew.GetComponent<LevelButton>().textLevelNumber.text = "" + i;
                    levelButtonNew.transform.localScale = new Vector3(1f, 1f, 1f);
                    levelButtons[i - 1] = levelButtonNew.GetComponent<LevelButton>();
                }
            }

            if (LevelMax <= 4)
            {
                // Integer division: a screen 1080 wide moves the panel up by 108 units.
                panelLevel.transform.position += new Vector3(0, Screen.width / 10, 0);
                panelLevel.constraintCount = 1;
                panelLevel.childAlignment = TextAnchor.MiddleCenter;
                panelLevelSwipe.enabled = false;
            }
            else if (LevelMax <= 8)
            {
                panelLevel.constraintCount = 2;
                panelLevel.childAlignment = TextAnchor.MiddleCenter;
                panelLevelSwipe.enabled = false;
            }
            else if (LevelMax > 8)
            {
                panelLevel.constraintCount = 2;
                panelLevelSwipe.enabled = true;
                // LevelMax / 2 is integer division. With height 1080 and LevelMax 10: 1436.4 - 5 *
                // 1080 / 4.5 = 1436.4 - 1200 = 236.4.
                panelLevelSwipe.leftBorderX = (Screen.height * 1.33f) - ((LevelMax / 2) * Screen.height / 4.5f);
            }

            SetControlType(PlayerPrefs.GetInt("controlType", 0));
        }

        /// <summary>
        /// Needs levelButtons filled with LevelMax entries; the button at index i shows the stars
        /// stored for level i + 1.
        /// </summary>
        public void LoadLevelButtons()
        {
            for (int i = 0; i < LevelMax; i++)
            {
                levelButtons[i].SetStars(PlayerPrefs.GetInt("levelStars" + (i + 1)));
            }
        }

        /// <summary>
        /// An absent "soundOnOff" key reads as 0, so the first press turns sound on. Turning it off
        /// stores the slider value in "sound" before zeroing the slider, and turning it on restores
        /// that value.
        /// </summary>
        public void btnSoundOnOff()
        {
            bool listenerEnabled;
            if (PlayerPrefs.GetInt("soundOnOff") == 0)
            {
                PlayerPrefs.SetInt("soundOnOff", 1);
                listenerEnabled = true;
                imageSoundButton.sprite = soundEnabled;
                soundSlider.value = PlayerPrefs.GetFloat("sound");
            }
            else
            {
                PlayerPrefs.SetInt("soundOnOff", 0);
                PlayerPrefs.SetFloat("sound", soundSlider.value);
                listenerEnabled = false;
                imageSoundButton.sprite = soundDisabled;
                soundSlider.value = 0;
            }

            cameraAudioListener.enabled = listenerEnabled;
        }

        void Awake()
        {
            PlayerPrefsLoad();
            mainPanel.SetActive(true);
        }

        public void SaveSoundValue()
        {
            PlayerPrefs.SetFloat("sound", soundSlider.value);
        }

        /// <summary>
        /// n is used directly as an index into controlTypeImage. Every image is dimmed to 25%
        /// alpha, then the chosen one is set fully opaque, and the choice is saved.
        /// </summary>
        public void SetControlType(int n)
        {
            controlType = n;
            for (int i = 0; i < controlTypeImage.Length; i++)
            {
                controlTypeImage[i].color = new Color(1f, 1f, 1f, 0.25f);
            }
            controlTypeImage[controlType].color = new Color(1f, 1f, 1f, 1f);
            PlayerPrefs.SetInt("controlType", controlType);
        }

        public void MissionsMode()
        {
            PlayerPrefs.SetInt("MissionsMode", 1);
            StartCoroutine(StartGameScene());
        }

        public void FreeMode()
        {
            PlayerPrefs.SetInt("MissionsMode", 0);
            StartCoroutine(StartGameScene());
        }

        /// <summary>
        /// Shows the loading panel if one is assigned, then waits five seconds before loading the
        /// scene.
        /// </summary>
        System.Collections.IEnumerator StartGameScene()
        {
            if (loadingPanel)
            {
                loadingPanel.SetActive(true);
            }

            yield return new WaitForSeconds(5f);
            SceneManager.LoadScene("game");
        }
    }

    public class EmptyBehaviour : MonoBehaviour
    {
    }
}
