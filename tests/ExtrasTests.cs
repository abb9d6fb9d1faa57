/*
 * Covers the side features: the saved screenshot loads back as a texture, the upgrade levels start
 * at one and change the shield time and turning speed, labels follow the current language, and the
 * no-ads button reacts to the saved ADS flag. Every test apart from the upgrade test reloads a
 * fresh scene first.
 */
using System;
using System.IO;
using BeltezaGames;
using I2.Loc;
using UnityEngine;
using Xunit;

public class ExtrasTests
{
    [Fact]
    public void TheSavedScreenshotLoadsAsATextureOfTheImagesOwnSize()
    {
        Fresh.Load();
        // File.WriteAllBytes does not create folders, so the persistent folder is made first.
        Directory.CreateDirectory(Path.GetDirectoryName(ShareManager.Instance.ScreenshotPath));
        // A red PNG 3 pixels wide and 2 high.
        File.WriteAllBytes(ShareManager.Instance.ScreenshotPath, Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAMAAAACCAIAAAASFvFNAAAAEElEQVR4nGP4z8AAQQxwFgBB0gX7h/C5SAAAAABJRU5ErkJggg=="));
        Texture texture = GameManager.Instance.LoadedScrenshot();
        Assert.Equal((3, 2), (texture.width, texture.height));
    }

    [Fact]
    public void UpgradeLevelsStartAtOneAndRaiseShieldTimeAndTurningSpeed()
    {
        // Clears the saved levels so they fall back to their starting values, which the next
        // assertion expects to be saved once read.
        PlayerPrefs.DeleteAll();
        Assert.Equal((1, 1), (DataController.Get_ST_Level(), DataController.Get_TS_Level()));
        Assert.True(PlayerPrefs.HasKey("ST_LEVEL_KEY") && PlayerPrefs.HasKey("TS_LEVEL_KEY"));
        // Compared to three decimal places: level 1 gives 6.5 and level 30 gives 50.
        Assert.Equal(6.5f, DataController.GetShieldTime(), 3);
        // Turning speed is expected to be 150 plus the level times 350/30, which gives about
        // 161.667 at level 1.
        Assert.Equal(150f + 350f / 30f, DataController.GetTurningSpeed(), 3);
        // Raising by 29 from level 1 gives level 30.
        DataController.Increase_ST_Level(29);
        DataController.Increase_TS_Level(1);
        Assert.Equal((30, 2), (DataController.Get_ST_Level(), DataController.Get_TS_Level()));
        Assert.Equal(50f, DataController.GetShieldTime(), 3);
        Assert.Equal(150f + 2 * 350f / 30f, DataController.GetTurningSpeed(), 3);
    }

    [Fact]
    public void TheLabelShowsItsTermInTheCurrentLanguage()
    {
        Fresh.Load();
        // Six frames let the label's scripts start before the text is read.
        GameScene.Run(0.1f);
        Assert.Equal("Daily Reward", GameScene.Title.text);
        LocalizationManager.CurrentLanguage = "Spanish";
        try
        {
            Fresh.Load();
            GameScene.Run(0.1f);
            Assert.Equal("Recompensa diaria", GameScene.Title.text);
        }
        finally
        {
            // CurrentLanguage is static and shared by every test, so it is put back even when the
            // assertion fails.
            LocalizationManager.CurrentLanguage = "English";
        }
    }

    [Fact]
    public void TheNoAdsButtonHidesItselfWhenEnabledOnceTheAdsFlagIsSet()
    {
        Fresh.Load();
        GameScene.Run(0.1f);
        Assert.True(GameScene.NoAds.activeSelf);
        PlayerPrefs.SetInt("ADS", 1);
        GameScene.NoAds.SetActive(false);
        // Turning the button off and on again runs its OnEnable, where the set ADS flag makes it
        // hide itself.
        GameScene.NoAds.SetActive(true);
        Assert.False(GameScene.NoAds.activeSelf);
    }
}
