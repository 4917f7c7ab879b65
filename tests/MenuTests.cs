/*
 * Tests the menu scene: the level list and its locks and stars, the mode buttons and their delayed
 * load, the sound toggle and options, the control type choice, outside links and volumes restored
 * on a new start. MenuScene.LevelMax is a static that some tests raise. Each of those puts it back
 * to 1 in a finally block, so a failed assert does not change the level count other tests see.
 * State carried between starts is checked through PlayerPrefs and a Play.Restart on the persistent
 * data path.
 */
using GameCore;
using GameMenu;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void LevelListOpensTheLevelAfterABeatenOneAndShowsItsStars()
    {
        MenuScene.LevelMax = 3;
        try
        {
            Play.Start();
            // 250 money is enough for the one age bought below before Start is clicked.
            SaveManager.Instance.saveCell.MONEY = 250;
            // The age bought here is what the level button stores for the animal with an AgeAbility.
            Play.Type("click ShopButton", "click AgesTab", "click BuyAge", "click CloseShop", "click Start");
            Assert.True(Program.Find("Levels").activeSelf);
            Assert.False(Program.Find("MainMenu").activeSelf);
            // Level 3's button shows its number. Level 1 is open with no stars, and level 2 is
            // locked and not clickable.
            Assert.Equal("3", Play.Get<LevelButton>("btnLevel3").textLevelNumber.text);
            Assert.True(Play.Get<Button>("btnLevel1").interactable);
            Assert.False(Program.Find("btnLevel1/Star1").activeSelf);
            Assert.False(Play.Get<Button>("btnLevel2").interactable);
            Assert.True(Program.Find("btnLevel2/Lock").activeSelf);

            // Opening level 1 loads the game scene and stores level 1 and missions mode in
            // PlayerPrefs.
            Play.Type("click btnLevel1", "wait 1");
            Assert.Equal("game", SceneManager.GetActiveScene().name);
            Assert.Equal(1, PlayerPrefs.GetInt("currentLevel0"));
            Assert.Equal(1, PlayerPrefs.GetInt("MissionsMode"));
            // Winning here gives level 1 three stars after the restart. It unlocks only level 2,
            // without stars, while level 3 stays locked.
            GameManager.Instance.Win();

            Play.Restart(Application.persistentDataPath);
            Play.Type("click Start");
            Assert.True(Program.Find("btnLevel1/Star3").activeSelf);
            Assert.True(Play.Get<Button>("btnLevel2").interactable);
            Assert.False(Program.Find("btnLevel2/Lock").activeSelf);
            Assert.False(Program.Find("btnLevel2/Star1").activeSelf);
            Assert.False(Play.Get<Button>("btnLevel3").interactable);
        }
        finally
        {
            MenuScene.LevelMax = 1;
        }
    }

    [Fact]
    public void ALockedLevelDoesNotStart()
    {
        MenuScene.LevelMax = 2;
        try
        {
            Play.Start();
            Play.Type("click Start");
            // Clicking a locked level keeps the menu scene, and no mode key is ever written.
            Play.Type("click btnLevel2", "wait 1");
            Assert.Equal("menu", SceneManager.GetActiveScene().name);
            Assert.False(PlayerPrefs.HasKey("MissionsMode"));
        }
        finally
        {
            MenuScene.LevelMax = 1;
        }
    }

    [Fact]
    public void StartWithOneLevelGoesStraightIntoLevelOne()
    {
        Play.Start();
        // With LevelMax at 1, as the other tests leave it, Start skips the list and loads level 1
        // at once.
        Play.Type("click Start");
        Assert.Equal("game", SceneManager.GetActiveScene().name);
        Assert.Equal(1, PlayerPrefs.GetInt("currentLevel0"));
    }

    [Fact]
    public void ModeButtonsStoreTheModeAndLoadTheGameAfterFiveSeconds()
    {
        Play.Start();
        // After four seconds the loading panel shows but the menu scene is still active. By six
        // seconds the game scene is up.
        Play.Type("click Free", "wait 4");
        Assert.True(Program.Find("Loading").activeSelf);
        Assert.Equal("menu", SceneManager.GetActiveScene().name);
        Play.Type("wait 2");
        Assert.Equal("game", SceneManager.GetActiveScene().name);
        // Free starts with mission mode off, and Missions with it on.
        Assert.False(MissionManager.Instance.missionMode);

        Play.Restart(Application.persistentDataPath);
        Play.Type("click Missions", "wait 6");
        Assert.Equal("game", SceneManager.GetActiveScene().name);
        Assert.True(MissionManager.Instance.missionMode);
    }

    [Fact]
    public void SoundButtonSwitchesTheListenerAndKeepsTheVolume()
    {
        Play.Start();
        MenuManager menu = Play.Get<MenuManager>("MenuManager");
        Play.Type("click Sound");
        // The first click leaves the slider at 1. The 0.6 set in options is stored under the
        // "sound" key.
        Assert.Equal(1f, menu.soundSlider.value);
        Play.Type("click OptionsButton", "slide SoundSlider 0.6", "click OptionsBack");
        Assert.Equal(0.6f, PlayerPrefs.GetFloat("sound"));

        // The next click turns the camera's listener off, shows the off sprite and zeroes the
        // global sound volume. A further click turns it back on and keeps the slider at 0.6.
        Play.Type("click Sound");
        Assert.False(menu.cameraAudioListener.enabled);
        Assert.Equal("SoundOff", menu.imageSoundButton.sprite.name);
        Assert.Equal(0f, SoundManager.globalSoundsVolume);
        Play.Type("click Sound");
        Assert.True(menu.cameraAudioListener.enabled);
        Assert.Equal("SoundOn", menu.imageSoundButton.sprite.name);
        Assert.Equal(0.6f, menu.soundSlider.value);
    }

    [Fact]
    public void ControlTypeIsHighlightedAndKeptAndLinksReachTheEngine()
    {
        Play.Start();
        // Rate logs the store page it opens, and Quit sets the quit request.
        string output = Play.Output(() => Play.Type("click ControlType1", "click Rate", "click Quit"));
        Assert.Contains("Application.OpenURL: https://play.google.com/store/apps/details?id=com.example.animals", output);
        Assert.True(Application.quitRequested);
        PlayerPrefs.Save();

        Play.Restart(Application.persistentDataPath);
        // After the restart, the saved control type is fully opaque and the other is dimmed to
        // 0.25.
        Assert.Equal(1f, Play.Get<Image>("ControlType1").color.a);
        Assert.Equal(0.25f, Play.Get<Image>("ControlType0").color.a);
    }

    [Fact]
    public void SettingsSetTheVolumesAndANewStartRestoresThem()
    {
        Play.Start();
        Assert.Equal("Music: made-up tracks, free to use.", Play.Get<Text>("Licenses").text);
        Assert.Equal("MenuTheme", Play.Get<AudioSource>("Music").clip.name);
        // The sound button zeroes the sound volume and switches its icon to Off. The music slider
        // sets both the global music volume and the music source to 0.4.
        Play.Type("click OptionsButton", "click SoundButton", "slide MusicSlider 0.4");
        Assert.Equal(0f, SoundManager.globalSoundsVolume);
        Assert.Equal(0.4f, SoundManager.globalMusicVolume);
        Assert.Equal(0.4f, Play.Get<AudioSource>("Music").volume);
        Assert.Equal("Off", Play.Get<Image>("SoundButton/Icon").sprite.name);
        Assert.Equal("On", Play.Get<Image>("MusicButton/Icon").sprite.name);
        PlayerPrefs.Save();

        // The statics are reset to 1 before the restart, so the values read after it can only come
        // from the saved PlayerPrefs.
        SoundManager.globalSoundsVolume = SoundManager.globalMusicVolume = 1f;
        Play.Restart(Application.persistentDataPath);
        Assert.Equal(0f, Play.Get<Slider>("SoundSlider").value);
        Assert.Equal(0.4f, SoundManager.globalMusicVolume);
        Assert.Equal("Off", Play.Get<Image>("SoundButton/Icon").sprite.name);
        // One made without sliders still applies the saved volumes.
        SoundManager.globalMusicVolume = 1f;
        // AddComponent runs the new manager's start-up at once, so the saved 0.4 is applied
        // without any sliders.
        new GameObject("BareSettings").AddComponent<SettingsManager>();
        Assert.Equal(0.4f, SoundManager.globalMusicVolume);
        // Turning sound back on and entering the game stores a sound volume of 1 and switches the
        // music clip to the game theme.
        Play.Type("click OptionsButton", "click SoundButton", "click Missions", "wait 6");
        Assert.Equal(1f, PlayerPrefs.GetFloat("soundVolume"));
        Assert.Equal("GameTheme", Play.Get<AudioSource>("Music").clip.name);
    }
}
