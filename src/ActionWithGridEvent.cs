/*
 * Base for actions attached to a grid event. Each action keeps the parent objects it works on, an
 * optional effect prefab, any objects it spawns in GO, a type and an active flag, and reports
 * through DoAction whether the event may run.
 */
using UnityEngine;

public abstract class ActionWithGridEvent
{
    public const int CANT_DO_EVENT = 0;
    public const int CAN_DO_EVENT = 1;

    private GameObject[] go;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private GridEventActionType type;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool isActive;
    
    protected GameObject[] parents = null;
    protected GameObject effectPrefab = null;

    public GameObject[] GO
    {
        get { return go; }
        protected set { go = value; }
    }

    public GridEventActionType Type
    {
        get { return type; }
        protected set { type = value; }
    }

    public virtual bool IsActive
    {
        get
        {
            return isActive;
        }

        set
        {
            isActive = value;
        }
    }

    public void SetParents(GameObject[] parents)
    {
        this.parents = parents;
    }

    /// <summary>
    /// Returns CAN_DO_EVENT or CANT_DO_EVENT. The frozen action, for example, returns CAN_DO_EVENT
    /// only while it is not frozen.
    /// </summary>
    public abstract int DoAction();
}
