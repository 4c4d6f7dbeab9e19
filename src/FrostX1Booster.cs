/*
 * Booster that extends a frozen grid event: preparation activates every timer event with a Frozen
 * action, and the event adds countdown to the chosen object's frozen action. Deactivation turns
 * all timer events off.
 */
using UnityEngine;

public class FrostX1Booster : Booster
{
    /// <summary>
    /// Amount added per use; the constructor sets it to 1.
    /// </summary>
    protected int countdown;

    public FrostX1Booster()
    {
        Type = EBoosterType.FrostX1;
        this.IsActiveObjectNeeded = true;
        this.countdown = 1;
    }

    protected override void DoEventImpl()
    {
        GameObject chipObject = GameManager.Instance.ActiveObject;
        if(chipObject != null)
        {
            // A direct cast passes null through, so the check below covers an object without a
            // frozen action.
            FrozenEventAction action = (FrozenEventAction)chipObject.GetComponent<GridEventController>().Logic.GetAction(GridEventActionType.Frozen);
            if(action != null)
            {
                action.AddCountdown(this.countdown);
            }
        }
    }

    protected override bool Preparation()
    {
        return GameManager.Instance.gTimer.ActivateAllOfActionType(GridEventActionType.Frozen);
    }

    public override void Deactivate()
    {
        base.Deactivate();
        GameManager.Instance.gTimer.DeactivateAll();
    }

    public override bool IsEnabled()
    {
        if(GameManager.Instance == null)
        {
            return false;
        }
        return GameManager.Instance.gTimer.HasEventsOfActionType(GridEventActionType.Frozen);
    }
}
