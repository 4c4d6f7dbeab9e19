/*
 * Runs repeating timers keyed by period. Each TimerEvent adds elapsed real time and, once that
 * reaches its period, passes the elapsed total to its listeners and starts again from zero. The
 * singleton component owns a dictionary of these events, ticks them every frame after the first
 * listener is added, and clears their listeners when destroyed. On resume from pause it may feed
 * the time spent away into the 1-second timer, split into whole lives-refill periods.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TimerManager : MonoBehaviour {
    public class TimerEvent {
        private event TimerEventDelegate OnTimer;
        private float m_Period = 1;
        private float m_Timer = 1;

        public TimerEvent(float period) {
            m_Period = period;
            Reset();
        }

        public void Clear() {
            OnTimer = null;
        }

        /// <summary>
        /// A tick fires at most once: a delta of 2.5 with period 1 fires once with 2.5 and resets
        /// to 0, dropping the excess.
        /// </summary>
        public void Tick(float delta){
            m_Timer += delta;
            if (m_Timer >= m_Period) {
                Fire();
            }
        }

        public void Fire() {
            if (OnTimer != null) {
                OnTimer(m_Timer);
            }
            Reset();
        }

        public void Reset() {
            m_Timer = 0;
        }

        public void AddListener(TimerEventDelegate onEvent) {
            if (onEvent == null) {
                return;
            }
            // Removing first keeps a listener from being registered twice.
            OnTimer -= onEvent;
            OnTimer += onEvent;
        }

        public void RemoveListener(TimerEventDelegate onEvent) {
            if (onEvent == null) {
                return;
            }
            OnTimer -= onEvent;
        }
    }
    
    private static TimerManager _instance;
    
    /// <summary>
    /// The key is a float period, so listeners share a timer only when their periods are exactly
    /// equal.
    /// </summary>
    private Dictionary<float, TimerEvent> m_TimerEvents;
    private bool isRunning = false;
    public bool IsTimeSkippedForLives { get; set; }

    void Awake () {
        m_TimerEvents = new Dictionary<float, TimerEvent>();
        IsTimeSkippedForLives = false;
    }

    void Update(){
        if(isRunning){
            // A snapshot, because a listener may add a timer with a new period while it fires.
            foreach (KeyValuePair<float, TimerEvent> pair in new List<KeyValuePair<float, TimerEvent>>(m_TimerEvents)) {
                pair.Value.Tick(RealTime.deltaTime);
            }
        }
    }

    void OnDestroy(){
        if(m_TimerEvents != null){
            foreach (KeyValuePair<float, TimerEvent> pair in m_TimerEvents) {
                pair.Value.Clear();
            }
        }
        _instance = null;
    }

    public static TimerManager Instance
    {
        get
        {                               
            // Lazily finds a TimerManager in the scene, or else creates one that is kept across
            // scene loads.
            if ( _instance == null )
            {
                Instantiate();
                Debug.Log(string.Format("Instantiate class {0}. Instance: {1}", typeof(TimerManager), _instance));
            }
            return _instance;
        }
    }

    static private void Instantiate(){
        if (_instance != null){
            return;
        }
        TimerManager timerManager = FindObjectOfType<TimerManager>();
        if(timerManager != null){
            _instance = timerManager;
        }else{
            GameObject gameObject = new GameObject("TimerManager");
            DontDestroyOnLoad (gameObject);
            _instance = gameObject.AddComponent<TimerManager>();
        }
    }

    public void AddListener (float period, TimerEventDelegate onEvent) {
        // A zero period is refused, and any other period gets its own timer, created on first use.
        if (m_TimerEvents == null || onEvent == null || period == 0){
            return;
        }
        if(!m_TimerEvents.ContainsKey(period)){
            m_TimerEvents.Add(period, new TimerEvent(period));
        }
        m_TimerEvents[period].AddListener(onEvent);
        isRunning = true;
    }

    public void RemoveListener (float period, TimerEventDelegate onEvent) {
        if (m_TimerEvents == null || onEvent == null || period == 0 || !m_TimerEvents.ContainsKey(period)){
            return;
        }
        TimerEvent timerEvent = m_TimerEvents[period];
        timerEvent.RemoveListener(onEvent);
        if(m_TimerEvents.Count == 0){
            isRunning = false;
        }
    }

    public void RemoveListener (TimerEventDelegate onEvent) {
        if (m_TimerEvents == null || onEvent == null) {
            return;
        }
        foreach (KeyValuePair<float, TimerEvent> pair in m_TimerEvents) {
            pair.Value.RemoveListener(onEvent);
        }
        if(m_TimerEvents.Count == 0){
            isRunning = false;
        }
    }

    public void SkipTime (float period, float time) {
        // Feeds time into an existing timer, so the period must already be a key.
        m_TimerEvents[period].Tick(time);
    }

    public void OnApplicationPause(bool pause) {
        if(pause) {
            // Leaving the app resets the flag, so the next resume may catch up again.
            IsTimeSkippedForLives = false;
        } else {
            TryToSkipTime();    
        }
    }

    public void TryToSkipTime () {
        // Catching up is needed while lives are below the maximum or the user has unlimited lives.
        bool isNeedTime = GameData.Get().PlayerLives.LivesCount < GameData.Get().PlayerLives.MaxLivesCount || GameData.Get().PlayerLives.IsUserHasUnlimitedLives;
        if(!TimerManager.Instance.IsTimeSkippedForLives && isNeedTime){
            TimerManager.Instance.IsTimeSkippedForLives = true;
            // Real seconds elapsed since GameData's lastTime.
            double dtRealTime = (DateTime.UtcNow - GameData.Get().lastTime).TotalSeconds;
            double timePeriod = LivesManager.GetRefillLifeTime();
            // Whole refill periods, rounded down. Example: 800 s away with a 300 s period gives
            // 2 periods plus a 200 s remainder.
            int wholePeriods = Mathf.FloorToInt(System.Convert.ToSingle(dtRealTime / timePeriod));
            double remainder = dtRealTime - (timePeriod * wholePeriods);
            for (int i = 0; i < wholePeriods; i++) {
                // Each whole period is fed separately, since one Tick fires at most once.
                TimerManager.Instance.SkipTime(1f, System.Convert.ToSingle(timePeriod));
            }
            // The remainder goes in last without resetting the timer first, so it adds to whatever
            // time was already counted.
            TimerManager.Instance.SkipTime(1f, System.Convert.ToSingle(remainder));
        }
    }
}
