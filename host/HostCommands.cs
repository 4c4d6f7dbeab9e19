// The player's typed commands: time, touches, keys, app pause/quit, and `show`, which prints the
// screen as text. Program reads them from standard input; tests may call Run directly.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Runs one host command line (see DESIGN.md, "The host").
/// </summary>
public static class HostCommands
{
    /// <summary>
    /// Number of in-between mouse positions a drag passes through, one frame each; with 8, a drag
    /// from x 0 to x 80 moves the pointer 10 pixels per frame.
    /// </summary>
    private const int DragSteps = 8;
    /// <summary>
    /// Frames run after a drag's release before the command returns, so whatever the release starts
    /// gets that many updates before the next command.
    /// </summary>
    private const int SettleFrames = 5;

    /// <summary>Runs one command; unknown ones are reported, not thrown.</summary>
    public static void Run(string line)
    {
        // A null separator array splits on any whitespace, and RemoveEmptyEntries drops the gaps,
        // so "tap  10   20" gives the three parts "tap", "10" and "20".
        string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        switch (a[0])
        {
            case "wait": EngineHost.RunSeconds(F(a[1])); break;
            case "frames": EngineHost.RunFrames(int.Parse(a[1])); break;
            // The remaining words are joined again with single spaces, so a GameObject name that
            // contains spaces can be typed after "click".
            case "click": Click(string.Join(" ", a.Skip(1))); break;
            case "tap": Tap(new Vector3(F(a[1]), F(a[2]))); break;
            case "drag": Drag(new Vector3(F(a[1]), F(a[2])), new Vector3(F(a[3]), F(a[4]))); break;
            // This guarded label is tested before the plain "drag-cells" below, so with no
            // GameGrid singleton the command only prints a message and never reaches CellToScreen.
            case "drag-cells" when GameGrid.Instance == null: Console.WriteLine("No board on screen."); break;
            // Arguments are the start cell's column and row, then the end cell's column and row.
            case "drag-cells": Drag(CellToScreen(int.Parse(a[1]), int.Parse(a[2])), CellToScreen(int.Parse(a[3]), int.Parse(a[4]))); break;
            case "key":
                // Key names are parsed ignoring case, so "escape" and "Escape" give the same
                // KeyCode; two frames then run so the game's updates see the press.
                EngineHost.PressKey(Enum.Parse<KeyCode>(a[1], true));
                EngineHost.RunFrames(2);
                break;
            case "pause": EngineHost.SetPaused(true); break;
            case "resume":
                EngineHost.SetPaused(false);
                // One frame runs after unpausing so the game's next update happens before the next
                // command is read.
                EngineHost.RunFrames(1);
                break;
            case "quit": Application.Quit(); break;
            // Console.Write, not WriteLine, because every line Show builds already ends with a
            // newline.
            case "show": Console.Write(Show()); break;
            default: Console.WriteLine("Unknown command: " + a[0] + " (wait, frames, click, tap, drag, drag-cells, key, pause, resume, quit, show)"); break;
        }
    }

    private static float F(string s)
    {
        // Invariant culture keeps the decimal point a dot whatever the machine's locale is.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>Presses the active, interactable Button or Toggle whose GameObject is named name.</summary>
    private static void Click(string name)
    {
        // ToList takes a snapshot first, so a click handler that adds or removes objects does not
        // change the sequence being walked; the first matching object wins, and its Button is
        // tried before its Toggle.
        foreach (var go in EngineHost.AllObjects.Where(g => g != null && g.name == name && g.activeInHierarchy).ToList())
        {
            var button = go.GetComponent<Button>();
            if (button != null && button.IsActive() && button.IsInteractable())
            {
                Console.WriteLine("Click: " + name);
                button.onClick.Invoke();
                EngineHost.RunFrames(1);
                return;
            }
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null && toggle.IsActive() && toggle.IsInteractable())
            {
                // Setting isOn flips the toggle as a user click would, firing its value-changed
                // listeners.
                toggle.isOn = !toggle.isOn;
                Console.WriteLine("Click: " + name + " (toggle " + (toggle.isOn ? "on" : "off") + ")");
                EngineHost.RunFrames(1);
                return;
            }
        }
        // Reached when no object of that name carries an active, interactable Button or Toggle.
        Console.WriteLine("Click: no active, interactable Button or Toggle named \"" + name + "\"");
    }

    /// <summary>Mouse down and up at a screen point, one frame each.</summary>
    private static void Tap(Vector3 pos)
    {
        // Press and release fall on separate frames, so input code sees the button down on one
        // frame and up on the next.
        EngineHost.MousePosition = pos;
        EngineHost.MouseButton = true;
        EngineHost.RunFrames(1);
        EngineHost.MouseButton = false;
        EngineHost.RunFrames(1);
    }

    /// <summary>Mouse down at from, moved to to over several frames, released there, then a few frames.</summary>
    private static void Drag(Vector3 from, Vector3 to)
    {
        EngineHost.MousePosition = from;
        EngineHost.MouseButton = true;
        EngineHost.RunFrames(1);
        // Starting at 1 makes the first move leave from, and ending at DragSteps puts the last
        // position exactly on to; from x 0 to x 80 gives 10, 20, …, 80.
        for (int i = 1; i <= DragSteps; i++)
        {
            EngineHost.MousePosition = Vector3.Lerp(from, to, (float)i / DragSteps);
            EngineHost.RunFrames(1);
        }
        EngineHost.MouseButton = false;
        EngineHost.RunFrames(SettleFrames);
    }

    /// <summary>The screen point of the board cell (column, tile row): its tile's place under "PlayRoot" through Camera.main.</summary>
    private static Vector3 CellToScreen(int col, int row)
    {
        // GetTilesPosition gives the cell's local place under the tiles parent; TransformPoint
        // turns it into a world point, which the main camera projects to screen pixels.
        var world = GameGrid.Instance.GetTilesParent().TransformPoint(GameGrid.Instance.GetTilesPosition(col, row));
        var screen = Camera.main.WorldToScreenPoint(world);
        // Depth is dropped because the mouse position is a flat screen point.
        return new Vector3(screen.x, screen.y, 0f);
    }

    /// <summary>The screen as text: scene, popup stack, visible texts, HUD values and the board.</summary>
    public static string Show()
    {
        var sb = new StringBuilder();
        sb.AppendLine("Scene: " + SceneManager.GetActiveScene().name);
        var manager = UIViewManager.Instance;
        if (manager != null)
        {
            // The popup stack is a private field read by reflection; it prints bottom to top
            // joined by " > ", each entry as Type(name).
            var stack = (List<BasePopupView>)Build.Get(manager, "m_UIScreenStack");
            sb.AppendLine("Popups: " + (stack.Count == 0 ? "(none)" : string.Join(" > ", stack.Select(v => v.Type + "(" + v.name + ")"))) + (manager.IsBusy ? " [busy]" : ""));
        }
        if (LoadingBarViewPopups.InstancePopup != null && LoadingBarViewPopups.InstancePopup.IsShown)
        {
            sb.AppendLine("Loading bar: shown");
        }
        // The view counts as shown only while its private panel object is active in the hierarchy.
        if (NoInternetConnectionView.Instance != null && ((GameObject)Build.Get(NoInternetConnectionView.Instance, "m_Panel")).activeInHierarchy)
        {
            sb.AppendLine("No-internet view: shown");
        }
        sb.AppendLine("Texts:");
        foreach (var text in Visible<Text>())
        {
            // Level button numbers are listed under "Level buttons".
            if (!string.IsNullOrEmpty(text.text) && text.GetComponentInParent<LevelButtonUI>() == null)
            {
                // Newlines become " / " so each text stays on one output line.
                sb.AppendLine("  " + text.name + ": " + text.text.Replace("\n", " / "));
            }
        }
        // Distinct lists a name once even when several interactable buttons share it.
        var buttons = Visible<Button>().Where(b => b.IsInteractable()).Select(b => b.name).Distinct();
        sb.AppendLine("Buttons: " + string.Join(", ", buttons));
        var levels = Visible<LevelButtonUI>().Select(LevelButtonState).ToList();
        if (levels.Count > 0)
        {
            sb.AppendLine("Level buttons: " + string.Join(", ", levels));
        }
        ShowHud(sb);
        if (GameGrid.Instance != null)
        {
            ShowBoard(sb);
        }
        return sb.ToString();
    }

    private static IEnumerable<T> Visible<T>() where T : Behaviour
    {
        // Both the object's active-in-hierarchy state and the component's own enabled flag must
        // hold; every component of type T on such an object is returned.
        return EngineHost.AllObjects.Where(g => g != null && g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).Where(c => c.enabled);
    }

    /// <summary>"12 open 2*" / "13 locked": the number, the lock, the lit stars; "(disabled)" when an open level's button takes no click.</summary>
    private static string LevelButtonState(LevelButtonUI ui)
    {
        var number = (Text)Build.Get(ui, "m_NumberText");
        var button = (Button)Build.Get(ui, "m_Button");
        var stars = (BaseImageDisplayerElement[])Build.Get(Build.Get(ui, "m_Stars"), "elems");
        // A star counts as lit when its activeImg Image is enabled.
        int lit = stars.Count(s => ((Image)Build.Get(s, "activeImg")).enabled);
        // IsUnlocked is a non-public property, so it is read by reflection.
        bool unlocked = (bool)typeof(LevelButtonUI).GetProperty("IsUnlocked", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ui);
        // For example, number 12, unlocked, two lit stars and an interactable button give "12 open
        // 2*".
        return number.text + (unlocked ? " open" : " locked") + (lit > 0 ? " " + lit + "*" : "") + (unlocked && !button.IsInteractable() ? " (disabled)" : "");
    }

    private static void ShowHud(StringBuilder sb)
    {
        var data = GameData.Get();
        var lives = data.PlayerLives;
        sb.Append("HUD: lives " + lives.LivesCount + "/" + lives.MaxLivesCount + (lives.IsUserHasUnlimitedLives ? " (unlimited)" : ""));
        if (StatsPanelView.Instance != null)
        {
            var filler = (Image)Build.Get(Build.Get(StatsPanelView.Instance, "m_LifeView"), "m_LifeFiller");
            sb.Append(", life icon fill " + filler.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
        }
        // The last unlocked id is printed plus one, so an id of 0 shows as level 1.
        sb.Append(", carrots " + data.Carrots + ", last unlocked level " + (data.lastUnlockLevelId + 1));
        if (GameManager.Instance != null)
        {
            sb.Append(", moves " + GameManager.Instance.MovesCount);
        }
        sb.AppendLine();
    }

    private static void ShowBoard(StringBuilder sb)
    {
        var grid = GameGrid.Instance;
        sb.AppendLine("Board " + grid.Width + "x" + grid.Height + ", moves made " + grid.MovesSinceStart + (grid.IsCompleted() ? ", completed" : "")
            + " (tile ids by row, top first; * = wrong place, E = enemy, # = blocked row/column, . = empty):");
        var cols = new StringBuilder("     ");
        for (int x = 0; x < grid.Width; x++)
        {
            // Each column header is the number padded to 4 plus "#" or a space, 5 characters in
            // all, matching each cell's PadLeft(5) below.
            cols.Append(x.ToString().PadLeft(4) + (grid.blockLst.IsColBlocked(x) ? "#" : " "));
        }
        sb.AppendLine(cols.ToString());
        // Rows run from Height - 1 down to 0 so the top row prints first.
        for (int row = grid.Height - 1; row >= 0; row--)
        {
            // Block mark, row number padded to 3 and a colon make 5 characters, lining up with the
            // header's five leading spaces.
            var line = new StringBuilder((grid.blockLst.IsRowBlocked(row) ? "#" : " ") + row.ToString().PadLeft(3) + ":");
            for (int x = 0; x < grid.Width; x++)
            {
                int id = grid.GetTilesId(x, row);
                // A negative tile id marks an empty cell.
                string cell = id < 0 ? "." : id.ToString();
                if (id >= 0 && grid.isWrongPlace(new Vector2(x, row), 0))
                {
                    cell += "*";
                }
                // The enemy lookup takes the mirrored row: on a board of height 8, printed row 7
                // is checked as row 0.
                if (grid.IsTileHasEnemy(x, grid.Height - 1 - row))
                {
                    cell += "E";
                }
                line.Append(cell.PadLeft(5));
            }
            sb.AppendLine(line.ToString());
        }
        var enemies = grid.CurrentMap.enemies;
        if (enemies != null && enemies.Length > 0)
        {
            // Enemy Y is mirrored the same way, so the printed coordinates match the row numbers
            // in the grid above.
            sb.AppendLine("Enemies: " + string.Join(", ", enemies.Select(e => e.type + " at (" + e.X + "," + (grid.Height - 1 - e.Y) + ")" + (e.IsAlive ? "" : " dead"))));
        }
    }
}
