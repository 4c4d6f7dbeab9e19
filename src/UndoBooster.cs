/*
 * Booster that rolls back the last turn. Preparation checks that the timer can undo and plays the
 * sound. The event then runs a coroutine on GlobalActions that disables input, shows the clouds,
 * waits until they are fully shown, restores the turn and hides the clouds.
 */
using System.Collections;
using UnityEngine;

public class UndoBooster : Booster
{
    public UndoBooster()
    {
        this.IsActiveObjectNeeded = false;
        Type = EBoosterType.Undo;
    }

    protected override void DoEventImpl()
    {
        GlobalActions.Instance.StartCoroutine(DoEventCoroutine());
    }

    protected override bool Preparation()
    {
        bool result = GameManager.Instance.gTimer.CanUndoTurn;
        if(result)
        {
            SFX.UseUndo();
        }
        return result;
    }

    private IEnumerator DoEventCoroutine()
    {
        if(GameManager.Instance.gTimer.CanUndoTurn)
        {
            InputManager.Instance.DisableInput();
            GameManager.Instance.ShowClouds();
        }
        else
        {
            yield break;
        }
        // The turn is restored only after IsCloudsShown turns true, polled once per end of frame.
        while (!GameManager.Instance.IsCloudsShown)
        {
            yield return GlobalActions._waitForEndOfFrame;
        }
        GameManager.Instance.RestoreLastTurn();
        GameManager.Instance.HideClouds();
    }

    public override bool IsEnabled()
    {
        if(GameManager.Instance == null)
        {
            return false;
        }
        return GameManager.Instance.gTimer.CanUndoTurn;
    }
}
