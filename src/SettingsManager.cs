/*
 * Connects the settings screen's sound and music sliders and toggle buttons to the global volumes
 * in SoundManager and stores them in PlayerPrefs. Awake loads the saved volumes first and then
 * attaches listeners; every change goes through OnSoundValueChanged, which writes both volumes and
 * refreshes the on/off button sprites.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SettingsManager : MonoBehaviour
{
    [Header("GUI")]
    public Slider soundSlider;
    public Slider musicSlider;
    public Text licensesText;
    [Header("Buttons")]
    public Button soundButton;
    public Sprite soundButtonOn;
    public Sprite soundButtonOff;
    private Image soundButtonImage;
    public Button musicButton;
    public Sprite musicButtonOn;
    public Sprite musicButtonOff;
    private Image musicButtonImage;
    private static SettingsManager instance;

    /// <summary>
    /// Falls back to creating a new object with this component when the scene has none; that
    /// instance has no sliders or buttons assigned.
    /// </summary>
    public static SettingsManager Instance
    {
        get
        {
            if (SettingsManager.instance == null)
            {
                SettingsManager.instance = UnityEngine.Object.FindObjectOfType<SettingsManager>();
                if (SettingsManager.instance == null)
                {
                    SettingsManager.instance = new GameObject("SettingsManager", new Type[]
                    {
                        typeof(SettingsManager)
                    }).GetComponent<SettingsManager>();
                }
            }

            return SettingsManager.instance;
        }
    }

    private void Awake()
    {
        // Loaded before the listeners are attached, so writing the saved values into the sliders
        // does not go through them.
        this.LoadPlayerPrefs();
        if (this.soundSlider)
        {
            this.soundSlider.onValueChanged.AddListener(delegate (float a)
        {
            this.OnSoundValueChanged();
        }
        );
        }

        // Both sliders share one handler that writes both volumes at once, so both sliders must be
        // assigned when either one is.
        if (this.musicSlider)
        {
            this.musicSlider.onValueChanged.AddListener(delegate (float a)
        {
            this.OnSoundValueChanged();
        }
        );
        }

        if (this.soundButton)
        {
            this.soundButton.onClick.AddListener(delegate ()
        {
            this.ClickToSoundButton();
        }
        );
            // Prefers an Image on the button's first child and falls back to the button's own; the
            // button needs at least one child for GetChild(0).
            this.soundButtonImage = this.soundButton.transform.GetChild(0).GetComponent<Image>();
            if (!this.soundButtonImage)
            {
                this.soundButtonImage = this.soundButton.GetComponent<Image>();
            }
        }

        if (this.musicButton)
        {
            this.musicButton.onClick.AddListener(delegate ()
        {
            this.ClickToMusicButton();
        }
        );
            this.musicButtonImage = this.musicButton.transform.GetChild(0).GetComponent<Image>();
            if (!this.musicButtonImage)
            {
                this.musicButtonImage = this.musicButton.GetComponent<Image>();
            }
        }

        this.OnButtonStateChanged();
    }

    private void OnSoundValueChanged()
    {
        SoundManager.globalSoundsVolume = this.soundSlider.value;
        SoundManager.globalMusicVolume = this.musicSlider.value;
        PlayerPrefs.SetFloat("soundVolume", this.soundSlider.value);
        PlayerPrefs.SetFloat("musicVolume", this.musicSlider.value);
        this.OnButtonStateChanged();
    }

    private void OnButtonStateChanged()
    {
        if (this.soundButtonImage && this.soundButtonOn && this.soundButtonOff)
        {
            // Shows the off sprite at zero or below, e.g. 0 shows off and 0.1 shows on, and only
            // when the image and both sprites are set.
            this.soundButtonImage.sprite = ((this.soundSlider.value <= 0f) ? this.soundButtonOff : this.soundButtonOn);
        }

        if (this.musicButtonImage && this.musicButtonOn && this.musicButtonOff)
        {
            this.musicButtonImage.sprite = ((this.musicSlider.value <= 0f) ? this.musicButtonOff : this.musicButtonOn);
        }
    }

    private void LoadPlayerPrefs()
    {
        // Missing keys default to full volume 1.
        SoundManager.globalSoundsVolume = PlayerPrefs.GetFloat("soundVolume", 1f);
        SoundManager.globalMusicVolume = PlayerPrefs.GetFloat("musicVolume", 1f);
        // Sliders are updated only when both are assigned, since OnSoundValueChanged reads both.
        if (this.soundSlider && this.musicSlider)
        {
            this.soundSlider.value = SoundManager.globalSoundsVolume;
            this.musicSlider.value = SoundManager.globalMusicVolume;
            this.OnSoundValueChanged();
        }
    }

    private void ClickToSoundButton()
    {
        if (this.soundSlider)
        {
            // Toggles between mute and full: any value above 0, e.g. 0.4, becomes 0, and 0 becomes
            // 1, so a partial level is not restored.
            this.soundSlider.value = ((this.soundSlider.value <= 0f) ? 1f : 0f);
        }

        if (this.soundButtonImage && this.soundButtonOn && this.soundButtonOff)
        {
            this.soundButtonImage.sprite = ((this.soundSlider.value <= 0f) ? this.soundButtonOff : this.soundButtonOn);
        }

        this.OnSoundValueChanged();
    }

    private void ClickToMusicButton()
    {
        if (this.musicSlider)
        {
            this.musicSlider.value = ((this.musicSlider.value <= 0f) ? 1f : 0f);
        }

        if (this.musicButtonImage && this.musicButtonOn && this.musicButtonOff)
        {
            this.musicButtonImage.sprite = ((this.musicSlider.value <= 0f) ? this.musicButtonOff : this.musicButtonOn);
        }

        this.OnSoundValueChanged();
    }
}
