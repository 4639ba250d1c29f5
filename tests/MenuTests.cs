/*
 * Exercises the main menu reached from the boot scene: the input lock after loading, the
 * free-version layout, the review prompt, scene changes from buttons, the exit and link pop-ups,
 * background cross-fading, controller highlighting, leaderboard sign-in and the full-game
 * purchase. OpenMenu loads the boot scene, runs it for a while and returns the menu controller.
 * Tap and Key are the two ways input reaches the menu. Each test then asserts on the loaded scene,
 * player prefs, logged lines and component state.
 */
using RRPlugin;
using UnityEngine;
using Xunit;

public class MenuTests : Game
{
    /// <summary>
    /// The 2 second default clears the input lock: the first test shows input still locked after 1
    /// second of boot and unlocked after 2. OpenMenu(1f) therefore returns a menu that still
    /// ignores taps.
    /// </summary>
    private static MainMenuController OpenMenu(float seconds = 2f)
    {
        Load(Scenes.BOOT, seconds);
        return Find<MainMenuController>();
    }

    /// <summary>
    /// Looks the object up by name in the whole scene, so the name must be unique and present; the
    /// button tests rely on this to reach the menu's UIButton parts.
    /// </summary>
    private static UIButton Button(string name)
    {
        return Named(name).GetComponent<UIButton>();
    }

    // The licence refusal's alert covers the menu in the start; the menu's jobs are driven
    // behind it, through the touch screen and keys directly.
    private static void Tap(string name)
    {
        // Marks the input as touch before the tap; TouchHidesTheHighlightAndPopUpsStopNavigation
        // shows a tap clears the controller highlight.
        Input.Touch();
        UIManager.instance.Tap(name);
        // Lets the tap's effects finish before the caller asserts, such as the scene load or
        // pop-up it starts.
        Runtime.Run(0.12f);
    }

    /// <summary>
    /// Sets the key and advances one frame; a press and a release are separate calls, as the Escape
    /// pair in ExitAsksBeforeQuitting shows.
    /// </summary>
    private static void Key(KeyCode key, bool down = true)
    {
        Input.SetKey(key, down);
        Runtime.Step();
    }

    [Fact]
    public void OpeningTheMenuBuildsTheFreeLayout()
    {
        Load(Scenes.BOOT, 1f);
        // Input is still locked after 1 second and free after 2, so the lock ends somewhere
        // between the two.
        Assert.True(UIManager.instance.IsInputLocked);
        Runtime.Run(1f);
        Assert.False(UIManager.instance.IsInputLocked);

        // The layout object's name carries the resolution text, and its scale matches
        // CONST.DELTA_RATIO.
        GameObject layout = Named("MAINMENU_" + CONST.GetResolutionText());
        Assert.Equal(CONST.DELTA_RATIO, layout.transform.localScale.x);
        Assert.Equal("OnUpgrade", Button("UI_BUTTON_UPGRADE").methodToInvoke);
        // In the free layout Practice is hidden and the other store button is inactive;
        // BuyingTheFullGameSwapsUpgradeForPractice shows Practice appearing after the upgrade.
        Assert.True(GameUtil.FindChildByName(layout, "UI_BUTTON_PRACTICE").GetComponent<UIButton>().IsHidden());
        Assert.False(GameUtil.FindChildByName(layout, "UI_BUTTON_AMAZON").activeSelf);
        Assert.True(Named("UIMusicController").GetComponent<AudioSource>().isPlaying);
        // The refused licence check logs once and raises an alert with "Yes" as its only button,
        // which TheLicenceRefusalCoversTheMenuAndYesQuits answers.
        Assert.Equal(1, Logged("License check: refused"));
        Assert.Equal(new[] { "Yes" }, Prime31.EtceteraAndroid.shownAlertButtons);
        Assert.Null(RRPlugins.GetInstance().MarketUserReview.AskedTitle);
        Assert.Empty(Runtime.Errors);
    }

    [Fact]
    public void TheReviewIsAskedAtTheSetLaunch()
    {
        // Starting one run below the threshold brings up the review prompt. The count then ends
        // one above it, so it rises by two over the boot and menu load. For a threshold of 5, the
        // count goes from 4 to 6.
        CONST.APP_RUN_COUNT = CONST.SHOW_POP_UP_AFTER - 1;
        OpenMenu();
        Assert.Equal(CONST.REVIEW_TITLE, RRPlugins.GetInstance().MarketUserReview.AskedTitle);
        Assert.Equal(CONST.SHOW_POP_UP_AFTER + 1, CONST.APP_RUN_COUNT);
    }

    [Fact]
    public void CareerSavesTheDriftTypeAndLoadsCarSelection()
    {
        OpenMenu();
        Tap("UI_BUTTON_CAREER");
        // Career stores DRIFT_TYPE1; the Practice button later stores DRIFT_TYPE2, and the race
        // reads that key.
        Assert.Equal(CONST.DRIFT_TYPE1, PlayerPrefs.GetString(CONST.KEY_DRIFT_TYPE));
        Assert.Equal(CONST.CAR_SELECTION, PlayerPrefs.GetString(CONST.KEY_CURRENT_SCENE));
        Assert.Equal(CONST.CAR_SELECTION, Application.loadedLevelName);
        Assert.Equal("SELECT_SOUND", Named("UISoundController").GetComponent<AudioSource>().clip.name);
    }

    [Fact]
    public void TapsWaitUntilInputIsUnlocked()
    {
        OpenMenu(1f);
        // The tap during the lock leaves the menu loaded. After the lock lifts, a second tap is
        // needed and opens Options.
        Tap("UI_BUTTON_OPTIONS");
        Assert.Equal(CONST.MAIN_MENU, Application.loadedLevelName);
        Runtime.Run(1f);
        Tap("UI_BUTTON_OPTIONS");
        Assert.Equal(CONST.OPTIONS, Application.loadedLevelName);
    }

    [Fact]
    public void ExitAsksBeforeQuitting()
    {
        OpenMenu();
        // Escape pressed and released opens the exit pop-up. No closes it without quitting; the
        // Exit button followed by Yes requests the quit.
        Key(KeyCode.Escape);
        Key(KeyCode.Escape, false);
        Assert.Equal(PopUpBodyText.ExitGame, Named("BODY").GetComponent<SpriteText>().Text);
        Tap("POPUP_NO");
        Assert.Null(Named("POPUP"));
        Assert.False(Runtime.QuitRequested);

        Tap("UI_BUTTON_EXIT");
        Tap("POPUP_YES");
        Assert.True(Runtime.QuitRequested);
    }

    [Fact]
    public void ViewGamesAndTheSequelOpenTheirPagesOnYes()
    {
        OpenMenu();
        // Each link first asks in a pop-up, and each Yes opens its address exactly once.
        Tap("UI_BUTTON_VIEW_GAMES");
        Tap("POPUP_YES");
        Tap("UI_DOWNLOAD_DMC2");
        Tap("POPUP_YES");
        Assert.Equal(1, Logged("Application.OpenURL(" + CONST.RRPanelURL + ")"));
        Assert.Equal(1, Logged("Application.OpenURL(" + CONST.DMC2_GOOGLE_URL + ")"));
    }

    [Fact]
    public void BackgroundsCrossFadeAndWrap()
    {
        // Totals here are 2.3, 4.3 and 10.3 seconds. At those times backgrounds 2, then 3, then 1
        // are fully shown. That fits one change about every 2 seconds over five backgrounds,
        // wrapping from 5 back to 1.
        OpenMenu(0.1f);
        Runtime.Run(2.2f);
        Assert.Equal(0f, Button("UI_BACKGROUND1").color.a, 2);
        Assert.Equal(1f, Button("UI_BACKGROUND2").color.a, 2);
        Runtime.Run(2f);
        Assert.Equal(1f, Button("UI_BACKGROUND3").color.a, 2);
        Assert.Equal(0f, Button("UI_BACKGROUND2").color.a, 2);
        Runtime.Run(6f);
        Assert.Equal(1f, Button("UI_BACKGROUND1").color.a, 2);
        Assert.Equal(0f, Button("UI_BACKGROUND5").color.a, 2);
    }

    [Fact]
    public void NoHighlightWithoutAController()
    {
        MainMenuController menu = OpenMenu();
        // With no joystick names set, nothing is highlighted and Return does not change the scene.
        Key(KeyCode.Return);
        Assert.Null(menu.HighlightedItem);
        Assert.Equal(CONST.MAIN_MENU, Application.loadedLevelName);
    }

    [Fact]
    public void ControllerNavigatesPastTheMissingPracticeAndSelects()
    {
        // Set before the menu opens so it starts with a controller. The highlight begins on
        // Career, and Right moves straight to Upgrade because Practice is hidden in the free
        // layout.
        Input.SetJoystickNames("Gamepad");
        MainMenuController menu = OpenMenu();
        Assert.Equal("UI_BUTTON_CAREER", menu.HighlightedItem.name);
        Key(KeyCode.RightArrow);
        Assert.Equal("UI_BUTTON_UPGRADE", menu.HighlightedItem.name);
        Key(KeyCode.Return);
        Runtime.Run(0.1f);
        Assert.Equal(CONST.UPGRADE, Application.loadedLevelName);
    }

    [Fact]
    public void TouchHidesTheHighlightAndPopUpsStopNavigation()
    {
        Input.SetJoystickNames("Gamepad");
        MainMenuController menu = OpenMenu();
        // Tapping Exit hides the highlight and opens the pop-up. While it is open, joystick button
        // 0 and Right bring back no highlight. After No, joystick button 2 restores the highlight
        // on Career.
        Tap("UI_BUTTON_EXIT");
        Assert.Null(menu.HighlightedItem);
        Key(KeyCode.JoystickButton0);
        Key(KeyCode.JoystickButton0, false);
        Key(KeyCode.RightArrow);
        Assert.Null(menu.HighlightedItem);
        Tap("POPUP_NO");
        Key(KeyCode.JoystickButton2);
        Assert.Equal("UI_BUTTON_CAREER", menu.HighlightedItem.name);
    }

    [Fact]
    public void LeaderboardLogsInFirstThenShows()
    {
        OpenMenu();
        // The first tap signs in and shows the board. The second shows it again, and the sign-in
        // count stays at one.
        Tap("UI_BUTTON_LEADERBOARD");
        Assert.Equal(1, Logged("Game network: signed in"));
        Assert.Equal(1, Logged("showing leaderboard " + CONST.leaderboardIDCareerTotal));
        Tap("UI_BUTTON_LEADERBOARD");
        Assert.Equal(1, Logged("Game network: signed in"));
        Assert.Equal(2, Logged("showing leaderboard " + CONST.leaderboardIDCareerTotal));
    }

    [Fact]
    public void TheLicenceRefusalCoversTheMenuAndYesQuits()
    {
        OpenMenu();
        // Input given through Player meets the licence alert first, so neither the tap nor Escape
        // loads a scene or opens the exit pop-up. Answering the alert with yes requests the quit.
        Player.Execute("tap UI_BUTTON_CAREER");
        Player.Execute("down Escape");
        Runtime.Run(0.1f);
        Assert.Equal(CONST.MAIN_MENU, Application.loadedLevelName);
        Assert.Null(Named("POPUP"));
        Assert.False(Runtime.QuitRequested);
        Player.Execute("tap yes");
        Assert.True(Runtime.QuitRequested);
    }

    [Fact]
    public void BuyingTheFullGameSwapsUpgradeForPractice()
    {
        OpenMenu();
        // Simulates buying the upgrade. The menu swaps Upgrade for Practice at once, and the
        // purchase pop-up must be dismissed with OK before Practice can be tapped.
        RRIAP.TestPurchase(PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.FullGameVersionUpgrade).ProductKey, 1, ePurchaseSuccessReason.Purchase);
        Assert.True(Button("UI_BUTTON_UPGRADE").IsHidden());
        Assert.False(Button("UI_BUTTON_PRACTICE").IsHidden());
        Tap("POPUP_OK");
        Tap("UI_BUTTON_PRACTICE");
        Assert.Equal(CONST.DRIFT_TYPE2, PlayerPrefs.GetString(CONST.KEY_DRIFT_TYPE));
        Assert.Equal(CONST.CAR_SELECTION, Application.loadedLevelName);
    }
}
