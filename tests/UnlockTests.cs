/*
 * Checks UnlockManager's per-level lock and hide state on first and later launches, its unlock and
 * lock calls, bundle and upgrade purchases through simulated store events, failed and cancelled
 * purchases, and plugin startup. Boot loads the boot scene and returns the manager. Key turns a
 * product enum into the store key the purchase simulation expects. LockedAtAnyLevel treats an item
 * as unlocked only when levels 0, 1 and 2 are all open.
 */
using RRMediation;
using RRPlugin;
using UnityEngine;
using Xunit;

public class UnlockTests : Game
{
    private static UnlockManager Boot(float seconds = 0.5f)
    {
        Load(Scenes.BOOT, seconds);
        return UnlockManager.GetInstance();
    }

    private static string Key(IAPKeys.ProductKeys product)
    {
        return PluginDatabase.Instance.GetProductDefinition(product).ProductKey;
    }

    private static bool LockedAtAnyLevel(UnlockManager unlocks, UnlockKey key)
    {
        // Only levels 0 to 2 are probed.
        return unlocks.IsLocked(key, 0) || unlocks.IsLocked(key, 1) || unlocks.IsLocked(key, 2);
    }

    [Fact]
    public void FirstLaunchStartsAFreshCareer()
    {
        UnlockManager unlocks = Boot();
        // A first launch marks the install, picks the default track and sets SFX volume to 5. Car1
        // and Track1 open at every level, and the manager lives on into the main menu.
        Assert.Equal(1, PlayerPrefs.GetInt(CONST.KEY_APP_INSTALL));
        Assert.Equal(CONST.DEFAULT_TRACK, PlayerPrefs.GetString(CONST.KEY_TRACK_NAME));
        Assert.Equal(5f, PlayerPrefs.GetFloat(CONST.KEY_SFX_VOLUME_LEVEL));
        Assert.False(LockedAtAnyLevel(unlocks, UnlockKey.Unlock_Car1));
        Assert.False(LockedAtAnyLevel(unlocks, UnlockKey.Unlock_Track1));
        Assert.True(unlocks.IsLocked(UnlockKey.Unlock_Car2, 0));
        Assert.True(unlocks.IsLocked(UnlockKey.Unlock_Track8, 2));
        Assert.True(unlocks.IsHidden(UnlockKey.Unlock_Car4));
        Assert.False(unlocks.IsHidden(UnlockKey.Unlock_Car8));
        Assert.NotNull(Object.FindObjectOfType<UnlockManager>());
        Assert.Equal(CONST.MAIN_MENU, Application.loadedLevelName);
    }

    [Fact]
    public void ALaterLaunchKeepsWhatWasSaved()
    {
        PlayerPrefs.SetInt(CONST.KEY_APP_INSTALL, 1);
        // The saved key is the enum name followed by the level, such as Unlock_Car5 and "1", and
        // opens only that level.
        PlayerPrefs.SetInt(UnlockKey.Unlock_Car5 + "1", 1);
        UnlockManager unlocks = Boot();
        Assert.False(unlocks.IsLocked(UnlockKey.Unlock_Car5, 1));
        Assert.True(unlocks.IsLocked(UnlockKey.Unlock_Car5, 0));
        // A later launch writes no SFX volume, so the default 8 comes back.
        Assert.Equal(8f, PlayerPrefs.GetFloat(CONST.KEY_SFX_VOLUME_LEVEL, 8f));
    }

    [Fact]
    public void LockStateFollowsUnlockAndLockItem()
    {
        UnlockManager unlocks = Boot();
        unlocks.UnlockItem(UnlockKey.Unlock_Car3, 2);
        Assert.False(unlocks.IsLocked(UnlockKey.Unlock_Car3, 2));
        Assert.True(unlocks.IsLocked(UnlockKey.Unlock_Car3, 1));
        unlocks.LockItem(UnlockKey.Unlock_Car3, 2);
        Assert.True(unlocks.IsLocked(UnlockKey.Unlock_Car3, 2));
        Assert.Equal(UnlockKey.Unlock_Track7, unlocks.NameToKey("Unlock_Track7"));
        // Unknown names map to Unlock_None.
        Assert.Equal(UnlockKey.Unlock_None, unlocks.NameToKey("nothing"));
        unlocks.UnHideAll();
        Assert.False(unlocks.IsHidden(UnlockKey.Unlock_Track4));
    }

    [Fact]
    public void BundleOnePurchaseUnlocksOnlyItsItemsAndShowsItsPopUp()
    {
        UnlockManager unlocks = Boot(2f);
        string unlocked = null;
        // Records the product key the bundle event passes on.
        UnlockManager.bundleUnlockedEvent += id => unlocked = id;
        RRIAP.TestPurchase(Key(IAPKeys.ProductKeys.BundleI), 1, ePurchaseSuccessReason.Purchase);
        Assert.False(LockedAtAnyLevel(unlocks, UnlockKey.Unlock_Car8));
        Assert.False(LockedAtAnyLevel(unlocks, UnlockKey.Unlock_Car9));
        Assert.False(LockedAtAnyLevel(unlocks, UnlockKey.Unlock_Track6));
        Assert.Equal(1, PlayerPrefs.GetInt(CONST.KEY_BUNDLE_I));
        Assert.Equal(Key(IAPKeys.ProductKeys.BundleI), unlocked);
        Assert.Equal(PopUpBodyText.InAppBundleEndurance, Named("BODY").GetComponent<SpriteText>().Text);
        Assert.True(unlocks.IsLocked(UnlockKey.Unlock_Car10, 0));
        Assert.True(unlocks.IsLocked(UnlockKey.Unlock_Track7, 0));
        Assert.Equal(0, PlayerPrefs.GetInt(CONST.KEY_BUNDLE_II));
        Assert.False(CONST.IS_FULL_VERSION);
    }

    [Fact]
    public void RestoringBundleTwoUnlocksWithoutAPopUp()
    {
        UnlockManager unlocks = Boot(2f);
        // A restore unlocks the bundle's items but shows no pop-up.
        RRIAP.TestPurchase(Key(IAPKeys.ProductKeys.BundleII), 1, ePurchaseSuccessReason.Restore);
        Runtime.Run(0.1f);
        Assert.False(LockedAtAnyLevel(unlocks, UnlockKey.Unlock_Car11));
        Assert.False(LockedAtAnyLevel(unlocks, UnlockKey.Unlock_Track8));
        Assert.Equal(1, PlayerPrefs.GetInt(CONST.KEY_BUNDLE_II));
        Assert.Null(Named("POPUP"));
    }

    [Fact]
    public void OnlyOwningTheUpgradeMakesTheFullVersion()
    {
        Boot(2f);
        Assert.False(CONST.IS_FULL_VERSION);
        RRIAP.TestPurchase(Key(IAPKeys.ProductKeys.FullGameVersionUpgrade), 1, ePurchaseSuccessReason.Purchase);
        Assert.True(CONST.IS_FULL_VERSION);
        Assert.Equal(PopUpBodyText.InAppUpgrade, Named("BODY").GetComponent<SpriteText>().Text);
    }

    [Fact]
    public void FailedAndCancelledPurchasesOnlyReleaseTheScreen()
    {
        // A failure releases the input lock and hides the activity view; a cancel releases the
        // lock. Neither opens any item.
        UnlockManager unlocks = Boot(2f);
        UIManager.instance.LockInput();
        RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(true, 0);
        RRIAP.TestFail();
        Assert.False(UIManager.instance.IsInputLocked);
        Assert.False(RRPlugins.GetInstance().ActivityView.Enabled);
        UIManager.instance.LockInput();
        RRIAP.TestCancel();
        Assert.False(UIManager.instance.IsInputLocked);
        Assert.True(unlocks.IsLocked(UnlockKey.Unlock_Car8, 0));
        Assert.True(unlocks.IsLocked(UnlockKey.Unlock_Car10, 0));
    }

    [Fact]
    public void ThePluginStartsOnceWithTheGameVersion()
    {
        Boot();
        Assert.True(RRPlugins.GetInstance().IAP.HasInitialized());
        // The crash reporting version is the game version, and IAP initialisation is logged once.
        Assert.Equal(RR_BUILD_CONST.GAME_VERSION, RRPlugins.GetInstance().CrashReportingVersion);
        Assert.Equal(1, Logged("IAP initialized"));
        Assert.False(RRMediationController.IsFullVersion);
    }

    [Fact]
    public void ThePluginStartMarksTheFullVersionAndSkipsCrashReportingWithoutAnId()
    {
        // With the crash id emptied, no crash reporting version is set. An upgrade restored before
        // boot makes mediation start as the full version.
        PluginDatabase.Instance.UnityCrashPUID = string.Empty;
        RRIAP.TestPurchase(Key(IAPKeys.ProductKeys.FullGameVersionUpgrade), 1, ePurchaseSuccessReason.Restore);
        Boot();
        Assert.True(RRMediationController.IsFullVersion);
        Assert.Null(RRPlugins.GetInstance().CrashReportingVersion);
    }

    [Fact]
    public void TheProductListIsAskedAgainEveryFiveSecondsAtMostTenTimes()
    {
        Boot();
        RRIAP iap = RRPlugins.GetInstance().IAP;
        Runtime.Run(4f);
        // No request in the first 4 seconds and one by 9. The count still rises with time scale 0,
        // so the interval is real time, and it stops at ten.
        Assert.Equal(0, iap.ProductListRequests);
        Runtime.Run(5f);
        Assert.Equal(1, iap.ProductListRequests);
        Time.timeScale = 0;
        Runtime.Run(80f);
        Assert.Equal(10, iap.ProductListRequests);
    }
}
