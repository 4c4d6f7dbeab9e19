/*
 * Defines the shared state and turn logic of every object placed on the grid, plus the
 * MonoBehaviour that links a scene object back to it. DoEvent runs the event's actions and
 * subtracts moves from its countdown. Each time the countdown runs out it calls the subclass's
 * DoEventImpl, restarting the countdown for cyclic events. Undo rests on ApplyState, CloneOnlyData
 * and the abstract undo hooks. DestroyGridEvent marks the event finished at once and removes its
 * object after a scale-down tween.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Base class for all objects placed on grid
/// </summary>
public abstract class GridEvent
{
    public const int COUNTDOWN_FINISHED = 0;
    public const float SCALE_MULTIPLIER = 35f;
    public const int DEPTH = -2;

    public const long NO_ID = -1;

    protected List<ActionWithGridEvent> actionsList;
    private long id = NO_ID;
    public GameObject go = null;
    private bool destroyed = false;

    protected GridEvent()
    {

    }

    /// <summary>
    /// Ids are handed out from the static _nextId on first read, so the order of first access
    /// decides numbering; the protected setter can fix an id.
    /// </summary>
    public long Id
    {
        get
        {
            if (id == NO_ID)
            {
                id = _nextId;
                _nextId++;
            }
            return id;
        }
        protected set
        {
            id = value;
        }
    }

    public int StartCountDown
    {
        get;
        protected set;
    }

    public int CurrentCountDown
    {
        get;
        set;
    }

    public GameMap Map
    {
        get;
        protected set;
    }

    public GameGrid Grid
    {
        get;
        protected set;
    }

    /// <summary>
    /// Is event can default happen
    /// </summary>
    public bool IsCyclicEvent
    {
        get;
        protected set;
    }

    public GameObject GO
    {
        get
        {
            return go;
        }
        // Null is ignored. A non-null object must carry a GridEventController, whose Logic is
        // pointed back at this event.
        protected set
        {
            if (value != null)
            {
                go = value;
                value.GetComponent<GridEventController>().Logic = this;
            }
        }
    }

    public bool Destroyed
    {
        get
        {
            return destroyed;
        }
        set
        {
            destroyed = value;
        }
    }

    public void DoEvent(int moves = 0)
    {
        if (Destroyed || moves <= 0)
        {
            return;
        }
        
        if (actionsList != null)
        {
            // Active actions run in list order. The first one returning CANT_DO_EVENT ends the
            // whole call, so the countdown does not advance that turn.
            foreach (ActionWithGridEvent action in actionsList)
            {
                if (action.IsActive)
                {
                    int result = action.DoAction();
                    if (result == ActionWithGridEvent.CANT_DO_EVENT)
                    {
                        return;
                    }
                }
            }
        }

        // Checked again because an action may have destroyed the event.
        if (Destroyed)
        {
            return;
        }

        CurrentCountDown -= moves;

        // Cyclic events keep the overshoot. With StartCountDown 3, CurrentCountDown 1 and 2 moves,
        // the count drops to -1, DoEventImpl runs once and the count becomes 3 - 1 = 2. Non-cyclic
        // events run once and stay finished.
        while (IsCountdownFinished)
        {
            DoEventImpl();

            if (IsCyclicEvent)
            {
                int stepCountDown = -CurrentCountDown;
                CurrentCountDown = StartCountDown - stepCountDown;
            }
            else
            {
                break;
            }
        }
    }

    public bool IsCountdownFinished
    {
        get
        {
            return (CurrentCountDown <= COUNTDOWN_FINISHED);
        }
    }

    protected abstract void DoEventImpl();

    public abstract void UndoLastAction();
    public abstract void UpdateUndoInfo(GridEvent gEvent);

    public virtual void DestroyGridEvent()
    {
        if (GO != null)
        {
            // Input stays disabled for the one-second shrink and is re-enabled once the object is
            // destroyed.
            InputManager.Instance.DisableInput();

            GO.transform.DOScale(Vector3.zero, 1).OnComplete(() =>
            {
                UnityEngine.Object.Destroy(GO);
                GO = null;
                InputManager.Instance.EnableInput();
            });

           
        }
        // State is marked finished at once, before the tween ends, so DoEvent and the timer's
        // countdown skip this event from now on.
        IsCyclicEvent = false;
        CurrentCountDown = COUNTDOWN_FINISHED;
        Destroyed = true;
    }

    public ActionWithGridEvent GetAction(GridEventActionType type)
    {
        foreach (ActionWithGridEvent a in actionsList)
        {
            if (a.Type == type)
            {
                return a;
            }
        }
        return null;
    }

    public virtual void ActivateGameObjects()
    {
        if (go != null)
        {
            go.GetComponent<GridEventController>().Locked = false;
        }
    }

    public virtual void DeactivateGameObjects()
    {
        if (go != null)
        {
            go.GetComponent<GridEventController>().Locked = true;
        }
    }

    public abstract void ApplyState(GridEvent source);
    public abstract void UpdateGoPosition();

    public abstract void ResetSavedData();

    protected abstract GridEvent GetEmptyEvent();

    public GridEvent CloneOnlyData()
    {
        // Copies data only, through a blank instance from GetEmptyEvent filled by the subclass's
        // ApplyState.
        GridEvent result = GetEmptyEvent();

        result.ApplyState(this);

        return result;
    }

    public abstract void MoveEvent(int x, int y);
    public abstract GameGrid.Point GetCoords();

    public Vector3 GetGOScale()
    {
        // Tile scale times the multiplier, which is 35 unless a subclass overrides it.
        return Grid.GetTilesScale() * GetGOScaleMultiplier();   
    }

    protected virtual float GetGOScaleMultiplier()
    {
        return SCALE_MULTIPLIER;
    }

    public abstract bool IsPlaceAlwaysNeeded();
    public abstract bool IsHidden();

    public static long _nextId = 0;
}

public class GridEventController : MonoBehaviour
{
    private const float SCALE = 1.1f;
    public tk2dSprite activeAura;
    protected bool locked;
    private GridEvent logic;

    public GridEvent Logic
    {
        get { return logic; }
        set { logic = value; }
    }

    public bool Locked
    {
        get { return locked; }
        // Setting Locked also refreshes the aura, which is visible only while unlocked.
        set
        {
            locked = value;
            UpdateAura();
        }
    }


    // Use this for initialization
    void Start()
    {
        Init();
    }

    protected virtual void Init()
    {
        Locked = true;
        UpdateAura();
    }

    public void OnClick()
    {
        // Clicks on a locked object are ignored; an unlocked one becomes the GameManager's active
        // object.
        if (!Locked)
        {
            GameManager.Instance.ActiveObject = gameObject;
        }
    }

    public void UpdateAura()
    {
        if (activeAura != null)
        {
            activeAura.gameObject.SetActive(!Locked);
        }
    }

    void OnMouseDown()
    {
        OnClick();
    }
}
