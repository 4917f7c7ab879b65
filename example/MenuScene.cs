/*
 * Builds the menu scene from code. It makes the shared assets and services first, then a camera,
 * the player model, the menu panels, the MenuManager wiring, the level grid and the options, and
 * ends with services.Reader and Kit.Wake. Buttons call MenuManager and SettingsManager through
 * persistent calls stored by method name, and any fixed argument is turned into a string and
 * converted back on click. Only the main menu panel starts shown; the levels, options, loading and
 * message panels start hidden.
 */
using GameMenu;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene "menu": save and game services, the player's animal the shop copies its mannequins
/// from, the main menu with its level list, options and loading screens, and the shop.
/// </summary>
public static class MenuScene
{
    /// <summary>
    /// The menu's LevelMax as set in the editor: with one level, Start goes straight into the game.
    /// </summary>
    public static int LevelMax = 1;

    public static void Build()
    {
        // Clears the roots left by any earlier build, so Wake activates only this scene's roots.
        Kit.Forget();
        // Creates the shared Assets once per run; the game scene later gets this same instance
        // with whatever the menu changed.
        Assets assets = Assets.Load();
        Services services = Services.Build(assets);

        GameObject cameraObject = Kit.Obj("Main Camera", null, typeof(Camera), typeof(AudioListener));
        cameraObject.tag = "MainCamera";
        // The camera is a root, so this local position is also its world position.
        cameraObject.At(0f, 1.5f, -5f);
        PlayerBuilder.Build(assets, null);

        Transform canvas = services.canvas;
        GameObject main = Kit.Panel("MainMenu", canvas);
        GameObject levels = Kit.Panel("Levels", canvas, false);
        GameObject options = Kit.Panel("Options", canvas, false);
        GameObject loading = Kit.Panel("Loading", canvas, false);
        Kit.Label("LoadingText", loading, "Loading...");

        MenuManager menu = Kit.Obj("MenuManager", null).AddComponent<MenuManager>();
        menu.LevelMax = LevelMax;
        menu.popupMainMenu = main;
        menu.mainPanel = main;
        menu.popupLevels = levels;
        menu.popupOptions = options;
        menu.loadingPanel = loading;
        // Labels have no active parameter, so Off hides these two after they are made.
        menu.textLoading = Kit.Label("TextLoading", canvas, "Loading...").gameObject.Off();
        menu.textLoadingLevel = Kit.Label("TextLoadingLevel", canvas, "Loading level...").gameObject.Off();
        menu.iapMessage = Kit.Panel("IapMessage", canvas, false);
        menu.iapMessageGold = Kit.Panel("IapMessageGold", canvas, false);
        menu.textScores = Kit.Label("Scores", main);
        menu.textCrystals = Kit.Label("Crystals", main);
        menu.cameraMain = cameraObject.GetComponent<Camera>();
        menu.cameraAudioListener = cameraObject.GetComponent<AudioListener>();
        // The camera carries two separate AudioSources, one for sound effects and one for music.
        menu.soundEffects = cameraObject.AddComponent<AudioSource>();
        menu.music = cameraObject.AddComponent<AudioSource>();
        menu.soundEnabled = Assets.Icon("SoundOn");
        menu.soundDisabled = Assets.Icon("SoundOff");

        Button start = Kit.Btn("Start", main, menu, nameof(MenuManager.btnStart));
        // Start carries two calls, btnStart and LoadLevelButtons, and each one adds its own
        // listener to the same button.
        Kit.Call(start, menu, nameof(MenuManager.LoadLevelButtons));
        Kit.Btn("Missions", main, menu, nameof(MenuManager.MissionsMode));
        Kit.Btn("Free", main, menu, nameof(MenuManager.FreeMode));
        Kit.Toggle("ShopButton", main, services.shop.gameObject, null);
        Kit.Toggle("OptionsButton", main, options, null);
        menu.imageSoundButton = Kit.Btn("Sound", main, menu, nameof(MenuManager.btnSoundOnOff)).GetComponent<Image>();
        // The string argument is stored as it is and passed to OpenGameURL after
        // Convert.ChangeType to the method's parameter type.
        Kit.Btn("Rate", main, menu, nameof(MenuManager.OpenGameURL), "https://play.google.com/store/apps/details?id=com.example.animals");
        Kit.Btn("Quit", main, menu, nameof(MenuManager.btnQuit));
        menu.controlTypeImage = new Image[2];
        for (int i = 0; i < menu.controlTypeImage.Length; i++)
        {
            // Each button stores its index as text, so i = 1 becomes "1", and PersistentCall
            // converts it back to SetControlType's parameter type on click.
            menu.controlTypeImage[i] = Kit.Btn("ControlType" + i, main, menu, nameof(MenuManager.SetControlType), i).GetComponent<Image>();
        }

        menu.panelLevel = Kit.Obj("LevelGrid", levels, typeof(RectTransform)).AddComponent<GridLayoutGroup>();
        menu.panelLevels = menu.panelLevel.gameObject;
        menu.panelLevelSwipe = menu.panelLevels.AddComponent<SwipePanelLevel>();
        // A single level button, with a number, a lock icon and three stars, is both
        // menu.levelButton and the only entry of levelButtons.
        Button first = Kit.Btn("btnLevel1", menu.panelLevels);
        LevelButton level = first.gameObject.AddComponent<LevelButton>();
        level.textLevelNumber = Kit.Label("Number", level, "1");
        level.lockIcon = Kit.Img("Lock", level).gameObject;
        level.stars = new GameObject[3];
        for (int i = 0; i < level.stars.Length; i++)
        {
            level.stars[i] = Kit.Img("Star" + (i + 1), level).gameObject;
        }
        menu.levelButton = first.gameObject;
        menu.levelButtons = new[] { level };
        // Back opens the main panel and closes the levels panel through two SetActive calls.
        Kit.Toggle("LevelsBack", levels, main, levels);

        SettingsManager settings = Kit.Obj("SettingsManager", null).AddComponent<SettingsManager>();
        // The sound slider is shared, so SettingsManager and MenuManager both hold the same one.
        settings.soundSlider = menu.soundSlider = Kit.Slide("SoundSlider", options);
        settings.musicSlider = Kit.Slide("MusicSlider", options);
        settings.soundButton = Kit.Btn("SoundButton", options);
        Kit.Img("Icon", settings.soundButton);
        settings.musicButton = Kit.Btn("MusicButton", options);
        Kit.Img("Icon", settings.musicButton);
        // One On sprite and one Off sprite serve both the sound and music buttons.
        settings.soundButtonOn = settings.musicButtonOn = Assets.Icon("On");
        settings.soundButtonOff = settings.musicButtonOff = Assets.Icon("Off");
        settings.licensesText = Kit.Label("Licenses", options);
        // Leaving the options also calls SaveSoundValue, alongside the two SetActive calls from
        // the toggle.
        Kit.Call(Kit.Toggle("OptionsBack", options, main, options), menu, nameof(MenuManager.SaveSoundValue));

        services.Reader();
        // Wake stays last so every root is fully wired before its Awake runs.
        Kit.Wake();
    }
}
