/*
 * Checks the daily reward flow. Each case reloads a fresh scene, seeds the saved first-launch
 * flag, the last gift date and the count of rewards received, and then runs the controller's Init.
 * The assertions read the panel root, the day marks, the coins after a little over two seconds of
 * frames, and the sounds recorded on the effect source.
 */
using System;
using System.Linq;
using BeltezaGames;
using UnityEngine;
using Xunit;

public class DailyRewardTests
{
    // Saved as GetReward saves it.
    static string Day(int offset) => DateTime.Now.AddDays(offset).ToLongDateString();

    static void Launch(string lastGift, int receivedRewards)
    {
        // The prefs are written after the reload and before Init, so Init is what reads them.
        Fresh.Load();
        PlayerPrefs.SetInt("FirstEnterGame", 1);
        PlayerPrefs.SetString("LastGiftTime", lastGift);
        PlayerPrefs.SetInt("receivedRewards", receivedRewards);
        DailyRewardController.Instance.Init();
    }

    static void AssertPaid(int day)
    {
        Assert.True(GameScene.RewardRoot.activeSelf);
        // Marks 1 to day are on and the rest are off; for day 3 that is on, on, on, off, off, off,
        // off.
        Assert.Equal(Enumerable.Range(1, 7).Select(d => d <= day), GameScene.DayMarks.Select(m => m.activeSelf));
        // 2.1 s is 126 frames, just past the two-second count-up.
        GameScene.Run(2.1f);
        // This expects the coins to start at zero after Launch, so the total equals exactly that
        // day's reward.
        Assert.Equal(GameScene.Rewards[day - 1], CoinManager.Instance.Coins);
    }

    static void AssertNothingPaid()
    {
        Assert.False(GameScene.RewardRoot.activeSelf);
        GameScene.Run(2.1f);
        Assert.Equal(0, CoinManager.Instance.Coins);
        Assert.Empty(GameScene.Sound.played);
    }

    [Fact]
    public void ALaterLaunchPaysDayOneCountingTheCoinsUpOverTwoSeconds()
    {
        Fresh.Load();
        PlayerPrefs.SetInt("FirstEnterGame", 1);
        // Starting from 5 coins shows that the count-up adds to the existing total: 5 + 10 = 15.
        CoinManager.Instance.AddCoins(5);
        DailyRewardController.Instance.Init();
        Assert.True(GameScene.RewardRoot.activeSelf);
        Assert.Equal(new[] { true, false, false, false, false, false, false }, GameScene.DayMarks.Select(m => m.activeSelf));
        Assert.Equal(new[] { SoundManager.Instance.rewarded }, GameScene.Sound.played);
        GameScene.Run(1f);
        // Halfway through the count-up, the total is expected strictly between the start and the
        // end.
        Assert.InRange(CoinManager.Instance.Coins, 6, 14);
        GameScene.Run(1.1f);
        Assert.Equal(5 + GameScene.Rewards[0], CoinManager.Instance.Coins);
        Assert.Equal((5 + GameScene.Rewards[0]).ToString(), GameScene.CoinText.text);

        DailyRewardController.Instance.CloseRevardDown();
        Assert.False(GameScene.RewardRoot.activeSelf);
    }

    [Fact]
    public void TheStreakGoesOnAfterYesterdaysGiftAndRestartsAfterAGapOrTheLastDay()
    {
        // Yesterday with 2 received pays day 3; a three-day gap restarts at day 1; after day 7,
        // the streak restarts at day 1.
        Launch(Day(-1), 2);
        AssertPaid(3);
        Launch(Day(-3), 3);
        AssertPaid(1);
        Launch(Day(-1), 7);
        AssertPaid(1);
    }

    [Fact]
    public void NothingIsPaidAtTheFirstLaunchTheSameDayOrOnceTheClockWentBack()
    {
        Fresh.Load();
        DailyRewardController.Instance.Init();
        // The first Init records the first-launch flag and pays nothing.
        Assert.True(PlayerPrefs.HasKey("FirstEnterGame"));
        AssertNothingPaid();
        Launch(Day(0), 1);
        AssertNothingPaid();

        // On a month's last day no later day of that month exists to have been saved.
        DateTime later = DateTime.Now.AddDays(1);
        if (later.Month == DateTime.Now.Month)
        {
            Launch(later.ToLongDateString(), 1);
            AssertNothingPaid();
            // Moving the saved date back to yesterday, after the future date, is still expected to
            // pay nothing.
            PlayerPrefs.SetString("LastGiftTime", Day(-1));
            DailyRewardController.Instance.Init();
            AssertNothingPaid();
        }
    }
}
