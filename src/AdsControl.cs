/*
 * Decides when lose ads are requested. A lazily found or created singleton listens, in the game
 * scene only, to the player's Health for damage and death. Deaths are counted in PlayerPrefs and
 * compared against requiredKLoseCount and against the level duration measured from SetLastTime.
 * Damage holds interval ads for ten seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdsControl : MonoBehaviour
{
    private int countPauses = 0;
    private int countUpgrades = 0;

    private static AdsControl _instance;
    public static AdsControl Instance
    {
        get
        {
            // Lookup order is the cached instance, then any AdsControl in the scene, then a new
            // GameObject carrying one.
            if (_instance == null)
            {
                _instance = FindObjectOfType<AdsControl>();
                if (_instance == null)
                {
                    _instance = new GameObject("AdsControl", typeof(AdsControl)).GetComponent<AdsControl>();
                }
            }
            return _instance;
        }
    }

    [HideInInspector]
    public float startUnscaledTime;

    public static float lastFreeModeAds = 0;
    private Health playerHealth;

    [Header("Использовать рекламу с условием по последнему урону")]
    [SerializeField]
    private bool useLastDamageAds = true;
    [SerializeField]
    private bool freeModeOnly = true;

    [Header("Использовать рекламу 'Каждый K проигрыш (но, если уровень длится дольше N секунд - показ по окончанию, независимо от этой схемы)'")]
    [SerializeField]
    private bool everyNLose = true;
    [SerializeField]
    private int requiredKLoseCount = 2;
    [SerializeField]
    private float secondsN = 180;

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            // A second copy disables its own GameObject so only the first stays active; the rest
            // of Awake still runs for it.
            gameObject.SetActive(false);
        }

        lastFreeModeAds = Time.realtimeSinceStartup;
    }

    private int CountWinLose
    {
        get
        {
            // A missing key reads as 0, and the counter survives restarts because it lives in
            // PlayerPrefs.
            return PlayerPrefs.GetInt("countWinLose");
        }
        set
        {
            PlayerPrefs.SetInt("countWinLose", value);
        }
    }

    void Start()
    {
        string active_scene_name = SceneManager.GetActiveScene().name;
        if (active_scene_name.CompareTo("game") == 0 || active_scene_name.CompareTo("Game") == 0)
        {
            Health health = Player.Instance.GetAbility<Health>();
            if (health)
            {
                health.Damaged += OnPlayerDamaged;
                health.Death += OnPlayerDeath;
            }
            SetLastTime();
        }
    }

    private void OnPlayerDeath(Health health, string source)
    {
        AppMetrica.Instance.pSetEventKeyVal("Death", source);

        // An ad with placement lose is requested on every K-th death, or on a death after a level
        // longer than N seconds; without that scheme, on each death.
        if (!everyNLose || ++CountWinLose >= requiredKLoseCount || Time.unscaledTime - startUnscaledTime > secondsN)
        {
            CountWinLose = 0;
            UnityAdsComponent.Instance.Show("lose");
        }
    }

    public void SetLastTime()
    {
        startUnscaledTime = Time.unscaledTime;
        PlayerPrefs.SetFloat("startUnscaledTime", startUnscaledTime);
    }

    void OnPlayerDamaged(Object source, Health health, string message)
    {
        UnityAdsComponent.Instance.HoldIntervalAdsForSeconds(10f);
    }
}
