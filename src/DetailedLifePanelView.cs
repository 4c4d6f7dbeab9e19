/*
 * Shows the player's lives in a slide-in panel with a refill countdown, a free-life-for-ad button
 * and an unlimited-lives purchase button. Show runs PreviewSetup, which reads
 * GameData.Get().PlayerLives to pick the unlimited or default layout, work out the button states
 * and register TimerManager listeners, then plays the Animate coroutine forward. The TimeSpan
 * fields are local countdowns that those listeners decrease each period and re-check against
 * GameData when they reach zero. Hide plays the animation backward, and its end callback removes
 * all three listeners. currentStep blocks Show, Hide and clicks while an animation runs.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// IPointerClickHandler lets a click on the panel close it, but only while no animation is running.
/// </summary>
public class DetailedLifePanelView : MonoBehaviour, IPointerClickHandler
{
	[SerializeField]
	private GameObject background;
	[SerializeField]
	private PPButton getForFreeBtn;
	[SerializeField]
	private PPButton purchaseUnlimLifesBtn;
	[SerializeField]
	private Text timeForNewLifeText;
	[SerializeField]
	private Text timeForUnlimLifeText;
	[SerializeField]
	private Text timeForUnlimLifeTimeText;
	[SerializeField]
	private GameObject unlimLifeRoot;
	[SerializeField]
	private GameObject defaultLifeRoot;
	[SerializeField]
	private GameObject buttonsRoot;
	[SerializeField]
	private CanvasGroup cGroup;
	[SerializeField]
	private RectTransform content;
	[SerializeField]
	private AnimationConfig animationConfig;

	/// <summary>
	/// These are copied from GameData when the panel is set up and then only decreased by the delta
	/// each timer callback gets, not re-read on each tick.
	/// </summary>
	private TimeSpan refillLifeTime;
	private TimeSpan timeLeftToFreeLifeGet;
	private TimeSpan unlimLifeTime;

	/// <summary>
	/// These hold the wanted button states, because OnShowAnimationEnd applies them again once the
	/// show animation ends.
	/// </summary>
	private bool getForFreeBtnInteractable;
	private bool purchaseUnlimBtnInteractable;

	/// <summary>
	/// These periods are the keys passed to TimerManager, so each RemoveListener must use the same
	/// period as the matching AddListener.
	/// </summary>
	private int updatePeriodSec = 1;
	private int updatePeriodMin = 60;

	private Coroutine animRoutine;

	/// <summary>
	/// These are added at runtime by SetProperLayoutGroupForButtons and kept so they can be
	/// destroyed when the aspect ratio switches the layout.
	/// </summary>
	private HorizontalLayoutGroup hLGroup;
	private VerticalLayoutGroup vLGroup;

	[SerializeField]
	private BaseImageDisplayController heartsController = null;

	[SerializeField]
	private Sprite heartIcon = null;

	[SerializeField]
	private GameObject clickCatcher = null;

	[SerializeField]
	private Canvas canvas = null;

	/// <summary>
	/// Set in Awake, so if more than one panel wakes, the last one is the instance.
	/// </summary>
	public static DetailedLifePanelView Instance { get; private set; }
	public bool IsShowing { get; private set; }

	private AnimState currentStep = AnimState.Finished;

	private void Awake()
	{
		Instance = this;

		PrepareForNonStandardScreen();

		currentStep = AnimState.Finished;
		IsShowing = false;

		// transform.root is used, so the whole hierarchy above the panel survives scene loads, not
		// just this object.
		DontDestroyOnLoad(transform.root);
	}

	private void PrepareForNonStandardScreen()
	{
		RectTransform bg = background.GetComponent<RectTransform>();
		// Moves the background down by the bottom safe-area inset; for example, a yMin of 34
		// pixels gives an anchored y of -34.
		bg.anchoredPosition = new UnityEngine.Vector3(0f, -Screen.safeArea.yMin);
	}

	public void Show()
	{
		// Unlike Hide, this does not check IsShowing, so calling it on a shown panel runs setup
		// again and replays the show steps from the current pose.
		if (currentStep == AnimState.Started)
			return;

		PreviewSetup();

		// Input stays off until OnShowAnimationEnd, and clickCatcher stays active until
		// OnHideAnimationEnd.
		cGroup.interactable = false;
		clickCatcher.SetActive(true);

		StartAnimation(true, OnShowAnimationEnd);
	}

	public void Hide()
	{
		// A panel already hidden stays so; hiding it again would play the steps back through the
		// shown pose.
		if (currentStep == AnimState.Started || !IsShowing)
			return;

		cGroup.interactable = false;

		StartAnimation(false, OnHideAnimationEnd);
	}

	private void StartAnimation(bool show, Action onAnimationFinishedCallback = null)
	{
		animRoutine = StartCoroutine(Animate(show, content, cGroup, animationConfig, onAnimationFinishedCallback));
	}

	private void StopAnimation()
	{
		if (animRoutine != null)
		{
			StopCoroutine(animRoutine);
			animRoutine = null;
		}

		if (currentStep == AnimState.Started)
		{
			content.anchoredPosition = animationConfig.animationSteps[0].targetLocalPosition;
			currentStep = AnimState.Finished;

			cGroup.alpha = 0f;
			cGroup.interactable = false;

			InputManager.Instance.EnableInput();
		}
	}

	private IEnumerator Animate(bool show, RectTransform targetToAnim, CanvasGroup targetCanvasGroup, AnimationConfig animConfig, Action onAnimationFinished)
	{
		// Show walks the config steps in order, from 0 to Length-1, and hide walks them backward,
		// so hiding ends on step 0's position and alpha. With two steps, hide visits index 1 and
		// then 0. Each step eases from the current position and alpha to that step's target.
		currentStep = AnimState.Started;

		int startIndex, endIndex, step;
		GlobalActions.ConditionIsFulfilled conditionToAction;

		if (show)
		{
			startIndex = 0;
			endIndex = animConfig.animationSteps.Length;
			step = 1;

			// The lambdas capture startIndex, so they see each increment made at the bottom of the
			// loop.
			conditionToAction = () => startIndex < endIndex;
		}
		else
		{
			startIndex = animConfig.animationSteps.Length - 1;
			endIndex = -1;
			step = -1;

			conditionToAction = () => startIndex > endIndex;
		}

		bool containsCanvasGroup = cGroup != null;

		while (conditionToAction())
		{
			float passedTime = 0f;
			Vector2 startPos = targetToAnim.anchoredPosition;
			Vector2 endPos = animConfig.animationSteps[startIndex].targetLocalPosition; 

			float duration = animConfig.animationSteps[startIndex].duration;

			float startAlpha = 0f;
			float endAlpha = 1f;

			if (containsCanvasGroup)
			{
				startAlpha = cGroup.alpha;
				endAlpha = animConfig.animationSteps[startIndex].alpha;
			}

			// A step with zero or negative duration takes no frame; the content is put on its
			// target below.
			while (passedTime < duration)
			{
				passedTime += Time.smoothDeltaTime;

				// For example, a duration of 0.3 with 0.1 seconds passed gives 1/3. passedTime can
				// overshoot the duration, but Vector3.Lerp and Mathf.Lerp clamp t to 0..1, and the
				// lines after the loop snap to the exact target.
				float lerpValue = passedTime / duration;

				targetToAnim.anchoredPosition = Vector3.Lerp(startPos, endPos, lerpValue);

				if (containsCanvasGroup)
				{
					cGroup.alpha = Mathf.Lerp(startAlpha, endAlpha, lerpValue);
				}

				yield return null;
			}

			targetToAnim.anchoredPosition = endPos;
			if (containsCanvasGroup)
			{
				cGroup.alpha = endAlpha;
			}

			startIndex += step;
		}

		// The callback runs before currentStep returns to Finished, so code inside the callback
		// still sees Started.
		if (onAnimationFinished != null)
			onAnimationFinished();

		currentStep = AnimState.Finished;
	}

	private void OnShowAnimationEnd()
	{
		cGroup.interactable = true;
		IsShowing = true;

		getForFreeBtn.Interactable = getForFreeBtnInteractable;
		purchaseUnlimLifesBtn.Interactable = purchaseUnlimBtnInteractable;
	}

	private void PreviewSetup()
	{
		// The order matters. CheckForAdTimer runs after UnlimLives or NotUnlimLives and overwrites
		// getForFreeBtnInteractable. It still yields false with unlimited lives because its
		// condition includes !IsUserHasUnlimitedLives.
		SetProperLayoutGroupForButtons();

		// Canvas moved behind Loader
		canvas.sortingOrder = 19;

		if (GameData.Get().PlayerLives.IsUserHasUnlimitedLives)
		{
			UnlimLives();
		}
		else
		{
			NotUnlimLives();
		}

		CheckForAdTimer();
		CheckIAPs();
	}

	private void OnHideAnimationEnd()
	{
		clickCatcher.SetActive(false);
		IsShowing = false;

		// we turn off timers if they are currently active!
		TimerManager.Instance.RemoveListener(updatePeriodSec, OnRefillTimerEndedCallback);
		TimerManager.Instance.RemoveListener(updatePeriodSec, OnFreeAdButtonTimerEndedCallback);
		TimerManager.Instance.RemoveListener(updatePeriodMin, OnUnlimLifeTimerCallback);
	}

	private void NotUnlimLives()
	{
		SwitchToDefaultLife();

		CheckOnFullLifes();
	}

	private void UnlimLives()
	{
		SwitchToUnlimLife();

		// to avoid 1 tick delay from the server when we have 1 more day left for unlimited lives
		unlimLifeTime = TimeSpan.FromSeconds(GameData.Get().PlayerLives.TimeUnlimitedLivesLeft);
		// Days above zero means 24 hours or more. For example, 86400 seconds becomes 23:59:59 and
		// shows as 23:59. Only the Hours and Minutes parts are formatted.
		if (unlimLifeTime.Days > 0)
			unlimLifeTime = unlimLifeTime.Subtract(TimeSpan.FromSeconds(1));

		// set buttons non interactable so user can't user them during session with unlimited lives
		getForFreeBtnInteractable = false;
		purchaseUnlimBtnInteractable = false;

		getForFreeBtn.Interactable = getForFreeBtnInteractable;
		purchaseUnlimLifesBtn.Interactable = purchaseUnlimBtnInteractable;

		timeForUnlimLifeText.text = string.Format(Loc.Get("LIFES_UNLIMITED_TIMER"), unlimLifeTime.Hours, unlimLifeTime.Minutes);
		timeForUnlimLifeTimeText.text = string.Format("{0:D2}:{1:D2}", unlimLifeTime.Hours, unlimLifeTime.Minutes);

		// timer unlim life
		TimerManager.Instance.AddListener(updatePeriodMin, OnUnlimLifeTimerCallback);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// Clicks during the show or hide animation are ignored.
		if (currentStep == AnimState.Finished)
		{
			Hide();
		}
	}

	public void OnGetForFreeBtnClick()
	{
		SFX.ClickMenu();

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			NoInternetConnectionView.Instance.Show();
			return;
		}

		// The canvas drops from 19 to 9 while the confirm screen is up. OnCancelCallback puts it
		// back, and PreviewSetup sets 19 again on the next Show.
		canvas.sortingOrder = 9;

		UIViewManager.Instance.PrepareConfirmView(true,
			Loc.Get("LIFES_FREE_POPUP_MESSAGE"),
			OnConfirmCallback, false, null, OnCancelCallback);

		UIViewManager.Instance.ShowScreen(ScreenType.Confirm);

		Hide();
	}

	private void OnConfirmCallback()
	{
		// This Hide returns at once if the panel is mid-animation or already hidden from the
		// earlier Hide in OnGetForFreeBtnClick.
		Hide();

		if (UIViewManager.Instance.TopScreen.Type == ScreenType.Confirm)
		{
			UIViewManager.Instance.TopScreen.Close();
		}

		// OnRewardedVideoShown is the success path that grants the life.
		AdProxy.Instance.ShowRewardedVideo("DetailedLifePanel", true, OnRewardedVideoShown);
	}

	private void OnCancelCallback()
	{
		canvas.sortingOrder = 19;
	}

	private void OnAdShown()
	{
		UIViewManager.Instance.PrepareConfirmView(
			true,
			Loc.Get("LIFES_FREE_POPUP_MESSAGE_GOT_LIFE"),
			null, true, heartIcon);

		UIViewManager.Instance.ShowScreen(ScreenType.Confirm);
	}

	public void OnPurchaseUnlimLifesBtnClick()
	{
		SFX.ClickMenu();

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			NoInternetConnectionView.Instance.Show();
			return;
		}

		Purchaser.Instance.BuyProduct(PurchaseItem.lives_unlim_24, OnPurchaseFinished);
	}

	private void OnPurchaseFinished(bool result)
	{
		if (result)
		{
			// show timer if user currently has unlimlife
			UnlimLives();
			Hide();
		}
	}

	private void OnRewardedVideoShown()
	{
		// The life is granted first. The message appears later in two stages: at end of frame once
		// UIViewManager is no longer busy, and then 0.5 seconds after that.
		GameData.Get().PlayerLives.GiveFreeLifeForAd();

		// wait till loading animation finished then show panel that reward succesfully got
		GlobalActions.Instance.InvokeWithDelay(() =>
		{	// for some reason if we already get the empty life panel 
			// and show them successfully we still able to get another one
			// so we need to add some delay between them. 0.5 - wait for animation to finish
			// So we not able to earn free panel till user manually click
			// on the current free panel
			GlobalActions.Instance.InvokeWithDelay(() =>
			{
				OnAdShown();
			}, GlobalActions._wait0dot5Second);
			
		}, GlobalActions._waitForEndOfFrame, () =>
		{
			return !UIViewManager.Instance.IsBusy;
		});
	}

	private void CheckOnFullLifes()
	{
		// Only lives below the maximum start the refill countdown.
		bool isBelowMaxLives = GameData.Get().PlayerLives.LivesCount < GameData.Get().PlayerLives.MaxLivesCount;
		if (isBelowMaxLives)
		{
			CheckLifeRefillTimer();
		}
		else
		{
			getForFreeBtnInteractable = false;
			getForFreeBtn.Interactable = getForFreeBtnInteractable;

			string clText = Loc.Get("LIFES_CURRENT_COUNT");
			string res = string.Format(clText, GameData.Get().PlayerLives.LivesCount);

			SetNewLifeMessage(res);
		}

		// The hearts are redrawn in both branches with the current count.
		heartsController.Display(GameData.Get().PlayerLives.LivesCount);
	}

	private void CheckForAdTimer()
	{
		timeLeftToFreeLifeGet = GameData.Get().PlayerLives.TimeLeftToFreeLifeForAdGet;

		bool canGetFreeLife= GameData.Get().PlayerLives.CanGetFreeLifeMethod(timeLeftToFreeLifeGet);

		// get button interactable only if user can get it
		getForFreeBtnInteractable = canGetFreeLife && !GameData.Get().PlayerLives.IsUserHasUnlimitedLives && GameData.Get().PlayerLives.LivesCount < GameData.Get().PlayerLives.MaxLivesCount;
		getForFreeBtn.Interactable = getForFreeBtnInteractable;

		// prepare captions
		bool withTimer = false;

		string freeLifeBtnTxt = string.Empty;

		// current timer is active (no free lifes for ad left)
		if (!canGetFreeLife && !GameData.Get().PlayerLives.IsUserHasUnlimitedLives)
		{
			freeLifeBtnTxt = string.Format(Loc.Get("LIFES_FREE_FOR_AD_TIMER_BTN"), timeLeftToFreeLifeGet.Minutes, timeLeftToFreeLifeGet.Seconds);
			withTimer = true;

			// timer add free life for ad
			TimerManager.Instance.AddListener(updatePeriodSec, OnFreeAdButtonTimerEndedCallback);
		}
		else 
		{
			freeLifeBtnTxt = Loc.Get("LIFES_FREE_FOR_AD_BTN");
			withTimer = false;
		}

		getForFreeBtn.SetCaption(freeLifeBtnTxt, withTimer);
	}

	private void CheckIAPs()
	{
		// Buying is offered only when unlimited lives are not already active.
		purchaseUnlimBtnInteractable = !GameData.Get().PlayerLives.IsUserHasUnlimitedLives;
		purchaseUnlimLifesBtn.Interactable = purchaseUnlimBtnInteractable;
	}

	private void CheckLifeRefillTimer()
	{
		// timer to refill lifes not reach full count 
		double timeLeft = GameData.Get().PlayerLives.LifeRefillTimer;
		// The refill value is read as seconds; for example, 125 becomes 2 minutes and 5 seconds in
		// the message.
		refillLifeTime = TimeSpan.FromSeconds(timeLeft);
		string clText = RefillTimeMessage(refillLifeTime);

		// timer
		TimerManager.Instance.AddListener(updatePeriodSec, OnRefillTimerEndedCallback);

		SetNewLifeMessage(clText);
	}

	private void SetNewLifeMessage(string message)
	{
		timeForNewLifeText.text = message;
	}

	private string RefillTimeMessage(TimeSpan refillTime)
	{
		// The arguments fill the localized format in order: the current count, the maximum, then
		// the minutes and seconds left.
		return string.Format(Loc.Get("LIFES_CURRENT_COUNT_TIMER"), GameData.Get().PlayerLives.LivesCount, GameData.Get().PlayerLives.MaxLivesCount, refillTime.Minutes, refillLifeTime.Seconds);
	}

	private void OnRefillTimerEndedCallback(float delta)
	{
		// decrease refill lifecount time
		refillLifeTime = refillLifeTime.Subtract(TimeSpan.FromSeconds(delta));

		// refill timer end
		if (refillLifeTime.TotalSeconds <= 0)
		{
			TimerManager.Instance.RemoveListener(updatePeriodSec, OnRefillTimerEndedCallback);

			CheckOnFullLifes();
		}
		else
		{
			SetNewLifeMessage(RefillTimeMessage(refillLifeTime));
		}
	}

	private void OnFreeAdButtonTimerEndedCallback(float delta)
	{
		timeLeftToFreeLifeGet = timeLeftToFreeLifeGet.Subtract(TimeSpan.FromSeconds(delta));

		string freeLifeBtnTxt = string.Empty;
		bool withTimer = false;

		// When the cooldown ends, CheckForAdTimer re-reads GameData to set the button and caption,
		// and it adds the listener again if another cooldown is active.
		if (timeLeftToFreeLifeGet.TotalSeconds <= 0)
		{
			TimerManager.Instance.RemoveListener(updatePeriodSec, OnFreeAdButtonTimerEndedCallback);

			// now user can get new right for new free life for ad
			CheckForAdTimer();
		}
		else 
		{
			freeLifeBtnTxt = string.Format(Loc.Get("LIFES_FREE_FOR_AD_TIMER_BTN"), timeLeftToFreeLifeGet.Minutes, timeLeftToFreeLifeGet.Seconds);
			withTimer = true;

			getForFreeBtn.SetCaption(freeLifeBtnTxt, withTimer);
		}
	}

	private void OnUnlimLifeTimerCallback(float delta)
	{
		unlimLifeTime = unlimLifeTime.Subtract(TimeSpan.FromSeconds(delta));

		if (unlimLifeTime.TotalSeconds <= 0)
		{
			TimerManager.Instance.RemoveListener(updatePeriodMin, OnUnlimLifeTimerCallback);

			// Once unlimited time runs out the panel switches in place to the normal lives view
			// without closing, and its buttons are worked out again.
			NotUnlimLives();
			CheckForAdTimer();
			CheckIAPs();
		}
		else
		{
			timeForUnlimLifeText.text = string.Format(Loc.Get("LIFES_UNLIMITED_TIMER"), unlimLifeTime.Hours, unlimLifeTime.Minutes);
			timeForUnlimLifeTimeText.text = string.Format("{0:D2}:{1:D2}", unlimLifeTime.Hours, unlimLifeTime.Minutes);
		}
	}

	private void SetProperLayoutGroupForButtons()
	{
		float aspectRatio = Camera.main.aspect;
		// A screen narrower than Constants.kAspectRatio_9_16 (width over height) stacks the
		// buttons vertically with spacing 30; a wider one uses a horizontal row. DestroyImmediate
		// removes the old group within this call, before the other group is added to buttonsRoot.
		if (aspectRatio < Constants.kAspectRatio_9_16)
		{
			if (hLGroup != null)
				DestroyImmediate(hLGroup);

			if (vLGroup == null)
			{
				vLGroup = buttonsRoot.AddComponent<VerticalLayoutGroup>();
				vLGroup.spacing = 30;
			}
		}
		else
		{
			if (vLGroup != null)
				DestroyImmediate(vLGroup);

			if (hLGroup == null)
			{
				hLGroup = buttonsRoot.AddComponent<HorizontalLayoutGroup>();
			}
		}
	}

	private void ShowUnlimLifeRoot()
	{
		unlimLifeRoot.SetActive(true);
	}

	private void ShowDefaultLifeRoot()
	{
		defaultLifeRoot.SetActive(true);
	}

	private void HideUnlimLifeRoot()
	{
		unlimLifeRoot.SetActive(false);
	}

	private void HideDefaultLifeRoot()
	{
		defaultLifeRoot.SetActive(false);
	}

	/// <summary>
	/// Exactly one of the two roots is active after either switch.
	/// </summary>
	private void SwitchToUnlimLife()
	{
		ShowUnlimLifeRoot();
		HideDefaultLifeRoot();
	}

	private void SwitchToDefaultLife()
	{
		ShowDefaultLifeRoot();
		HideUnlimLifeRoot();
	}
}
