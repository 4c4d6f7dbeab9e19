// Issue 8 jobs 3, 10, 11, 12, 13 and 16 through the host's scenes: the briefing's new obstacle,
// lives (refill, no-lives popup, free life for an ad and its cooldown, unlimited lives), carrots,
// the shop with the unpaid billing stand-in, settings, and ads after wins.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using DarkTonic.MasterAudio;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static HostFixture;

/// <summary>
/// Tests of the map, lives, carrots, shop, settings and ads. They are driven through HostFixture's
/// text commands (click, wait, drag-cells, key) and checked against its Show dump, the save file
/// and GameData. Each test boots the map itself, so no state carries over between tests except what
/// a test writes to its own data folder.
/// </summary>
public class MetaJobsTests
{
    /// <summary>The active, interactable buttons `show` lists.</summary>
    private static string[] Buttons()
    {
        // Finds the first line of Show's output that starts with "Buttons:", drops those 8
        // characters, splits on commas and trims each name. For example, "Buttons: LivesButton,
        // ShopButton" gives ["LivesButton", "ShopButton"]. First throws when no such line is
        // shown.
        return HostFixture.Show().Split('\n').First(l => l.StartsWith("Buttons:")).Substring(8).Split(',').Select(b => b.Trim()).ToArray();
    }

    /// <summary>Boots to the map once for a save, edits the save file, and boots again on it (a later launch).</summary>
    private static string BootWithSave(Action<JObject> edit)
    {
        // The first boot creates the data folder and its save file, so there is a save to read and
        // edit.
        string data = HostFixture.BootToMap();
        var save = JObject.Parse(File.ReadAllText(GameData.GetSavePath()));
        // lastTime is set to now so that no time away counts, unless edit sets it again.
        save["lastTime"] = DateTime.UtcNow;
        // Both tutorial steps are marked done, so tests begin past the tutorial unless edit
        // replaces this array.
        save["tutorialSteps"] = new JArray((int)TutorialStep.BonusCarrot, (int)TutorialStep.Finished);
        // edit runs after these defaults, so a test's own values win. The lives test, for example,
        // moves lastTime back 25 minutes.
        edit(save);
        File.WriteAllText(GameData.GetSavePath(), save.ToString());
        // Booting on the same folder reads the edited save back in.
        HostFixture.BootToMap(data);
        return data;
    }

    /// <summary>Opens the level from the map through its briefing and waits until it can be played.</summary>
    private static void StartLevel(int levelNumber)
    {
        // Each click waits for its popup to be on top, because the next click targets a button on
        // that popup.
        HostFixture.Do("click Level" + levelNumber);
        RunUntil(() => IsOnTop(ScreenType.Briefing));
        HostFixture.Do("click PlayButton");
        RunUntil(Running);
    }

    /// <summary>Opens the level from the map, plays it, and wins it with one drag.</summary>
    private static void PlayAndWin(int levelNumber)
    {
        StartLevel(levelNumber);
        // The tiles in the target picture, the top row turned one cell right.
        GameGrid g = GameGrid.Instance;
        // For the top row the column is shifted by (x + Width - 1) % Width. With Width 3, cell 0
        // takes map column 2, cell 1 takes column 0 and cell 2 takes column 1. Height - 1 - row
        // flips the rows, so grid row 0 takes the map's last row.
        Arrange(g, (x, row) => g.CurrentMap.getMapData(row == g.Height - 1 ? (x + g.Width - 1) % g.Width : x, g.Height - 1 - row));
        // Dragging cell (1, top) onto (0, top) moves the top row one cell left, which undoes the
        // shift; this single move is the win.
        HostFixture.Do($"drag-cells 1 {g.Height - 1} 0 {g.Height - 1}");
        // The test also waits for input to be unblocked, so that a following click on the
        // debriefing is taken.
        RunUntil(() => IsOnTop(ScreenType.Debriefing) && !InputManager.Instance.IsInputBlocked);
    }

    [Fact]
    public void BriefingShowsANewObstacleOnceThenStartsTheLevel()
    {
        // With level 3 unlocked, level 4 can be opened, and its briefing names an obstacle the
        // player has not met yet.
        BootWithSave(s => s["lastUnlockLevelId"] = 3);
        HostFixture.Do("click Level4");
        RunUntil(() => IsOnTop(ScreenType.Briefing));
        Assert.Contains("ObstacleText:", HostFixture.Show());

        // Closing the briefing without playing registers nothing, so the obstacle text shows again
        // on the second visit.
        HostFixture.Do("click CloseButton");
        RunUntil(() => IsOnTop(ScreenType.MainUI));
        HostFixture.Do("click Level4");
        RunUntil(() => IsOnTop(ScreenType.Briefing));
        Assert.Contains("ObstacleText:", HostFixture.Show());
        // Play registers the obstacle; then the new-booster popup unlocks Undo alone before the level runs.
        HostFixture.Do("click PlayButton");
        RunUntil(() => IsOnTop(ScreenType.NewBooster));
        Assert.True(GameData.Get().HasTutorialUsedEffector(MapLineEffectors.FrozenRoad));
        Assert.True(GameData.Get().HasUnlockedBooster(EBoosterType.Undo));
        Assert.False(GameData.Get().HasUnlockedBooster(EBoosterType.Demolisher));
        HostFixture.Do("click OkButton");
        RunUntil(Running);
    }

    /// <summary>Goes back to the map from a level through its pause popup.</summary>
    private static void QuitLevel()
    {
        // Each click waits for its popup, as in StartLevel; callers rely on the map being on top
        // when this returns.
        HostFixture.Do("click PauseButton");
        RunUntil(() => IsOnTop(ScreenType.Pause));
        HostFixture.Do("click MainMenuButton");
        RunUntil(() => IsOnTop(ScreenType.Confirm));
        HostFixture.Do("click ConfirmButton");
        RunUntil(() => IsOnTop(ScreenType.MainUI));
    }

    [Fact]
    public void LivesRefillOnTheMapAndNoLivesGivesAFreeLifeForAnAd()
    {
        // 25 minutes away with a 10-minute refill: two whole lives at the start, half the third one refilled.
        BootWithSave(s =>
        {
            s["lastTime"] = DateTime.UtcNow.AddMinutes(-25);
            s["PlayerLives"]["LivesCount"] = 1;
            s["PlayerLives"]["LifeRefillTimer"] = LivesManager.GetRefillLifeTime();
        });
        // The refill is worked out during boot from lastTime, so the count is already 3 before any
        // wait.
        Assert.Equal(3, GameData.Get().PlayerLives.LivesCount);
        HostFixture.Do("wait 1");
        // [\s\S]* lets the fill line come anywhere after the LivesText line, across line breaks.
        Assert.Matches(@"LivesText: 3\n[\s\S]*life icon fill 0\.5", HostFixture.Show());

        BootWithSave(s =>
        {
            s["PlayerLives"]["LivesCount"] = 0;
            // With 5 seconds left on the timer, waiting 6 seconds adds one life. The range allows
            // up to 5 seconds already run off the fresh timer.
            s["PlayerLives"]["LifeRefillTimer"] = 5;
        });
        LivesManager lives = GameData.Get().PlayerLives;
        HostFixture.Do("wait 6");
        Assert.Equal(1, lives.LivesCount);
        Assert.InRange(lives.LifeRefillTimer, LivesManager.GetRefillLifeTime() - 5, LivesManager.GetRefillLifeTime());

        // Starting level 1 takes the single life, and quitting through the pause popup does not
        // give it back, so the count goes from 1 to 0.
        StartLevel(1);
        QuitLevel();
        Assert.Equal(0, lives.LivesCount);

        HostFixture.Do("click Level1");
        // With no lives, clicking a level opens the NoLives popup instead of the briefing.
        RunUntil(() => IsOnTop(ScreenType.NoLives));
        Assert.Contains("WatchAdButtonText: Free life", HostFixture.Show());
        HostFixture.Do("click WatchAdButton");
        // The free life for an ad passes through a Confirm popup before the video.
        RunUntil(() => IsOnTop(ScreenType.Confirm));
        HostFixture.Do("click ConfirmButton");
        // The rewarded video gives the life, and the popup closes itself once there is one.
        RunUntil(() => IsOnTop(ScreenType.MainUI));
        Assert.Equal(1, lives.LivesCount);
        // Getting the free life starts its cooldown, so the map stops offering FreeLifeButton.
        Assert.False(lives.CanGetFreeLife);
        Assert.DoesNotContain("FreeLifeButton", Buttons());
    }

    [Fact]
    public void FreeLifeCooldownEndsOnTheMap()
    {
        BootWithSave(s =>
        {
            s["PlayerLives"]["LivesCount"] = 3;
            // Assuming the 10-minute cooldown this line is built around, about 3 seconds of it are
            // left.
            s["PlayerLives"]["LastTimeFreeLifeForAdGot"] = DateTime.UtcNow.AddMinutes(-10).AddSeconds(3);
        });
        LivesManager lives = GameData.Get().PlayerLives;
        Assert.DoesNotContain("FreeLifeButton", Buttons());
        // The map's timer fires while the cooldown still has real time left and sets itself again.
        string log = Log(() =>
        {
            // Four game seconds run past the 3 seconds left, but less real time may have gone by,
            // so the button is still hidden.
            HostFixture.Do("wait 4");
            Assert.DoesNotContain("FreeLifeButton", Buttons());
            // Sleeps through the real time the cooldown reports plus 200 ms; the next wait then
            // lets the re-armed timer fire and show the button.
            Thread.Sleep(lives.TimeLeftToFreeLifeForAdGet + TimeSpan.FromMilliseconds(200));
            HostFixture.Do("wait 4");
        });
        // Log captures what is written while the block runs; no "Error" line means the early
        // firing of the timer failed nothing.
        Assert.DoesNotContain("Error", log);
        Assert.Contains("FreeLifeButton", Buttons());
    }

    [Fact]
    public void LivesPanelHidesForTheFreeLifeAndStaysHiddenWhenTheAdIsConfirmed()
    {
        BootWithSave(s => s["PlayerLives"]["LivesCount"] = 3);
        // The host reports a local network to the game for the rest of this test.
        EngineHost.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        HostFixture.Do("click LivesButton");
        HostFixture.Do("wait 1");
        // The CanvasGroup's alpha tells whether the panel content is seen: 1 means shown and 0
        // means hidden.
        var panel = GameObject.Find("LifePanelContent").GetComponent<CanvasGroup>();
        Assert.Equal(1f, panel.alpha);
        HostFixture.Do("click PanelFreeLifeButton");
        RunUntil(() => IsOnTop(ScreenType.Confirm));
        Assert.Equal(0f, panel.alpha);
        HostFixture.Do("click ConfirmButton");
        // A tenth of a second after confirming, the panel must still be hidden.
        HostFixture.Do("wait 0.1");
        Assert.Equal(0f, panel.alpha);
    }

    [Fact]
    public void UnlimitedLivesSpendNothingUntilTheyRunOut()
    {
        BootWithSave(s =>
        {
            s["PlayerLives"]["LivesCount"] = 3;
            s["PlayerLives"]["BonusLives"] = 1;
            // This gives 20 seconds of unlimited lives, on top of 3 regular lives and 1 bonus
            // life.
            s["PlayerLives"]["TimeUnlimitedLivesLeft"] = 20;
        });
        LivesManager lives = GameData.Get().PlayerLives;
        Assert.Contains("LivesText: \u221E", HostFixture.Show());
        Assert.DoesNotContain("FreeLifeButton", Buttons());
        StartLevel(1);
        QuitLevel();
        // Starting and quitting a level took neither a regular nor a bonus life.
        Assert.Equal((3, 1), (lives.LivesCount, lives.BonusLivesCount));

        // Waiting 20 seconds uses up the unlimited time, after which the regular count and the
        // free-life button come back.
        HostFixture.Do("wait 20");
        Assert.False(lives.IsUserHasUnlimitedLives);
        Assert.Contains("LivesText: 3", HostFixture.Show());
        Assert.Contains("FreeLifeButton", Buttons());
        // A bonus life goes before the regular ones.
        lives.SpendLife(2);
        // The first call only empties the bonus life, leaving 3 regular lives; the second call
        // takes 2 regular lives, leaving 1.
        Assert.Equal((3, 0), (lives.LivesCount, lives.BonusLivesCount));
        lives.SpendLife(2);
        Assert.Equal(1, lives.LivesCount);
    }

    [Fact]
    public void FirstLaunchCarrotAndScoreCarrotsPaidByTheirPopup()
    {
        string data = HostFixture.BootToMap();
        // The first launch gives one carrot, and booting again on the same data gives no second
        // one.
        Assert.Equal(1, GameData.Get().Carrots);
        HostFixture.BootToMap(data);
        Assert.Equal(1, GameData.Get().Carrots);

        BootWithSave(s =>
        {
            // BonusCarrot is left out of the steps, so the test can see the carrot popup complete
            // that step.
            s["tutorialSteps"] = new JArray((int)TutorialStep.Finished);
            // Level 5's saved score of 250 counts toward the carrot thresholds together with this
            // win's 22.
            s["levelsStatPassed"] = new JObject { ["5"] = JObject.FromObject(new LevelStat(5, 3, 250, 4)) };
            s["lastCalculatedWinBonus"] = 10;
            // The win bonus level is set to 5, so winning level 1 pays no bonus carrot; the +2
            // comes from score alone, taking carrots from 1 to 3.
            s["currentWinBonusLevel"] = 5;
        });
        PlayAndWin(1);
        // Score 22 + 250 passes the thresholds 100 and 200.
        RunUntil(() => IsOnTop(ScreenType.BonusCarrot));
        Assert.Contains("CarrotsLabel: +2", HostFixture.Show());
        Assert.Equal(3, GameData.Get().Carrots);
        // The thresholds seen here run 100, 200 and then 400.
        Assert.Equal(400, GameData.Get().NextBonusCarrotScore);
        Assert.True(TutorialManager.Instance.IsStepCompleted(TutorialStep.BonusCarrot));
        HostFixture.Do("click OkButton");
        RunUntil(() => IsOnTop(ScreenType.Debriefing));
        // Closing the popup clears the earned flag, so the carrots are not offered again.
        Assert.False(GameData.Get().IsScoreCarrotEarned);
    }

    [Fact]
    public void BonusCarrotLevelFallsInsideEachBlockOfTenAndPaysOnce()
    {
        HostFixture.BootToMap();
        GameData data = GameData.Get();
        // For level 12 the bonus level is drawn somewhere in 11 to 19.
        data.UpdateWinBonus(12);
        Assert.InRange(data.currentWinBonusLevel, 11, 19);
        // A second call inside the same block keeps the drawn level; lastCalculatedWinBonus holds
        // 20, the end of the block 11 to 20.
        data.UpdateWinBonus(15);
        int bonusLevel = data.currentWinBonusLevel;
        Assert.Equal(20, data.lastCalculatedWinBonus);

        // bonusLevel - 2 pays nothing, so carrots stay at the first-launch 1. bonusLevel - 1 pays
        // one carrot, and repeating that call pays nothing more.
        data.TryToGiveBonusCarrot(bonusLevel - 2);
        Assert.Equal(1, data.Carrots);
        data.TryToGiveBonusCarrot(bonusLevel - 1);
        data.TryToGiveBonusCarrot(bonusLevel - 1);
        Assert.Equal(2, data.Carrots);
    }

    [Fact]
    public void ShopPurchasesAnswerUnpaidAndGrantNothing()
    {
        HostFixture.BootToMap();
        EngineHost.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        HostFixture.Do("click ShopButton");
        RunUntil(() => IsOnTop(ScreenType.Shop));
        string shop = HostFixture.Show();
        // Each of the four buttons must show a dollar price with two decimals, such as $1.99.
        Assert.All(new[] { "BuyLivesButton", "BuyCarrots5", "BuyCarrots25", "BuyCarrots50" }, b => Assert.Matches(b + @"Price: \$\d+\.\d\d", shop));
        // The carrot purchase is made in the shop and the unlimited-lives purchase in the lives
        // panel; each of them logs one failure.
        string log = Log(() =>
        {
            HostFixture.Do("click BuyCarrots5");
            HostFixture.Do("wait 0.5");
            HostFixture.Do("click CloseButton");
            HostFixture.Do("wait 1");
            HostFixture.Do("click LivesButton");
            HostFixture.Do("wait 1");
            HostFixture.Do("click UnlimitedLivesButton");
            HostFixture.Do("wait 0.5");
        });
        // Splitting on the failure text gives one more piece than there are matches, so
        // subtracting 1 counts them: 2.
        Assert.Equal(2, log.Split("OnPurchaseFailed: FAIL").Length - 1);
        // Neither purchase granted anything: carrots stay at the first-launch 1, and lives stay
        // limited.
        Assert.Equal(1, GameData.Get().Carrots);
        Assert.False(GameData.Get().PlayerLives.IsUserHasUnlimitedLives);

        // Offline the shop shows the no-internet view and asks the store nothing.
        EngineHost.Reachability = NetworkReachability.NotReachable;
        // Closes the lives panel that was left open inside the logged block.
        HostFixture.Do("click LifePanelClose");
        HostFixture.Do("click ShopButton");
        RunUntil(() => IsOnTop(ScreenType.Shop));
        Assert.DoesNotContain("Purchasing", Log(() => HostFixture.Do("click BuyCarrots5")));
        Assert.Contains("No-internet view: shown", HostFixture.Show());
    }

    [Fact]
    public void SettingsAreSavedAppliedAndQuitAsksFirst()
    {
        string data = HostFixture.BootToMap();
        HostFixture.Do("click SettingsButton");
        RunUntil(() => IsOnTop(ScreenType.Settings));
        HostFixture.Do("click MusicOff");
        HostFixture.Do("click SoundOff");
        HostFixture.Do("click VibrationOff");
        // Clicking VibrationOff a second time still leaves the setting at 0, so the button sets
        // the value rather than toggling it.
        HostFixture.Do("click VibrationOff");
        Assert.Equal((0, 0, 0), (GameData.Get().musicEnabled, GameData.Get().sfxEnabled, GameData.Get().vibrationEnabled));
        // Music and sound off mute both the MasterAudio playlists and the mixer.
        Assert.True(MasterAudio.PlaylistsMuted && MasterAudio.MixerMuted);

        // Booting again on the same data applies the saved settings, so the audio starts muted.
        HostFixture.BootToMap(data);
        Assert.True(MasterAudio.PlaylistsMuted && MasterAudio.MixerMuted);
        HostFixture.Do("click SettingsButton");
        RunUntil(() => IsOnTop(ScreenType.Settings));
        HostFixture.Do("click MusicOn");
        // MusicOn turns music alone back on; sound stays 0.
        Assert.Equal((1, 0), (GameData.Get().musicEnabled, GameData.Get().sfxEnabled));
        Assert.False(MasterAudio.PlaylistsMuted);
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform", Log(() => HostFixture.Do("click RestorePurchasesButton")));

        HostFixture.Do("click QuitButton");
        RunUntil(() => IsOnTop(ScreenType.Confirm));
        // Cancel returns to Settings without asking to quit; only Confirm sets QuitRequested.
        HostFixture.Do("click CancelButton");
        RunUntil(() => IsOnTop(ScreenType.Settings));
        Assert.False(EngineHost.QuitRequested);
        HostFixture.Do("click QuitButton");
        RunUntil(() => IsOnTop(ScreenType.Confirm));
        HostFixture.Do("click ConfirmButton");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void InterstitialFollowsWinsAtTheDebriefingsFrequency()
    {
        BootWithSave(s =>
        {
            s["lastUnlockLevelId"] = 2;
            s["lastCalculatedWinBonus"] = 10;
            // Level 3 is unlocked. Win bonus level 5 keeps the carrot popup away from the wins on
            // levels 2 and 3.
            s["currentWinBonusLevel"] = 5;
        });
        // Levels 1-10: every third level number.
        Assert.DoesNotContain("interstitial shown", Log(() => PlayAndWin(2)));
        // MainMenuButton on the debriefing returns to the map so level 3 can be clicked.
        HostFixture.Do("click MainMenuButton");
        RunUntil(() => IsOnTop(ScreenType.MainUI));
        Assert.Contains("Ads stand-in: interstitial shown", Log(() => PlayAndWin(3)));
    }
}
