// The popup stack and the start-a-level job, played through the host's map scene.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static HostFixture;

public class UiFlowTests
{
    [Fact]
    public void PopupShowsOverTheMapAndClosesBackToIt()
    {
        HostFixture.BootToMap();
        var manager = UIViewManager.Instance;
        var mapUi = manager.TopScreen;
        bool confirmed = false;

        manager.PrepareConfirmView(true, "Sure?", () => confirmed = true);
        manager.ShowScreen(ScreenType.Confirm);
        RunUntil(() => manager.IsBusy);
        // A screen asked for during a transition is ignored.
        manager.ShowScreen(ScreenType.Settings);
        RunUntil(() => IsOnTop(ScreenType.Confirm));

        Assert.Equal(2, manager.Count);
        Assert.False(mapUi.gameObject.activeSelf);

        HostFixture.Do("click ConfirmButton");
        Assert.True(confirmed);
        Assert.True(manager.IsBusy);
        RunUntil(() => IsOnTop(ScreenType.MainUI));

        Assert.Equal(1, manager.Count);
        Assert.True(mapUi.gameObject.activeSelf);
    }

    [Fact]
    public void LevelButtonStartsTheLevelWithALifeOrOpensNoLives()
    {
        HostFixture.BootToMap();
        var lives = GameData.Get().PlayerLives;
        int count = lives.LivesCount;

        HostFixture.Do("click Level1");
        RunUntil(() => IsOnTop(ScreenType.Briefing));
        HostFixture.Do("click PlayButton");
        RunUntil(() => SceneManager.GetActiveScene().name == "InGame");

        Assert.Equal(0, GameData.CurrentLevelId);
        Assert.Equal(count - 1, lives.LivesCount);

        HostFixture.BootToMap();
        lives = GameData.Get().PlayerLives;
        lives.SpendLife(lives.LivesCount);

        HostFixture.Do("click Level1");
        RunUntil(() => IsOnTop(ScreenType.NoLives));
        Assert.Equal("MapScene", SceneManager.GetActiveScene().name);
    }
}
