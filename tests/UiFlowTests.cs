// The popup stack and the map's start, played through the host's map scene.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static HostFixture;

/// <summary>
/// Both tests boot the host to the map and step it with RunUntil: one opens and closes a confirm
/// popup, the other saves progress, reboots and checks the colour the map start sets.
/// </summary>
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
        // Waits until the transition has begun, so the next request arrives while it is still
        // running.
        RunUntil(() => manager.IsBusy);
        // A screen asked for during a transition is ignored.
        manager.ShowScreen(ScreenType.Settings);
        RunUntil(() => IsOnTop(ScreenType.Confirm));

        // The map screen stays in the stack under the popup and is only deactivated.
        Assert.Equal(2, manager.Count);
        Assert.False(mapUi.gameObject.activeSelf);

        HostFixture.Do("click ConfirmButton");
        Assert.True(confirmed);
        // The click starts the closing transition at once.
        Assert.True(manager.IsBusy);
        RunUntil(() => IsOnTop(ScreenType.MainUI));

        Assert.Equal(1, manager.Count);
        Assert.True(mapUi.gameObject.activeSelf);
    }

    [Fact]
    public void MapStartSetsTheColoursOfTheLastUnlockedLevelsBlock()
    {
        string path = HostFixture.BootToMap();
        GameData.Get().lastUnlockLevelId = GameData.Get().lastOpenedLevelId = 11;
        GameData.Get().Save();
        // White serves as a marker, so the assertion passes only if the map start overwrites it.
        UIColorizer.IngameBeginColor = Color.white;
        // Rebooting from the same path loads the saved level ids.
        HostFixture.BootToMap(path);
        MapBlock block = MapManager.Instance.blocksOnMap.Last();
        Assert.Equal(10, block.levelIdOffet);
        Assert.Equal(block.bgInGameBeginColor, UIColorizer.IngameBeginColor);
    }
}
