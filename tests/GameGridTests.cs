// The board's move rules through the host's InGame scene (GameManager + GameGrid) that the play
// job rests on.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static HostFixture;

public class GameGridTests
{
    /// <summary>Level 1 (3x3 plus sign) from the map, run until the shuffled board takes drags.</summary>
    private static GameGrid StartLevel1()
    {
        HostFixture.BootToMap();
        HostFixture.Do("click Level1");
        RunUntil(() => UIViewManager.Instance.TopScreen.Type == ScreenType.Briefing && !UIViewManager.Instance.IsBusy);
        HostFixture.Do("click PlayButton");
        RunUntil(() => SceneManager.GetActiveScene().name == "InGame" && GameManager.Instance != null
            && GameManager.Instance.CurrentState == GameManager.State.RUNNING && !GameGrid.Instance.isInMove() && !GameGrid.Instance.DisabledControl);
        return GameGrid.Instance;
    }

    private static int Target(GameGrid g, int x, int row)
    {
        return g.CurrentMap.getMapData(x, g.Height - 1 - row);
    }

    private static int[] Row(GameGrid g, int row)
    {
        return Enumerable.Range(0, g.Width).Select(x => g.GetTilesId(x, row)).ToArray();
    }

    /// <summary>The solved picture with the top row turned one cell right: [. . 0] on top.</summary>
    private static GameGrid StartOneDragFromWin()
    {
        var g = StartLevel1();
        Arrange(g, (x, row) => Target(g, row == 2 ? (x + 2) % 3 : x, row));
        Assert.Equal(new[] { -1, -1, 0 }, Row(g, 2));
        return g;
    }

    [Fact]
    public void BlockedRowRefusesAndADraggedRowWraps()
    {
        var g = StartOneDragFromWin();
        int movesLeft = GameManager.Instance.MovesLeft;

        // A blocked row refuses the drag.
        g.blockLst.SetRowBlockedStatus(2, true);
        HostFixture.Do("drag-cells 0 2 1 2");
        Assert.Equal(new[] { -1, -1, 0 }, Row(g, 2));
        Assert.Equal(0, g.MovesSinceStart);
        g.blockLst.SetRowBlockedStatus(2, false);

        // Dragged right, the last tile wraps round to the first cell: one move.
        HostFixture.Do("drag-cells 0 2 1 2");
        RunUntil(() => !g.isInMove());
        Assert.Equal(new[] { 0, -1, -1 }, Row(g, 2));
        var wrapped = UnityEngine.Object.FindObjectsOfType<TileView>().Single(t => t.CurrentX == 0 && t.CurrentY == 2);
        Assert.Equal((Vector2)g.GetTilesPosition(0, 2), (Vector2)wrapped.transform.localPosition);
        Assert.Equal(1, g.MovesSinceStart);
        Assert.Equal(movesLeft - 1, GameManager.Instance.MovesLeft);
    }

    [Fact]
    public void ShuffleNeverEndsSolved()
    {
        var g = StartLevel1();
        g.init(g.CurrentMap);
        Assert.True(g.IsCompleted());
        g.startShuffle();
        RunUntil(() => !g.isInMove());
        Assert.False(g.IsCompleted());
        Assert.Equal(0, g.MovesSinceStart);
    }
}
