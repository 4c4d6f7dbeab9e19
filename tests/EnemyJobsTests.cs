// Issue 8 jobs 7 and 8 through the host's InGame scene: enemies and line effectors acting on each
// move (levels 4-13), and the carrot boosters.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static HostFixture;

public class EnemyJobsTests
{
    /// <summary>Random stand-in for an enemy: fish-like moves go Right, the fountain always starts and shifts left.</summary>
    private class RightAlways : System.Random
    {
        public override int Next(int min, int max) { return max == 4 ? (int)MoveEnum.Right : min; }
        public override int Next(int max) { return 0; }
    }

    private static bool Idle(GameGrid g)
    {
        return !g.isInMove() && !g.DisabledControl && !InputManager.Instance.IsInputBlocked;
    }

    /// <summary>Saves a game with the levels up to this one open, the tutorial passed, 10 carrots and the boosters unlocked, boots on it and starts the one-based level (json: a downloaded file of it).</summary>
    private static GameGrid StartLevel(int level, string json = null)
    {
        string path = HostFixture.BootToMap();
        if (json != null)
        {
            File.WriteAllText(Path.Combine(path, $"level_{level:000}.json"), json);
        }
        GameData d = GameData.Get();
        d.lastUnlockLevelId = level - 1;
        d.tutorialSteps.Add(TutorialStep.Finished);
        foreach (EBoosterType t in new[] { EBoosterType.FrostX1, EBoosterType.Chameleon, EBoosterType.Demolisher, EBoosterType.Undo })
        {
            d.UnlockedBoosters[t] = true;
        }
        d.SpendCarrots(d.Carrots);
        d.ReceiveCarrots(10);
        d.Save();
        HostFixture.BootToMap(path);
        HostFixture.Do("click Level" + level);
        RunUntil(() => UIViewManager.Instance.TopScreen.Type == ScreenType.Briefing && !UIViewManager.Instance.IsBusy);
        HostFixture.Do("click PlayButton");
        RunUntil(() => SceneManager.GetActiveScene().name == "InGame" && GameManager.Instance != null
            && GameManager.Instance.CurrentState == GameManager.State.RUNNING && Idle(GameGrid.Instance));
        EngineHost.RunSeconds(1.2f);
        return GameGrid.Instance;
    }

    private static string Shipped(int level)
    {
        return File.ReadAllText(Path.Combine(EngineHost.ResourcesPath, "levels", $"level_{level:000}.json"));
    }

    private static List<GridEvent> Events()
    {
        return (List<GridEvent>)typeof(GameGridTimer).GetField("eventsList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameManager.Instance.gTimer);
    }

    /// <summary>Drags a free row one cell right (tile row; -1 = the first free one) and waits until the board and the enemies are idle.</summary>
    private static void DragRow(GameGrid g, int row = -1)
    {
        row = row >= 0 ? row : Enumerable.Range(0, g.Height).First(r => !g.blockLst.IsRowBlocked(r));
        HostFixture.Do($"drag-cells 0 {row} 1 {row}");
        EngineHost.RunFrames(3);
        RunUntil(() => Idle(g));
    }

    /// <summary>Taps the cell (a press and release without travel).</summary>
    private static void Tap(GameGrid g, int x, int row)
    {
        HostFixture.Do($"drag-cells {x} {row} {x} {row}");
        RunUntil(() => Idle(g));
    }

    /// <summary>Arranges the board (HostFixture.Arrange) and waits until it takes drags again.</summary>
    private static void ArrangeIdle(GameGrid g, Func<int, int, int> idAt)
    {
        Arrange(g, idAt);
        RunUntil(() => Idle(g));
    }

    private static void AssertBlocksFollow(GameGrid g, Enemy e)
    {
        Assert.True(g.blockLst.IsRowBlocked(e.ReverseY) && g.blockLst.IsColBlocked(e.X));
        Assert.True(g.AreCurrentAndInitialTilesEmpty(e.X, e.ReverseY));
    }

    [Fact]
    public void FishLikeEnemiesStepEachMoveAndBlockTheirLines()
    {
        // The tiles on the picture's 2x2, columns swapped: every other cell is empty now and in the target.
        var g = StartLevel(8);
        ArrangeIdle(g, (x, row) => g.CurrentMap.getMapData(x < 2 ? 1 - x : x, 3 - row));
        var enemies = g.CurrentMap.enemies;
        var before = enemies.Select(e => (e.X, e.Y)).ToArray();
        Assert.All(enemies, e => AssertBlocksFollow(g, e));

        int blocked = enemies[0].ReverseY;
        HostFixture.Do($"drag-cells 0 {blocked} 1 {blocked}");
        RunUntil(() => Idle(g));
        Assert.Equal(0, g.MovesSinceStart);

        DragRow(g);
        Assert.Equal(1, g.MovesSinceStart);
        for (int i = 0; i < enemies.Length; i++)
        {
            Assert.True(enemies[i].IsAlive);
            int dx = Math.Abs(enemies[i].X - before[i].X), dy = Math.Abs(enemies[i].Y - before[i].Y);
            Assert.True((dx == 1 || dx == 3) && dy == 0 || (dy == 1 || dy == 3) && dx == 0);
            AssertBlocksFollow(g, enemies[i]);
        }
    }

    [Fact]
    public void LineEffectorsMeltAndSweep()
    {
        // FrozenRoad on column 1: three hits per piece, one piece per row; a row drag hits its piece.
        // The picture upside down, so no row drag can solve it.
        var g = StartLevel(4);
        ArrangeIdle(g, (x, row) => g.CurrentMap.getMapData(x, row));
        Assert.True(g.blockLst.IsColBlocked(1));
        HostFixture.Do("drag-cells 1 0 1 1");
        RunUntil(() => Idle(g));
        Assert.Equal(0, g.MovesSinceStart);
        for (int i = 0; i < 12; i++)
        {
            Assert.True(g.blockLst.IsColBlocked(1));
            DragRow(g, i % 4);
        }
        Assert.False(g.blockLst.IsColBlocked(1));

        // Volcano on column 2: a column drag refunds its growth; the third row drag sweeps and shifts each row by one.
        g = StartLevel(5);
        ArrangeIdle(g, (x, row) => g.CurrentMap.getMapData(x, row));
        HostFixture.Do("drag-cells 0 0 0 1");
        EngineHost.RunFrames(3);
        RunUntil(() => Idle(g));
        DragRow(g, 0);
        DragRow(g, 1);
        Assert.False(Events()[0].Destroyed);
        int[][] rows = Enumerable.Range(0, 4).Select(r => Enumerable.Range(0, 4).Select(x => g.GetTilesId(x, r)).ToArray()).ToArray();
        DragRow(g, 2);
        RunUntil(() => Events()[0].Destroyed && Idle(g));
        Assert.Equal(4, g.MovesSinceStart);
        foreach (int r in new[] { 0, 1, 3 })
        {
            int[] now = Enumerable.Range(0, 4).Select(x => g.GetTilesId(x, r)).ToArray();
            Assert.True(Enumerable.Range(0, 4).All(x => now[x] == rows[r][(x + 1) % 4]) || Enumerable.Range(0, 4).All(x => now[x] == rows[r][(x + 3) % 4]));
        }

        // Two volcanoes sweep together, shifting each row twice the same way: the board takes drags again.
        g = StartLevel(5, Shipped(5).Replace("[0, 0, 3", "[3, 0, 3"));
        Events().ForEach(e => typeof(VolcanoEvent).GetField("generator", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(e, new RightAlways()));
        Enumerable.Range(0, 3).ToList().ForEach(r => DragRow(g, r));
        RunUntil(() => Events().All(e => e.Destroyed) && Idle(g));

        // A volcano past the last column goes at once, so undoing a move leaves it gone.
        g = StartLevel(5, Shipped(5).Replace("[0, 0, 3, 0, 0", "[0, 0, 0, 0, 3"));
        DragRow(g);
        HostFixture.Do("click BoosterUndo");
        RunUntil(() => Idle(g) && GameManager.Instance.ActiveBooster == null && g.MovesSinceStart == 0);

        // A board wider than tall with an ice row (the first row effector): the row is blocked.
        g = StartLevel(4, "{'width':5,'height':4,'mapArray':[0,0,0,0,0,0,-1,-1,-1,0,0,-1,-1,-1,0,0,0,0,0,0],'Effectors':[0,0,0,0,2,0,0,0,0]}");
        Assert.True(g.blockLst.IsRowBlocked(3));
    }

    [Fact]
    public void WolvesMushroomAndWhaleActAsTheirCodeSays()
    {
        // Wolf and Fox: shown on an empty cell after one move (row and column blocked), hidden after the next.
        var g = StartLevel(10);
        float start = Time.time;
        DragRow(g);
        Assert.All(Events(), e => Assert.False(e.IsHidden()));
        Assert.All(g.CurrentMap.enemies, e => AssertBlocksFollow(g, e));
        DragRow(g);
        Assert.All(Events(), e => Assert.True(e.IsHidden()));
        Assert.True(Time.time - start < 5f, "the show and hide tweens, not the 5 s watchdog, ended both sequences");
        Assert.All(Enumerable.Range(0, 4), i => Assert.False(g.blockLst.IsRowBlocked(i) || g.blockLst.IsColBlocked(i)));

        // Mushroom at (1, row 2) on a solved board: a move repaints its tile and hides it.
        g = StartLevel(11);
        ArrangeIdle(g, (x, row) => g.CurrentMap.getMapData(x, 3 - row));
        DragRow(g, 0);
        Assert.NotEqual(0, g.GetTilesId(1, 2));
        Assert.True(Events()[0].IsHidden());

        // With a one-colour palette it has nothing to repaint with and stays; demolished, it frees its cell.
        g = StartLevel(11, "{'width':4,'height':4,'mapArray':[0,0,-1,-1,0,0,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1],'isColored':true,'palette':[{'r':230,'a':255}],'enemies':[{'type':6,'CellIndex':5}]}");
        ArrangeIdle(g, (x, row) => x < 2 && (row == 2 || row == 1) ? 0 : -1);
        DragRow(g, 1);
        Assert.False(Events()[0].IsHidden());
        HostFixture.Do("click BoosterDemolisher");
        Tap(g, 1, 2);
        Assert.False(g.IsTileHasEnemy(1, 1));

        // Whale on the bottom row moving right: its fountain shifts every other row whose cell in its column holds a tile.
        g = StartLevel(9);
        ArrangeIdle(g, (x, row) => x == 1 && row > 0 ? row - 1 : x == 3 && row == 3 ? 3 : -1);
        var whale = Events().OfType<WhaleEvent>().Single();
        typeof(FishEvent).GetField("generator", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(whale, new RightAlways());
        whale.MoveEvent(0, 3);
        RunUntil(() => Idle(g));
        HostFixture.Do("drag-cells 3 0 3 1");
        EngineHost.RunFrames(3);
        RunUntil(() => Idle(g) && !(bool)typeof(WhaleEvent).GetField("isFountainShouldBegin", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(whale));
        Assert.Equal((1, 3), (g.CurrentMap.enemies[0].X, g.CurrentMap.enemies[0].Y));
        Assert.All(new[] { 1, 2, 3 }, row => Assert.Equal(-1, g.GetTilesId(1, row)));
        Assert.All(new[] { 0, 1, 2 }, id => Assert.Contains(id, Enumerable.Range(1, 3).Select(row => g.GetTilesId(0, row))));
    }

    [Fact]
    public void UndoBoosterRestoresTheLastMoveForACarrot()
    {
        var g = StartLevel(8);
        var board = Enumerable.Range(0, 16).Select(i => g.GetTilesId(i % 4, i / 4)).ToArray();
        var enemies = g.CurrentMap.enemies.Select(e => (e.X, e.Y)).ToArray();
        DragRow(g);
        Assert.Equal(19, GameManager.Instance.MovesLeft);
        HostFixture.Do("click BoosterUndo");
        RunUntil(() => Idle(g) && !GameManager.Instance.IsCloudsShown && GameManager.Instance.ActiveBooster == null);
        Assert.Equal(board, Enumerable.Range(0, 16).Select(i => g.GetTilesId(i % 4, i / 4)).ToArray());
        Assert.Equal(enemies, g.CurrentMap.enemies.Select(e => (e.X, e.Y)).ToArray());
        Assert.Equal(20, GameManager.Instance.MovesLeft);
        Assert.Equal(0, g.MovesSinceStart);
        Assert.Equal(9, GameData.Get().Carrots);
    }

    [Fact]
    public void TargetBoostersActOnTheTappedObjectAndCostCarrots()
    {
        var g = StartLevel(8);
        Enemy fish = g.CurrentMap.enemies[0], jelly = g.CurrentMap.enemies[1];

        // Demolisher: a second click takes it back (refund); then a tap on the jellyfish kills it and frees its lines.
        HostFixture.Do("click BoosterDemolisher");
        Assert.Equal(9, GameData.Get().Carrots);
        HostFixture.Do("click BoosterDemolisher");
        Assert.Null(GameManager.Instance.ActiveBooster);
        Assert.Equal(10, GameData.Get().Carrots);
        HostFixture.Do("click BoosterDemolisher");
        Tap(g, jelly.X, jelly.ReverseY);
        Assert.False(jelly.IsAlive);
        Assert.False(g.blockLst.IsColBlocked(jelly.X) && jelly.X != fish.X);

        // FrostX1 on the fish: it skips the next move.
        HostFixture.Do("click BoosterFrostX1");
        Tap(g, fish.X, fish.ReverseY);
        var at = (fish.X, fish.Y);
        DragRow(g);
        Assert.Equal(at, (fish.X, fish.Y));

        // Chameleon on a tile: it counts as right anywhere.
        int x = 0, row = 0;
        for (int i = 0; i < 16; i++)
        {
            if (g.GetTilesId(i % 4, i / 4) != -1) { x = i % 4; row = i / 4; }
        }
        HostFixture.Do("click BoosterChameleon");
        Tap(g, x, row);
        Assert.True(g.IsTileChameleon(x, row));
        Assert.Equal(7, GameData.Get().Carrots);

        // Without carrots a booster is refused.
        GameData.Get().SpendCarrots(7);
        HostFixture.Do("click BoosterChameleon");
        Assert.Null(GameManager.Instance.ActiveBooster);
        Assert.Equal(0, GameData.Get().Carrots);

        // Demolisher on an ice piece of level 4's FrozenRoad: the ice goes and its column is free.
        g = StartLevel(4);
        HostFixture.Do("click BoosterDemolisher");
        Tap(g, 1, 0);
        Assert.False(g.blockLst.IsColBlocked(1));
    }
}
