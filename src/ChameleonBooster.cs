/*
 * Booster that makes the chosen chip a chameleon: preparation lights up the grid tiles, and the
 * event marks the active chip as chameleon, replays the tile animation and checks whether the
 * level is finished. Deactivation turns the tiles off again.
 */
using UnityEngine;

public class ChameleonBooster : Booster
{
    public ChameleonBooster()
    {
        this.IsActiveObjectNeeded = true;
        Type = EBoosterType.Chameleon;
    }

    protected override void DoEventImpl()
    {
        GameObject chipObject = GameManager.Instance.ActiveObject;
        if(chipObject == null)
        {
            return;
        }
        SFX.UseChameleon();
        chipObject.GetComponent<ChipController>().IsChameleon = true;

        GameGrid.Instance.PlayTilesAnimation();
        GameGrid.Instance.CheckGameFinish();
    }

    protected override bool Preparation()
    {
        bool res = GameGrid.Instance.ActivateTiles();
        if(res)
        {
            SFX.ActivateChameleon();
        }
        return res;
    }

    public override void Deactivate()
    {
        base.Deactivate();
        GameGrid.Instance.DeactivateTiles();
    }

    public override bool IsEnabled()
    {
        if (GameGrid.Instance == null)
        {
            return false;
        }
        // Offered only while at least one chip on the grid is not yet a chameleon.
        return GameGrid.Instance.IsAllChameleon() == false;
    }
}
