/*
 * Tracks a player's regular, bonus and temporary lives, a countdown of unlimited lives, a per-life
 * refill timer and an ad-reward cooldown, with its private fields stored to JSON under the names
 * in their attributes. Changes to the count go through UpdateLives, which keeps the count between
 * 0 and the maximum, decides whether the refill timer runs, and then notifies listeners and the
 * stats panel. While a timer listener is registered, OnTimer counts down unlimited time and the
 * refill timer, and adds a life whenever the refill timer runs out. Every change that matters is
 * persisted through the shared GameData save.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public class LivesManager
{
    [JsonProperty("LivesCount")]
    private int m_LivesCount;
    [JsonProperty("BonusLives")]
    private int m_BonusLivesCount;
    [JsonProperty("TempLivesCount")]
    private int m_TempLivesCount;
    [JsonProperty("MaxLivesCount")]
    private int m_MaxLivesCount;
    [JsonProperty("MaxBonusLivesCount")]
    private int m_MaxBonusLivesCount;
    [JsonProperty("GodmodeTimer")]
    private double m_UnlimitedLivesTimer;
    [JsonProperty("TempLivesTimer")]
    private double m_TempLivesTimer;
    [JsonProperty("LifeRefillTimer")]
    private double m_LifeRefillTimer;
    [JsonProperty("TimeUnlimitedLivesLeft")]
    private double m_TimeUnlimitedLivesLeft;
    [JsonProperty("LastTimeFreeLifeForAdGot")]
    private DateTime m_lastTimeFreeLifeForAdGot;

    [JsonIgnore]
    public bool IsGotLives
    {
        get
        {
            return m_TimeUnlimitedLivesLeft > 0.001f || m_LivesCount > 0;
        }
    }

    [JsonIgnore]
    public int LivesCount
    {
        get
        {
            return m_LivesCount;
        }
    }

    [JsonIgnore]
    public int BonusLivesCount
    {
        get
        {
            return m_BonusLivesCount;
        }
    }

    [JsonIgnore]
    public double LifeRefillTimer
    {
        get
        {
            return m_LifeRefillTimer;
        }
    }

    [JsonIgnore]
    public bool IsRefillingLife
    {
        get
        {
            return m_LifeRefillTimer > 0;
        }
    }

    [JsonIgnore]
    public int MaxLivesCount
    {
        get
        {
            return GetLivesUpperLimit();
        }
    }

    [JsonIgnore]
    public int MaxBonusLivesCount
    {
        get
        {
            return m_MaxBonusLivesCount;
        }
    }

    [JsonIgnore]
    public int TempLivesCount
    {
        get
        {
            return m_TempLivesCount;
        }
    }

    /// <summary>
    /// Share of the current refill already elapsed: with a refill time of 600 and 150 left, this
    /// gives 1 - 0.25 = 0.75; when no refill is running it is 1.
    /// </summary>
    [JsonIgnore]
    public float NormalizedRefill
    {
        get
        {
            return 1 - (float)(m_LifeRefillTimer / GetRefillLifeTime());
        }
    }

    [JsonIgnore]
    public bool CanGetFreeLife
    {
        get { return CanGetFreeLifeMethod(TimeLeftToFreeLifeForAdGet); }  
    }

    [JsonIgnore]
    public DateTime LastTimeFreeLifeForAdGot
    {
        get { return m_lastTimeFreeLifeForAdGot;}
    }

    /// <summary>
    /// Cooldown minus the time since the last ad reward. A new instance holds the default DateTime,
    /// so the elapsed time is huge, the result is negative, and the first ad life is available at
    /// once.
    /// </summary>
    [JsonIgnore]
    public TimeSpan TimeLeftToFreeLifeForAdGet
    {
        get { return TimeSpan.FromMinutes(FreeLifeAdCooldown) - (DateTime.UtcNow - m_lastTimeFreeLifeForAdGot); }
    }

    [JsonIgnore]
    private int FreeLifeAdCooldown
    {
        get { return RemoteConfig.Instance.periodFreeLifeForAdMin;}
    }

    [JsonIgnore]
    public bool HasMaxLives
    {
        get { return m_LivesCount >= m_MaxLivesCount; }
    }
    
    [JsonIgnore]
    private Action<int, int> onLivesCountChanged = null;
    [JsonIgnore]
    private Action<bool> onUnlimLivesChanged = null;
    
    /// <summary>
    /// m_MaxLivesCount must be set before m_LivesCount, because MaxLivesCount reads that field; a
    /// new manager therefore starts full.
    /// </summary>
    public LivesManager()
    {
        m_MaxLivesCount = Constants.kMaximumConstantLivesCount;
        m_MaxBonusLivesCount = Constants.kMaximumConstantBonusLivesCount;
        m_TempLivesCount = 0;
        m_LivesCount = MaxLivesCount;
        m_BonusLivesCount = 0;
        m_UnlimitedLivesTimer = 0;
        m_TempLivesCount = 0;
        m_TempLivesTimer = 0;
        m_LifeRefillTimer = 0;
        m_TimeUnlimitedLivesLeft = 0;
    }

    /// <summary>
    /// True only once the cooldown has passed, that is, when the remaining time has gone negative.
    /// </summary>
    public bool CanGetFreeLifeMethod(TimeSpan timeLeft)
    {
        return timeLeft.TotalMinutes < 0;
    }

    ~LivesManager() { }

    [JsonIgnore]
    public bool IsUserHasUnlimitedLives
    {
        get { return m_TimeUnlimitedLivesLeft > 0.001f; }
    }

    /// <summary>
    /// Fires onUnlimLivesChanged(false) only on the tick that takes the remaining time from above
    /// the 0.001 threshold to at or below it.
    /// </summary>
    public void UnlimitedLivesCountdown(double delta)
    {
        if (IsUserHasUnlimitedLives)
        {
            m_TimeUnlimitedLivesLeft -= delta;
            if (!IsUserHasUnlimitedLives && onUnlimLivesChanged != null)
                onUnlimLivesChanged.Invoke(false);
        }
    }

    /// <summary>
    /// SetRefillTimer takes its unlimited-lives branch here, so the OnTimer listener is registered
    /// and this countdown will start to run.
    /// </summary>
    public void ResetUnlimitedLivesTimer()
    {
        m_TimeUnlimitedLivesLeft = 86400;
        SetRefillTimer();
        if(StatsPanelView.Instance!=null)
        StatsPanelView.Instance.UpdateLivesInfo();
        if (onUnlimLivesChanged != null)
            onUnlimLivesChanged.Invoke(true);
    }
    
    [JsonIgnore]
    public double TimeUnlimitedLivesLeft
    {
        get
        {
            return m_TimeUnlimitedLivesLeft;
        }
    }

    public static double GetRefillLifeTime()
    {
        return RemoteConfig.Instance.LifeRefillTime;
    }

    private int GetLivesUpperLimit()
    {
        return m_MaxLivesCount;
    }

    /// <summary>
    /// At the maximum this returns without updating or saving. Otherwise the count may go past the
    /// maximum, and UpdateLives clamps it back.
    /// </summary>
    public void RefillLife(int count = 1)
    {
        if (m_LivesCount == MaxLivesCount)
        {
            return;
        }
        else
        {
            m_LivesCount += count;
        }
        UpdateLives();
        Save();
    }

    /// <summary>
    /// Bonus lives are used first, one per call whatever count is passed. Regular lives drop by
    /// count only when no bonus life remains.
    /// </summary>
    public void SpendLife(int count = 1)
    {
        if (IsUserHasUnlimitedLives || m_LivesCount == 0)
        {
            return;
        }
        else
        {
            if (m_BonusLivesCount > 0)
                m_BonusLivesCount--;
            else
            {
                m_LivesCount -= count;
                UpdateLives();
            }
        }
        
        InputManager.Instance.ReleaseGameMoves();
        Save();
    }

    /// <summary>
    /// Grants requiredBonuses lives in total, filling regular lives first. With maxima 5 and 3, 4
    /// lives and 0 bonus: requiredLives is 1 and requiredBonuses is 3, so one regular life is added
    /// and the bonus count becomes 2. With 0 lives, 3 regular lives are added and the bonus count
    /// stays the same.
    /// </summary>
    public void AddBonusLives()
    {
        int requiredBonuses = m_MaxBonusLivesCount - BonusLivesCount;
        int requiredLives = m_MaxLivesCount - m_LivesCount;
        if (requiredLives > requiredBonuses)
        {
            RefillLife(requiredBonuses);
        }
        else
        {
            if (requiredLives > 0)
            {
                RefillLife(requiredLives);
            }
            m_BonusLivesCount += requiredBonuses - requiredLives;
            Save();
        }
    }

    /// <summary>
    /// Under unlimited lives, a count below the maximum restarts the refill timer at its full
    /// length. Otherwise a refill already running is kept, and the timer is cleared and the
    /// listener removed once lives are full.
    /// </summary>
    public void SetRefillTimer()
    {
        if (IsUserHasUnlimitedLives)
        {
            if (m_LivesCount < MaxLivesCount)
            {
                m_LifeRefillTimer = GetRefillLifeTime();
            }
            TimerManager.Instance.AddListener(1, OnTimer);
        }
        else
        {
            if (m_LivesCount == MaxLivesCount)
            {
                TimerManager.Instance.RemoveListener(OnTimer);
                m_LifeRefillTimer = 0;
            }
            else
            {
                if (m_LifeRefillTimer > 0)
                    TimerManager.Instance.AddListener(1, OnTimer);
                else if (m_LivesCount < MaxLivesCount)
                {
                    m_LifeRefillTimer = GetRefillLifeTime();
                    TimerManager.Instance.AddListener(1, OnTimer);
                }
                else
                {
                    m_LifeRefillTimer = 0;
                    TimerManager.Instance.RemoveListener(OnTimer);
                }
            }
        }
    }

    /// <summary>
    /// Clamps first so that the timer decision and the listeners (current, max) always see a count
    /// inside [0, max].
    /// </summary>
    public void UpdateLives()
    {
        if (m_LivesCount > MaxLivesCount)
        {
            m_LivesCount = MaxLivesCount;
        }
        else if (m_LivesCount < 0)
        {
            m_LivesCount = 0;
        }

        SetRefillTimer();
		if (onLivesCountChanged!=null)
			onLivesCountChanged.Invoke(m_LivesCount, m_MaxLivesCount);
        if(StatsPanelView.Instance!=null)
        StatsPanelView.Instance.UpdateLivesInfo();
    }

    public void Save()
    {
        GameData.Get().Save();
    }

    /// <summary>
    /// Called through TimerManager with the time since the last tick. When the refill timer reaches
    /// zero, RefillLife goes through UpdateLives, which starts the next refill if lives are still
    /// below the maximum.
    /// </summary>
    private void OnTimer(float delta)
    {
        UnlimitedLivesCountdown(delta);
        if (!IsRefillingLife)
        {
            return;
        }
        m_LifeRefillTimer -= delta;
        if (m_LifeRefillTimer <= 0)
        {
            RefillLife(1);
        }
    }

    /// <summary>
    /// The timestamp is set before the refill, so the cooldown starts even when lives are already
    /// full and no life is added.
    /// </summary>
    public void GiveFreeLifeForAd()
    {
        m_lastTimeFreeLifeForAdGot = DateTime.UtcNow;
        RefillLife();
    }
	
	/// <summary>
	/// Listeners are chained onto a multicast delegate, so adding the same one twice means it is
	/// called twice.
	/// </summary>
	public void AddOnLivesCountChangedListener( Action<int, int> onLivesCountChangedListener )
	{
		onLivesCountChanged += onLivesCountChangedListener;
	}
    public void RemoveOnLivesCountChangedListener( Action<int, int> onLifeCountChangedListener )
	{
		onLivesCountChanged -= onLifeCountChangedListener;
	}

    public void AddOnUnlimLivesChanged(Action<bool> onUnlimLivesChangedCallback)
    {
        onUnlimLivesChanged += onUnlimLivesChangedCallback;
    }
    public void RemoveOnUnlimLivesChanged(Action<bool> onUnlimLivesChangedCallback)
    {
        onUnlimLivesChanged -= onUnlimLivesChangedCallback;
    }
}
