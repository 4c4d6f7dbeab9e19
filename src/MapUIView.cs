/*
 * Runs the main map screen: it arms the extra-life-for-ad button, walks the player through the
 * rewarded-ad flow, and puts itself back on screen when it is closed. Start subscribes to
 * lives-count and unlimited-lives events and queues a delayed show. PreviewSetup decides whether
 * the extra-life button should be usable and starts a one-shot timer that rechecks when the ad
 * cooldown ends. The resulting state is kept in one flag, which the lives callbacks and the timer
 * update. That flag reaches the button only after the show animation ends and the UI manager is
 * idle.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MapUIView : BasePopupView
{
    [SerializeField] Sprite lifeIcon = null;

    private const float kShowDelay = 0.5f;

    [SerializeField]
    private Text m_timeLeftText;
    [SerializeField]
    private GameObject m_timerPanel;
    [SerializeField]
    private PPButton m_extraLifeBtn;
    public Button m_SettingsButton = null;
    public Button m_MarketButton = null;
	public Button m_WindowsButton = null;
	public Button m_NoAdsButton = null;

    private bool isTimerWasStarted;
    /// <summary>
    /// Cooldown last read from the lives manager. Its seconds are also the key used to remove the
    /// matching timer listener, so the value must stay the same between adding and removing that
    /// listener.
    /// </summary>
    private TimeSpan TimeLeftToFreeLifeForAdGet;
    /// <summary>
    /// Intended state of the extra-life button. It is kept apart from the button because it can be
    /// computed before the show animation finishes, and it is applied in OnShowAnimationEnd.
    /// </summary>
    private bool m_extraLifeBtnInteractable;

    public override ScreenType Type { get { return ScreenType.MainUI; } }

	/// <summary>
	/// Offline, only the no-internet view is shown. If the flag is already set, the button is just
	/// hidden.
	/// </summary>
	public void RemoveAds()
	{
		SFX.ClickMenu ();

		if (Application.internetReachability != NetworkReachability.NotReachable)
		{			
			if(GameData.Get().isNoAds)
			{
				m_NoAdsButton.gameObject.SetActive(false);
			}
			else
			{
				// The purchase is started with no callback. The flag is read again right after the
				// call, so the button hides at once only if the purchase set the flag during
				// BuyProduct.
				Purchaser.Instance.BuyProduct(PurchaseItem.no_ads, null);

				if (GameData.Get().isNoAds)
				{
					m_NoAdsButton.gameObject.SetActive(false);
				}
			}
		}
        else
        {
            NoInternetConnectionView.Instance.Show();
        }
    }
    /// <summary>
    /// This view and the settings button are disabled before settings opens, so they cannot be used
    /// again while settings is on top.
    /// </summary>
    public void ShowSettings()
    {
        SFX.ClickMenu();
        SetEnabled(false);
		InputManager.Instance.AddButtonToDisabledList(m_SettingsButton);
        UIViewManager.Instance.ShowScreen(ScreenType.Settings);
    }
	public void ShowMarket()
	{
		SFX.ClickMenu ();

		UIViewManager.Instance.ShowScreen (ScreenType.Shop);
	}
	public void ResetProgress(){
		GameData.Reset ();
	}
	public void ShowWindows()
	{
	}
    void Start()
	{
        GameData.Get().PlayerLives.AddOnLivesCountChangedListener(OnLivesCountChangedCallback);
        GameData.Get().PlayerLives.AddOnUnlimLivesChanged(OnUnlimLivesChangedCallback);
        // Showing is deferred by half a second of real time rather than done directly in Start.
        StartCoroutine(ShowWithDelay(kShowDelay));
    }

    /// <summary>
    /// Waits out the delay in unscaled real time, so a zero time scale does not stall it. It then
    /// asks the UI manager to show this object every frame until a screen of this type is present,
    /// and stops early if the manager is gone.
    /// </summary>
    IEnumerator ShowWithDelay(float delay)
    {
        Debug.Log("RealTimeSinceStartup: " + Time.realtimeSinceStartup);
        float timer = Time.realtimeSinceStartup + delay;
        while (timer > Time.realtimeSinceStartup)
        {
            Debug.Log("RealTimeSinceStartup: " + Time.realtimeSinceStartup);
            yield return GlobalActions._waitForEndOfFrame;
        }

        while (UIViewManager.Instance != null && !UIViewManager.Instance.Contains(Type))
        {
            UIViewManager.Instance.ShowScreen(gameObject);
            yield return GlobalActions._waitForEndOfFrame;
        }
    }

	protected override void PreviewSetup()
	{
		base.PreviewSetup ();

        PrepareForNonStandardScreen();

        // A timer set by an earlier showing is keyed by the cooldown left then, so it is removed
        // by its callback before a new one is set.
        TimerManager.Instance.RemoveListener(FreeLifeForAdTimer);

        LivesManager livesManager = GameData.Get().PlayerLives;
        // Example: at 4 of 5 lives with no unlimited lives and the cooldown over, the button is
        // enabled. At 4 of 5 lives with 120 s of cooldown left, it stays disabled and a 120 s
        // timer is armed.
        if (livesManager.LivesCount < livesManager.MaxLivesCount && !livesManager.IsUserHasUnlimitedLives && livesManager.CanGetFreeLife)
        {
            m_extraLifeBtnInteractable = true;
            isTimerWasStarted = false;
        }
        else
        {
            m_extraLifeBtnInteractable = false;
            TimeLeftToFreeLifeForAdGet = livesManager.TimeLeftToFreeLifeForAdGet;
            if (TimeLeftToFreeLifeForAdGet.TotalSeconds > 0)
            {
                isTimerWasStarted = true;
                TimerManager.Instance.AddListener((float)TimeLeftToFreeLifeForAdGet.TotalSeconds, FreeLifeForAdTimer);
            }
        }
		m_NoAdsButton.gameObject.SetActive (false);
    }
    /// <summary>
    /// Moves both buttons down by the safe area's bottom inset. For example, a safe area starting
    /// 34 pixels up gives an anchored y of -34.
    /// </summary>
    private void PrepareForNonStandardScreen()
    {
        RectTransform rect = m_extraLifeBtn.gameObject.GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector3(0.0f, - Screen.safeArea.yMin);

        RectTransform rect_no_ad = m_NoAdsButton.GetComponent<RectTransform>();
        rect_no_ad.anchoredPosition = new Vector3(0.0f, -Screen.safeArea.yMin);
    }

    protected override void OnShowAnimationEnd()
    {
        base.OnShowAnimationEnd();

        // Runs once the UI manager is no longer busy. If input is blocked at that moment, every
        // button is disabled and the extra-life flag is forced off before being applied.
        GlobalActions.Instance.InvokeWithDelay(() =>
        {
            if (InputManager.Instance.IsInputBlocked)
            {
                m_extraLifeBtnInteractable = false;
                m_MarketButton.interactable = false;
                m_NoAdsButton.interactable = false;                
                m_SettingsButton.interactable = false;
            }
            m_extraLifeBtn.Interactable = m_extraLifeBtnInteractable;
            if (!m_extraLifeBtnInteractable)
            {
                // A non-interactable extra-life button is also registered with the input manager's
                // disabled list.
                InputManager.Instance.AddPPButtonToDisabledList(m_extraLifeBtn, false);
            }
        },
        GlobalActions._waitForEndOfFrame,
        () => { return !UIViewManager.Instance.IsBusy; });
    }
    /// <summary>
    /// Timer callback fired when the cooldown ends. It drops its own listener, using the stored
    /// cooldown as the key, then reruns the same check as PreviewSetup. If a cooldown is still
    /// pending, it re-arms itself with the new duration.
    /// </summary>
    private void FreeLifeForAdTimer(float delta)
    {
        TimerManager.Instance.RemoveListener((float)TimeLeftToFreeLifeForAdGet.TotalSeconds, FreeLifeForAdTimer);
        isTimerWasStarted = false;

        LivesManager livesManager = GameData.Get().PlayerLives;
        if (livesManager.LivesCount < livesManager.MaxLivesCount && livesManager.CanGetFreeLife && !livesManager.IsUserHasUnlimitedLives)
        {
            m_extraLifeBtnInteractable = true;
            m_extraLifeBtn.Interactable = m_extraLifeBtnInteractable;
        }
        else
        {
            m_extraLifeBtnInteractable = false;
            m_extraLifeBtn.Interactable = m_extraLifeBtnInteractable;
            TimeLeftToFreeLifeForAdGet = livesManager.TimeLeftToFreeLifeForAdGet;
            if (TimeLeftToFreeLifeForAdGet.TotalSeconds > 0)
            {
                isTimerWasStarted = true;
                TimerManager.Instance.AddListener((float)TimeLeftToFreeLifeForAdGet.TotalSeconds, FreeLifeForAdTimer);
            }
        }
    }
    public override void Hide(UnityEngine.Events.UnityAction callback = null)
    {        
        base.Hide(callback);

        // After the base hide, a coroutine re-shows this view while it would otherwise leave the
        // UI manager holding only one screen.
        StartCoroutine(TryToShowAfterClose());
    }
    IEnumerator TryToShowAfterClose()
    {
        while(UIViewManager.Instance.Count == 1)
        {
            // Each pass waits for a full delayed show before Count is checked again.
            yield return StartCoroutine(ShowWithDelay(kShowDelay));
        }
        yield return GlobalActions._waitForEndOfFrame;
    }
    private void OnDestroy()
    {
        StopAllCoroutines();
        // The timer listener is removed by the last stored cooldown, matching the key used when it
        // was added.
        TimerManager.Instance.RemoveListener((float)TimeLeftToFreeLifeForAdGet.TotalSeconds, FreeLifeForAdTimer);
        GameData.Get().PlayerLives.RemoveOnLivesCountChangedListener(OnLivesCountChangedCallback);
        GameData.Get().PlayerLives.RemoveOnUnlimLivesChanged(OnUnlimLivesChangedCallback);
    }
    public void ShowExtraLifePopup()
    {
        SFX.ClickMenu();
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            NoInternetConnectionView.Instance.Show();            
        }
        else
        { 
            // OnConfirmCallback runs when the player accepts the confirm dialog.
            UIViewManager.Instance.PrepareConfirmView(true, Loc.Get("LIFES_FREE_POPUP_MESSAGE"), OnConfirmCallback);
            UIViewManager.Instance.ShowScreen(ScreenType.Confirm);
        }
    }
    private void OnConfirmCallback()
    {
        // The confirm is closed only if it is still the top screen, so no other screen is closed
        // by mistake.
        if (UIViewManager.Instance.TopScreen.Type == ScreenType.Confirm)
            UIViewManager.Instance.TopScreen.Close();

        AdProxy.Instance.ShowRewardedVideo("Map", true, OnRewardedVideoShown);
	}
    private void OnRewardedVideoShown()
    {
        // The life is granted before this view is disabled. The "got a life" confirm, with the
        // life icon, appears only once the UI manager is idle.
        GameData.Get().PlayerLives.GiveFreeLifeForAd();
        SetEnabled(false);

        GlobalActions.Instance.InvokeWithDelay(() =>
        {
            OnAdShown();
        },
        GlobalActions._waitForEndOfFrame,
        () => { return !UIViewManager.Instance.IsBusy; });
    }
    private void OnAdShown()
    {
        UIViewManager.Instance.PrepareConfirmView(true, Loc.Get("LIFES_FREE_POPUP_MESSAGE_GOT_LIFE"), null, true, lifeIcon);
        UIViewManager.Instance.ShowScreen(ScreenType.Confirm);
    }

    private void OnLivesCountChangedCallback(int currentLives, int maxLives)
    {
        // Example: 3 of 5 lives, no unlimited lives and a free life available gives an enabled
        // button. 5 of 5 lives gives a disabled one.
        if (currentLives == maxLives || GameData.Get().PlayerLives.IsUserHasUnlimitedLives || !GameData.Get().PlayerLives.CanGetFreeLife)
            m_extraLifeBtnInteractable = false;
        else
            m_extraLifeBtnInteractable = true;
        m_extraLifeBtn.Interactable = m_extraLifeBtnInteractable;
    }
    private void OnUnlimLivesChangedCallback(bool activated)
    {
        m_extraLifeBtnInteractable = !activated && GameData.Get().PlayerLives.CanGetFreeLife && !GameData.Get().PlayerLives.HasMaxLives;
        m_extraLifeBtn.Interactable = m_extraLifeBtnInteractable;
    }

}
