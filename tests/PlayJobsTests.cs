// Issue 8 jobs 4, 5, 6 and 9 through the host's scenes: a level played to the debriefing, a level
// failed (extra moves for an ad, restart), the pause popup and the back key, and the tutorial level.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static HostFixture;

/// <summary>
/// Tests of playing a level through HostFixture's commands: the win, the fail popup, pause and the
/// back key, and the tutorial level. Every test starts from PressPlay, which boots the map fresh
/// and presses Play on level 1.
/// </summary>
public class PlayJobsTests
{
    /// <summary>Boots to the map (tutorial passed unless told), lets the test edit the save, and presses Play on level 1.</summary>
    private static void PressPlay(bool tutorialPassed = true, Action<GameData> save = null)
    {
        HostFixture.BootToMap();
        // The steps are added to the in-memory data after boot. Without them, level 1 is played as
        // the tutorial.
        if (tutorialPassed)
        {
            GameData.Get().tutorialSteps.AddRange(new[] { TutorialStep.Finished, TutorialStep.BonusCarrot });
        }
        // save runs before the level is clicked, so the briefing and the level see its changes.
        save?.Invoke(GameData.Get());
        HostFixture.Do("click Level1");
        RunUntil(() => IsOnTop(ScreenType.Briefing));
        // PressPlay does not wait for the level to run; callers do, some of them after checking
        // the shuffle message.
        HostFixture.Do("click PlayButton");
    }

    /// <summary>Puts the board's tiles in the target picture with the top row turned one cell right.</summary>
    private static GameGrid OneDragFromWin()
    {
        RunUntil(Running);
        GameGrid g = GameGrid.Instance;
        // The top row is shifted by (x + Width - 1) % Width: with Width 3, cells 0, 1 and 2 take
        // map columns 2, 0 and 1. Rows are flipped, so grid row 0 takes the map's last row.
        Arrange(g, (x, row) => g.CurrentMap.getMapData(row == g.Height - 1 ? (x + g.Width - 1) % g.Width : x, g.Height - 1 - row));
        return g;
    }

    private static void Win(GameGrid g)
    {
        // Dragging cell (1, top) onto (0, top) moves the top row one cell left, which undoes the
        // shift in one move.
        HostFixture.Do($"drag-cells 1 {g.Height - 1} 0 {g.Height - 1}");
    }

    /// <summary>Drags the bottom row (never the top one that is out of place) until the moves run out.</summary>
    private static void SpendMoves(int count)
    {
        for (int i = 0; i < count; i++)
        {
            // Directions alternate, so the bottom row goes back and forth. Each drag costs one
            // move, and the test waits until the grid stops moving so that each drag starts on a
            // still board.
            HostFixture.Do(i % 2 == 0 ? "drag-cells 0 0 1 0" : "drag-cells 1 0 0 0");
            EngineHost.RunFrames(3);
            RunUntil(() => !GameGrid.Instance.isInMove());
        }
    }

    [Fact]
    public void WonLevelShowsDebriefingWithScoreStarsBonusCarrotAndOpensTheNext()
    {
        PressPlay(save: d => { d.lastCalculatedWinBonus = 10; d.currentWinBonusLevel = 1; });
        // The level opens with a "Shuffle!" message while its board is being shuffled.
        RunUntil(() => GameManager.Instance != null && HostFixture.Show().Contains("CenterMessageText: Shuffle!"));
        // A drag made during the shuffle is not counted: MovesSinceStart stays 0.
        HostFixture.Do("drag-cells 0 0 1 0");
        Assert.Equal(0, GameGrid.Instance.MovesSinceStart);
        double carrots = GameData.Get().Carrots;

        Win(OneDragFromWin());
        RunUntil(() => IsOnTop(ScreenType.Debriefing) && !InputManager.Instance.IsInputBlocked);
        LevelStat stat = GameData.Get().GetLevelStat(0);
        // The one-drag win gives 3 stars, a score of 22 and 1 move.
        Assert.Equal((3, 22, 1), (stat.BestStars, stat.BestScore, stat.BestMoves));
        Assert.Equal(1, GameData.Get().lastUnlockLevelId);
        // currentWinBonusLevel 1 makes level 1 the bonus level, so the win adds exactly one
        // carrot.
        Assert.Equal(carrots + 1, GameData.Get().Carrots);
        Assert.Contains("ScoreLabel: 22", HostFixture.Show());

        HostFixture.Do("click NextButton");
        RunUntil(() => IsOnTop(ScreenType.Briefing));
        int lives = GameData.Get().PlayerLives.LivesCount;
        HostFixture.Do("click PlayButton");
        RunUntil(Running);
        // The next level has id 1, and pressing Play took one life.
        Assert.Equal((1, lives - 1), (GameData.CurrentLevelId, GameData.Get().PlayerLives.LivesCount));
        Assert.Equal(12, GameManager.Instance.MovesLeft);
        Assert.Matches(@"LevelNo: Level 1-2\n[\s\S]*Buttons: LivesButton", HostFixture.Show());
    }

    [Fact]
    public void BackFromTheNextLevelsBriefingGoesToTheMapWithTheOneWin()
    {
        PressPlay();
        Win(OneDragFromWin());
        RunUntil(() => IsOnTop(ScreenType.Debriefing) && !InputManager.Instance.IsInputBlocked);
        double carrots = GameData.Get().Carrots;
        HostFixture.Do("click NextButton");
        RunUntil(() => IsOnTop(ScreenType.Briefing));
        // Escape on the next level's briefing returns to the map without changing the unlocked
        // level or the carrots.
        HostFixture.Do("key Escape");
        RunUntil(() => SceneManager.GetActiveScene().name == "MapScene" && IsOnTop(ScreenType.MainUI));
        Assert.Equal((1, carrots), (GameData.Get().lastUnlockLevelId, GameData.Get().Carrots));
        Assert.Contains("LivesButton", HostFixture.Show());
    }

    [Fact]
    public void BetterWinShowsBestMovesAndRestartOfACompletedLevelAsksFirst()
    {
        // The saved stat for level 0 has 5 moves, so the new 1-move win is better and the
        // debriefing shows bestInfo.
        PressPlay(save: d => d.SetLevelPassedStat(0, 1, 0, 5));
        Win(OneDragFromWin());
        RunUntil(() => IsOnTop(ScreenType.Debriefing) && !InputManager.Instance.IsInputBlocked);
        Assert.True(GameManager.Instance.bestInfo.gameObject.activeSelf);
        Assert.Equal(1, GameData.Get().GetLevelStat(0).BestMoves);

        int lives = GameData.Get().PlayerLives.LivesCount;
        HostFixture.Do("click RestartButton");
        RunUntil(() => IsOnTop(ScreenType.Confirm));
        HostFixture.Do("click ConfirmButton");
        // After the confirm, the level restarts with no moves made and one life spent.
        RunUntil(() => Running() && GameManager.Instance.MovesCount == 0);
        Assert.Equal((0, lives - 1), (GameData.CurrentLevelId, GameData.Get().PlayerLives.LivesCount));
    }

    [Fact]
    public void MovesRunOutToFailPopupAdGivesFiveMovesOnceThenRestartSpendsALife()
    {
        PressPlay();
        OneDragFromWin();
        // Ten drags of the bottom row use up level 1's 10 moves while the top row stays out of
        // place, so the level fails.
        SpendMoves(10);
        RunUntil(() => IsOnTop(ScreenType.Fail));
        Assert.Equal(GameManager.State.FAILED, GameManager.Instance.CurrentState);
        Assert.Contains("FailMessage: Out of moves!", HostFixture.Show());

        // The ad adds 5 moves and resumes the same board.
        HostFixture.Do("click WatchAdButton");
        RunUntil(() => IsOnTop(ScreenType.IngameUI) && Running());
        Assert.Equal(5, GameManager.Instance.MovesLeft);

        SpendMoves(5);
        RunUntil(() => IsOnTop(ScreenType.Fail));
        // On the second fail the ad is no longer offered.
        Assert.DoesNotContain("WatchAdButton", HostFixture.Show());
        int lives = GameData.Get().PlayerLives.LivesCount;
        HostFixture.Do("click RestartButton");
        // The restart begins again at level 1's 10 moves and costs one life.
        RunUntil(() => Running() && GameManager.Instance.MovesLeft == 10);
        Assert.Equal(lives - 1, GameData.Get().PlayerLives.LivesCount);
    }

    [Fact]
    public void PauseContinuesOrBacksOutAndTheBackKeyAsksBeforeLeaving()
    {
        PressPlay();
        RunUntil(Running);
        HostFixture.Do("click PauseButton");
        RunUntil(() => IsOnTop(ScreenType.Pause));
        // Pausing sets the state to PAUSE and stops game time; Continue sets timeScale back to 1.
        Assert.Equal((GameManager.State.PAUSE, 0f), (GameManager.Instance.CurrentState, Time.timeScale));
        HostFixture.Do("click ContinueButton");
        RunUntil(Running);
        Assert.Equal(1f, Time.timeScale);

        // The back key over the pause popup continues too; in game it asks before leaving.
        HostFixture.Do("click PauseButton");
        RunUntil(() => IsOnTop(ScreenType.Pause));
        HostFixture.Do("key Escape");
        RunUntil(() => Running() && IsOnTop(ScreenType.IngameUI));
        // A second Escape, now in game, opens a Confirm rather than leaving; Cancel stays in the
        // level.
        HostFixture.Do("key Escape");
        RunUntil(() => IsOnTop(ScreenType.Confirm));
        HostFixture.Do("click CancelButton");
        RunUntil(() => IsOnTop(ScreenType.IngameUI));

        // Restart of a level never passed asks first, then spends a life.
        int lives = GameData.Get().PlayerLives.LivesCount;
        HostFixture.Do("click PauseButton");
        RunUntil(() => IsOnTop(ScreenType.Pause));
        HostFixture.Do("click RestartButton");
        RunUntil(() => IsOnTop(ScreenType.Confirm));
        HostFixture.Do("click ConfirmButton");
        RunUntil(() => Running() && IsOnTop(ScreenType.IngameUI));
        Assert.Equal(lives - 1, GameData.Get().PlayerLives.LivesCount);

        // Quit to the map with its confirm.
        HostFixture.Do("click PauseButton");
        RunUntil(() => IsOnTop(ScreenType.Pause));
        HostFixture.Do("click MainMenuButton");
        RunUntil(() => IsOnTop(ScreenType.Confirm));
        HostFixture.Do("click ConfirmButton");
        RunUntil(() => SceneManager.GetActiveScene().name == "MapScene" && IsOnTop(ScreenType.MainUI));
    }

    [Fact]
    public void TutorialLevelIsPlayedFirstAndItsWinFinishesTheTutorial()
    {
        PressPlay(tutorialPassed: false);
        RunUntil(Running);
        Assert.True(GameData.Get().isTutorialStarted);
        // The tutorial level shows no moves counter.
        Assert.DoesNotContain("Moves:", HostFixture.Show());

        // The pause popup offers no restart during the tutorial.
        HostFixture.Do("click PauseButton");
        RunUntil(() => IsOnTop(ScreenType.Pause));
        Assert.DoesNotContain("RestartButton", HostFixture.Show());
        HostFixture.Do("click ContinueButton");

        // Log captures the output of the winning drag, which must include the analytics event.
        Assert.Contains("FB event: Tutorial was finished", Log(() => Win(OneDragFromWin())));
        RunUntil(() => IsOnTop(ScreenType.BonusCarrot));
        // The steps end exactly as Finished then BonusCarrot, in that order.
        Assert.Equal(new[] { TutorialStep.Finished, TutorialStep.BonusCarrot }, GameData.Get().tutorialSteps);
        Assert.True(GameData.Get().IsTutorialPassed);
    }
}
