/*
 * A singleton that survives scene loads. It offers shared wait objects for coroutines and runs
 * actions after a delay. On pause, resume and quit it saves the current time through GameData and
 * stops or starts the analytics session. Instance is assigned in Start, so it reads null until
 * this component has started.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GlobalActions : MonoBehaviour
{
    private static GlobalActions _instance = null;

    private bool isOnPause;

    /// <summary>
    /// These static instances are shared by every caller, so a coroutine can yield one without
    /// creating a new wait object.
    /// </summary>
    public static YieldInstruction _wait0dot01Second = new WaitForSeconds(0.01f);
    public static YieldInstruction _wait0dot1Second = new WaitForSeconds(0.1f);
    public static YieldInstruction _wait0dot2Second = new WaitForSeconds(0.2f);
    public static YieldInstruction _wait0dot3Second = new WaitForSeconds(0.3f);
    public static YieldInstruction _wait0dot25Second = new WaitForSeconds(0.25f);
    public static YieldInstruction _wait0dot5Second = new WaitForSeconds(0.5f);
    public static YieldInstruction _wait0dot6Second = new WaitForSeconds(0.6f);
    public static YieldInstruction _wait1Second = new WaitForSeconds(1f);
    public static YieldInstruction _wait1dot5Seconds = new WaitForSeconds(1.5f);
    public static YieldInstruction _wait2dot5Seconds = new WaitForSeconds(2.5f);
    public static YieldInstruction _wait3Seconds = new WaitForSeconds(3f);
    public static YieldInstruction _wait5Seconds = new WaitForSeconds(5f);
    public static YieldInstruction _wait1min = new WaitForSeconds(60f);
    public static YieldInstruction _wait3min = new WaitForSeconds(180f);
    public static YieldInstruction _waitForEndOfFrame = new WaitForEndOfFrame();

    public delegate bool ConditionIsFulfilled();
    public delegate IEnumerator CoroutineMethod();

    public static GlobalActions Instance
    {
        get { return _instance; }
        private set { _instance = value; }
    }

    public bool IsOnPause
    {
        get { return isOnPause; }
    }

    void Start()
    {
        Instance = this;
        isOnPause = false;
        DontDestroyOnLoad(this);
        Shader.Find("Elementix/CircleMask");
    }

    public void InvokeWithDelay(Action action, YieldInstruction delay, ConditionIsFulfilled conditionIsFulfilled = null)
    {
        // The coroutine runs on this component, so it stops if this object is deactivated or
        // destroyed before the action runs.
        StartCoroutine(InvokeWithDelayCoroutine(action, delay, conditionIsFulfilled));
    }

    private IEnumerator InvokeWithDelayCoroutine(Action action, YieldInstruction delay, ConditionIsFulfilled conditionIsFulfilled)
    {
        yield return delay;

        // After the delay, the condition is polled once per frame at end of frame. Without a
        // condition, the action runs straight after the delay.
        if (conditionIsFulfilled != null)
        {
            while (!conditionIsFulfilled())
            {
                yield return _waitForEndOfFrame;
            }
        }

        action();
    }

    void OnApplicationQuit()
    {
        GameData.Get().SaveCurrentTimeLikeLast();
        rg.GameAnalytics.Instance.StopSession();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Pausing stops the session and saves the time; resuming starts the session again.
        isOnPause = pauseStatus;

        if (pauseStatus)
        {
            rg.GameAnalytics.Instance.StopSession();
            GameData.Get().SaveCurrentTimeLikeLast();
        }
        else
        {
            rg.GameAnalytics.Instance.StartSession();
        }
    }
}
