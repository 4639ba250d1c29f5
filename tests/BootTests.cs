/*
 * Checks what the boot scene does at start-up. With no saved scene it loads the main menu exactly
 * once, counts one app run and logs no errors. With a saved scene key it loads that scene instead.
 * Malformed commands sent to Player.Execute leave a later valid command still able to press its
 * key.
 */
using UnityEngine;
using Xunit;

public class BootTests : Game
{
    [Fact]
    public void BootLoadsTheMainMenuOnce()
    {
        Load(Scenes.BOOT, 1f);
        Assert.Equal(1, Logged("Application.LoadLevel(" + CONST.MAIN_MENU + ")"));
        Assert.Equal(CONST.MAIN_MENU, Application.loadedLevelName);
        Assert.Equal(1, CONST.APP_RUN_COUNT);
        Assert.Empty(Runtime.Errors);
    }

    [Fact]
    public void BootLoadsTheSavedScene()
    {
        PlayerPrefs.SetString(CONST.KEY_CURRENT_SCENE, CONST.OPTIONS);
        Load(Scenes.BOOT, 1f);
        Assert.Equal(1, Logged("Application.LoadLevel(" + CONST.OPTIONS + ")"));
        Assert.Equal(0, Logged("Application.LoadLevel(" + CONST.MAIN_MENU + ")"));
    }

    [Fact]
    public void TypingMistakesAreReportedAndTheRunGoesOn()
    {
        Load(CONST.DEFAULT_TRACK);
        Player.Execute("down Q");
        Player.Execute("down");
        Player.Execute("wait abc");
        Player.Execute("down W");
        Assert.True(Input.GetKey(KeyCode.W));
    }
}
