/*
 * Adds a whale fountain to the fish event. After the event fires, a completed move that leaves the
 * whale on the map's last row while the game is running may start the fountain. Starting it
 * disables input and shows a line effect at the whale. A dummy then steps through every row of the
 * whale's column, and each later step may shift that row left or right by one. Once the chain
 * finishes, the effect returns and hides, the mask turns off, input comes back and the flag
 * clears.
 */
using System.Collections.Generic;
using UnityEngine;


public class WhaleEvent : FishEvent
{
    #region Constants

    private const int INITIAL_COUNTDOWN = 1;
    private const int FOUNTAIN_DEPTH = 20;

    private const int FOUNTAIN_CHANCE_MAX = 100;

    #endregion

    protected bool isFountainShouldBegin;
    protected GameObject effect;
    protected Vector3 effectStartPos = Vector3.zero;
    public WhaleEvent(GameObject prefab, 
        GameObject effectPrefab, 
        List<ActionWithGridEvent> actions, 
        GameGrid grid, 
        GameMap map, 
        int enemyIndex)
            : base (prefab, actions, grid, map, enemyIndex)
    {
        effectStartPos.y = -1.5f;
        
        effect = MonoBehaviour.Instantiate (effectPrefab, Grid.GetTilesParent());
        effect.GetComponent<LineAnimationController>().OverrideDepth(FOUNTAIN_DEPTH);
        // The effect is created once per event and stays hidden until a fountain plays.
        effect.SetActive(false);

        isFountainShouldBegin = false;
    }

    protected override void DoEventImpl()
    {
        base.DoEventImpl();
        isFountainShouldBegin = true;
    }

    protected override void OnMoveCompletedCallback()
    {
        base.OnMoveCompletedCallback();

        // DoEventImpl sets this flag and only the end of a fountain clears it, so each firing
        // allows at most one fountain.
        if (!isFountainShouldBegin) { return; }
        if (GameManager.Instance.CurrentState != GameManager.State.RUNNING) { return; }

        if (Map.enemies [enemyIndex].Y == Map.height - 1) 
        {
            // Next(100) yields 0 to 99, so chance <= 30 covers 31 values, a 31 percent chance.
            int chance = generator.Next(FOUNTAIN_CHANCE_MAX);
            if (chance <= 30) 
            {
                GO.GetComponent<WhaleMaskController>().IsMaskActive = true;
                DoFountain();
            }
        }
    }

    private void DoFountain()
    {
        InputManager.Instance.DisableInput();

        SFX.WhaleFountain();

        var lac = effect.GetComponent<LineAnimationController>();
        lac.ReturnEffect (effectStartPos, false);
        var startPosition = Grid.GetTilesPosition (Map.enemies[enemyIndex].X, Map.enemies[enemyIndex].Y);
        lac.SetLineEffectStartPos (startPosition);

        effect.SetActive(true);

        // x is zeroed so only the vertical offset is used. y is made relative to the effect's
        // position and then lowered by one cell.
        var whaleMovement = Grid.GetTilesPosition (Map.enemies [enemyIndex].X, Map.enemies [enemyIndex].Y);
        whaleMovement.x = 0;
        whaleMovement.y -= lac.transform.position.y;
        whaleMovement.y -= Grid.CellSizeUnits;

        lac.SetHeight (Map.height);
        lac.MoveMainEffect (whaleMovement, false);

        // The chain starts at the whale's row, which here is always the last map row.
        DoIteration (lac, Map.enemies [enemyIndex].Y);
    }

    private void DoIteration(LineAnimationController lac, int i)
    {
        // The effect and the mask are hidden only after the return animation finishes, while the
        // flag and input are restored immediately.
        if (i == -1) {
            lac.ReturnEffect (effectStartPos, false, false, () => {
                effect.SetActive (false);
                GO.GetComponent<WhaleMaskController>().IsMaskActive = false;
            });
            isFountainShouldBegin = false;
            InputManager.Instance.EnableInput ();
        } else {
            // revI mirrors the map row into the grid's row order; for example, on a height-8 map,
            // row 6 becomes grid row 1.
            int revI = Map.height - i - 1;
            GlobalActions.Instance.InvokeWithDelay (
                () => {
                    // Next(0, 2) yields 0 or 1, so the shift is -1 or 1 with equal odds. The
                    // whale's own row returns before any shift.
                    int shift = generator.Next (0, 2) == 0 ? -1 : 1;
                    if (i == Map.enemies [enemyIndex].Y)
                    {
                        return;
                    }
                    // A row shifts when the grid tile in the whale's column is occupied or holds
                    // an enemy. The timer's events for that row shift by the same amount so they
                    // stay aligned.
                    if (!Grid.IsTileEmpty (Map.enemies [enemyIndex].X, revI)
                        || Grid.IsTileHasEnemy (Map.enemies [enemyIndex].X, i)) {
                        Grid.shiftHorizontal (revI, shift);
                        GameManager.Instance.gTimer.ShiftHorizontalEvents (i, shift);
                    }
                }, GlobalActions._waitForEndOfFrame);
            //anim fall down 
            var dummyTarget = Grid.GetTilesPosition (Map.enemies [enemyIndex].X, revI);
            dummyTarget.x = 0;
            dummyTarget.y -= lac.transform.position.y;

            // Each step starts the next only after its dummy move finishes, so rows are handled in
            // turn until i reaches -1.
            lac.MoveEffectDummy (dummyTarget, () => DoIteration (lac, i - 1));
        }
    }
}
