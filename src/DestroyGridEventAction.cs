/*
 * An action that destroys the grid event owning its first parent object, found through that
 * object's GridEventController.
 */
using UnityEngine;

public class DestroyGridEventAction : ActionWithGridEvent
{
    public DestroyGridEventAction(GameObject prefab = null)
    {
        effectPrefab = prefab;
        Type = GridEventActionType.Destroy;
    }

    public override int DoAction()
    {
        if (parents != null && parents[0] != null)
        {
            GridEvent e = parents[0].GetComponent<GridEventController>().Logic;
            DoAnimation();
            e.DestroyGridEvent();
            // Returns CANT_DO_EVENT whether or not an event was destroyed.
            return CANT_DO_EVENT;
        }

        return CANT_DO_EVENT;
    }

    private void DoAnimation()
    {
    }
}
