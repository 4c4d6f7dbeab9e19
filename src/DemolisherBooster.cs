/*
 * Booster that removes a timed grid event: preparation activates every timer event with a Destroy
 * action, and the event destroys the grid event on the chosen object and advances the bomb
 * tutorial. Deactivation turns all timer events off.
 */
using UnityEngine;

public class DemolisherBooster : Booster
{
    public DemolisherBooster()
    {
        this.IsActiveObjectNeeded = true;
        Type = EBoosterType.Demolisher;
    }

    protected override void DoEventImpl()
    {
        GameObject chipObject = GameManager.Instance.ActiveObject;
        if(chipObject == null)
        {
            return;
        }

        SFX.UseDemolish();

        // Assumes the active object carries a GridEventController; the null check above covers
        // only a missing object.
        chipObject.GetComponent<GridEventController>().Logic.DestroyGridEvent();

        if(   TutorialManager.Instance != null
           && TutorialManager.Instance.IsStepCompleted(TutorialStep.UseBomb) == false)
        {
            TutorialManager.Instance.RegisterStep(TutorialStep.UseBomb, stepOneTime: false);
        }
    }

    protected override bool Preparation()
    {
        // The sound plays only when the timer reports that it activated something.
        bool res = GameManager.Instance.gTimer.ActivateAllOfActionType(GridEventActionType.Destroy);
        if(res)
        {
            SFX.ActivateDemolish();
        }
        return res;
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
        return GameManager.Instance.gTimer.HasEventsOfActionType(GridEventActionType.Destroy);
    }
}
