/*
 * Shows the no-lives popup with a mm:ss countdown to the next life refill, and closes it once
 * lives are back. A second one-second timer counts down the cooldown before a life can be earned
 * by watching an ad, and shows the time left on the ad button. When that countdown ends,
 * CheckForAdTimer runs again to decide whether the button is offered. OnDestroy removes only the
 * timers whose flags say they are running.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class NoLivesView : BasePopupView
{
    [SerializeField]
    private Text timeLeftText;

    [SerializeField] private PPButton adsButton;

    private bool isTimerWasStarted;
    private bool buttonTimerStarted;
    private int updatePeriodSec = 1;
    private TimeSpan timeLeftToFreeLifeGet;

    public override ScreenType Type { get { return ScreenType.NoLives; } }

    /// <summary>
    /// Keeps the ad button from being added to the disabled list more than once while the check
    /// repeats during one showing.
    /// </summary>
    bool addedToBtnsList = false;

    protected override void PreviewSetup()
    {
        base.PreviewSetup();

        isTimerWasStarted = false;

        LivesManager livesManager = GameData.Get().PlayerLives;
        if (!livesManager.IsGotLives)
        {
            isTimerWasStarted = true;
            TimerManager.Instance.AddListener(1f, UpdateLivesInfo);
            // The refill text is filled at once instead of waiting for the first one-second tick.
            UpdateLivesInfo(0);
        }

        buttonTimerStarted = false;
        addedToBtnsList = false;
        CheckForAdTimer();
    }

    void CheckForAdTimer()
    {
        timeLeftToFreeLifeGet = GameData.Get().PlayerLives.TimeLeftToFreeLifeForAdGet;
        // The ad path is offered only when a free life can be earned now, unlimited lives are off
        // and lives are not full. Otherwise the button is disabled and shows the countdown.
        if (!(GameData.Get().PlayerLives.CanGetFreeLifeMethod(GameData.Get().PlayerLives.TimeLeftToFreeLifeForAdGet) && !GameData.Get().PlayerLives.IsUserHasUnlimitedLives && !GameData.Get().PlayerLives.HasMaxLives))
        {
            if (!addedToBtnsList)
            {
                addedToBtnsList = true;
                InputManager.Instance.AddPPButtonToDisabledList(adsButton);
            }
            TimerManager.Instance.AddListener(updatePeriodSec, FreeLifeForAdTimer);
            buttonTimerStarted = true;

            // The caption uses only the Minutes and Seconds parts. For example, 1 h 2 min 5 s left
            // reads as 2 and 5.
            string buttonText = string.Format(Loc.Get("LIFES_FREE_FOR_AD_TIMER_BTN"), timeLeftToFreeLifeGet.Minutes, timeLeftToFreeLifeGet.Seconds);
            adsButton.SetCaption(buttonText, true);
        }
        else
        {
            string buttonText = Loc.Get("LIFES_FREE_FOR_AD_BTN");
            adsButton.SetCaption(buttonText, false);
        }
    }

    private void UpdateLivesInfo(float deltaTime)
    {
        LivesManager lm = GameData.Get().PlayerLives;
        // Example: a refill timer of 125.7 is floored to 125 and shows as "02:05".
        timeLeftText.text = string.Format("{0:D2}:{1:D2}", Mathf.FloorToInt((float)lm.LifeRefillTimer) / 60, Mathf.FloorToInt((float)lm.LifeRefillTimer) % 60);

        if (lm.IsGotLives)
        {
            TimerManager.Instance.RemoveListener(1f, UpdateLivesInfo);
            isTimerWasStarted = false;
            // Closing waits until the UI manager is idle and this popup is the top screen.
            GlobalActions.Instance.InvokeWithDelay(() =>
            {
                Close();
            },
            GlobalActions._waitForEndOfFrame,
            () => { return !UIViewManager.Instance.IsBusy && (UIViewManager.Instance.TopScreen.Type == ScreenType.NoLives); });
        }
    }

    public void DoShop()
    {
        UIViewManager.Instance.ShowScreen(ScreenType.Shop);
    }
    public void WatchAdForLife ()
    {
        SFX.ClickMenu();

        UIViewManager.Instance.PrepareConfirmView(true, Loc.Get("LIFES_FREE_POPUP_MESSAGE"), () =>
        {
            AdProxy.Instance.ShowRewardedVideo("DetailedLifePanel", true, OnRewardedVideoShown);
        });
        UIViewManager.Instance.ShowScreen(ScreenType.Confirm);
    }
    private void OnRewardedVideoShown()
    {
        GameData.Get().PlayerLives.GiveFreeLifeForAd();
    }

    private void OnDestroy()
    {
        if (isTimerWasStarted)
            TimerManager.Instance.RemoveListener(1f, UpdateLivesInfo);
        if(buttonTimerStarted)
            TimerManager.Instance.RemoveListener(updatePeriodSec, FreeLifeForAdTimer);
    }
    private void FreeLifeForAdTimer(float delta)
    {
        // Example: with 90 s left and a delta of 1, 89 s remain, so the caption gets 1 minute and
        // 29 seconds.
        timeLeftToFreeLifeGet = timeLeftToFreeLifeGet.Subtract(TimeSpan.FromSeconds(delta));

        string buttonText = string.Empty;
        bool hideIcon = false;
        if(timeLeftToFreeLifeGet.TotalSeconds <= 0)
        {
            buttonTimerStarted = false;
            TimerManager.Instance.RemoveListener(updatePeriodSec, FreeLifeForAdTimer);
            adsButton.Interactable = true;
            // When the countdown ends, the button is made interactable and the full check runs
            // again. That check may start a new countdown.
            CheckForAdTimer();
        }
        else
        {
            buttonText = string.Format(Loc.Get ("LIFES_FREE_FOR_AD_TIMER_BTN"), timeLeftToFreeLifeGet.Minutes, timeLeftToFreeLifeGet.Seconds);
            hideIcon = true;
            adsButton.SetCaption(buttonText, hideIcon);
        }
    }
}
