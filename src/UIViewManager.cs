/*
 * Keeps a stack of popup views and runs their show and hide transitions one at a time. A request
 * by type runs a coroutine that instantiates the prefab registered in m_AvailScreens and hands it
 * to ShowScreen. ShowScreen pushes it and hides the previous top; that hide's callback, OnHide,
 * shows the new top, and OnShow ends the transition. While a transition runs, IsBusy is set, which
 * also makes the fader opaque and disables input, and show or hide requests made in that time are
 * ignored. Awake publishes the single instance through Instance, and OnDestroy clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIViewManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake and reset to null in OnDestroy, so Instance returns null outside that
    /// span.
    /// </summary>
    private static UIViewManager _instance = null;

    public GameObject loadBarPrefab;

    /// <summary>
    /// Index 0 is the bottom of the stack and the last element is the top, the screen left shown
    /// after a transition.
    /// </summary>
    private List<BasePopupView> m_UIScreenStack = null;

    [SerializeField]
    private UIScreensList m_AvailScreens = null;

    /// <summary>
    /// When true, a non-persistent screen closed by HideScreen is destroyed once its hide finishes;
    /// when false it is only taken off the stack.
    /// </summary>
    [SerializeField]
    private bool m_AllowScreenDuplicates = true;

    [SerializeField]
    private bool m_AllowAsyncShowing = false;

    private int m_PersistentCount = 0;

    /// <summary>
    /// Screen queued by HideScreen for OnHide to destroy when the hide transition completes.
    /// </summary>
    private GameObject m_DestroyAfterHideObj = null;

    private bool m_IsBusy = false;

    private GameObject m_loadBar = null;

    [SerializeField]
    private Image m_FaderBack = null;

    #region [Variables]
    private ScreenType LastAttemptToShow { get; set; }
    public ConfirmPopupView LastConfirm { get; set; }

    public string ConfirmMessage { get; set; }
    public bool HideCancel { get; set; }
    public ConfirmPopupView.ConfirmActionMethod ConfirmAction { get; set; }
    public ConfirmPopupView.ConfirmActionMethod CancelAction { get; set; }
    public bool IsConfirmPopupShouldBeClosed { get; set; }
    public bool IsConfirmPopupWithSingleButton { get; set; }
    public Sprite ConfirmIcon { get; set; }
    #endregion

    /// <summary>
    /// Resolved lazily and cached: reuses LoadingBarViewPopups.InstancePopup when one exists,
    /// otherwise instantiates loadBarPrefab as a child of this manager.
    /// </summary>
    private GameObject LoadingBar
    {
        get
        {
            if (m_loadBar == null)
            {
                if (LoadingBarViewPopups.InstancePopup != null)
                {
                    m_loadBar = LoadingBarViewPopups.InstancePopup.gameObject;
                }
                else
                {
                    m_loadBar = Instantiate(loadBarPrefab, transform);
                }
            }

            return m_loadBar;
        }
    }

    public int Count
    {
        // Guarded so it reads 0 before Awake has created the list.
        get { return (m_UIScreenStack == null) ? 0 : m_UIScreenStack.Count; }
    }

    private int PersistentCount
    {
        get { return m_PersistentCount; }
    }

    public BasePopupView TopScreen
    {
        get { return GetTopScreen(); }
    }

    private BasePopupView PrevScreen
    {
        get { return GetPrevScreen(); }
    }

    public static UIViewManager Instance
    {
        get { return _instance; }
    }

    public bool IsBusy
    {
        get { return m_IsBusy; }
        // The setter also drives the fader and InputManager, so the flag has to be changed through
        // this property for input and the fader to stay in step with it.
        private set
        {
            m_IsBusy = value;

            UpdateFaderVisibility(value);

            if (value)
            {
                InputManager.Instance.DisableInput();
            }
            else
            {
                InputManager.Instance.EnableInput();
            }
        }
    }

    /// <summary>
    /// Only the alpha changes, so the tint set on the Image is kept.
    /// </summary>
    public void UpdateFaderVisibility(bool isVisible)
    {
        var c = m_FaderBack.color;

        c.a = (isVisible) ? 1.0f : 0.0f;

        m_FaderBack.color = c;
    }

    public void ShowLoadingBar()
    {
        if(LoadingBar != null)
        {
            var loadingBarComp = LoadingBar.GetComponent<LoadingBarViewPopups>();
            loadingBarComp.Show();
        }
    }
    public void HideLoadingBar()
    {
        if (LoadingBar != null)
        {
            var loadingBarComp = LoadingBar.GetComponent<LoadingBarViewPopups>();
            loadingBarComp.Hide();
        }
    }

    public static DeviceOrientation UIOrientation { get; private set; }

    public static string MainMenu
    {
        get { return "MapScene"; }
    }

    /// <summary>
    /// The stack has to exist before any request arrives. m_IsBusy is written directly so that
    /// neither input nor the fader is touched during startup.
    /// </summary>
    private void Awake()
    {
        _instance = this;

        m_UIScreenStack = new List<BasePopupView>();

        m_IsBusy = false;

        IsConfirmPopupShouldBeClosed = true;

        StatsPanelView.Instance.UpdateAllInfo();
        NoInternetConnectionView.Instance.ForceHide();
    }

    /// <summary>
    /// Returns null when no prefab is registered for the type. SetParent keeps world values by
    /// default, so the copy's anchored position, size offset and local scale are reset afterwards.
    /// </summary>
    private GameObject InstantiateAndSetup(ScreenType type, Transform parent)
    {
        Debug.Log(string.Format("[UIViewManager::InstantiateAndSetup]. Inst type: {0}", type));

        GameObject popupBase = m_AvailScreens.GetByType(type);
        GameObject result = null;

        if (popupBase != null)
        {
            result = Instantiate(popupBase);

            result.transform.SetParent(parent);
            (result.transform as RectTransform).anchoredPosition = Vector2.zero;
            (result.transform as RectTransform).sizeDelta = Vector2.zero;
            result.transform.localScale = Vector3.one;
        }

        Debug.Log("[UIViewManager::InstantiateAndSetup]. Result: " + result);

        AdditionalSetup(result, type);

        return result;
    }

    private void AdditionalSetup(GameObject popup, ScreenType type)
    {
        if (popup == null) return;

        switch (type)
        {
            case ScreenType.Pause:
                // For Pause and Fail, the restart button found by tag is registered with
                // InputManager, passing whether the player's lives count is non-zero.
                InputManager.Instance.AddButtonToDisabledList(GameObject.FindGameObjectWithTag("PausePopup_RestartButton"), (GameData.Get().PlayerLives.LivesCount != 0));
                break;
            case ScreenType.Fail:
                InputManager.Instance.AddButtonToDisabledList(GameObject.FindGameObjectWithTag("FailPopup_RestartButton"), (GameData.Get().PlayerLives.LivesCount != 0));
                break;
            default:
                break;
        }

        return;
    }

    void OnDestroy()
    {
        // Clear also releases IsBusy, which re-enables input through InputManager.
        Clear();

        _instance = null;

        StopAllCoroutines();
    }

    private void OnShow()
    {
        IsBusy = false;
    }

    /// <summary>
    /// Runs when a hide completes. It destroys a screen queued by HideScreen and then shows
    /// whatever is now on top; with an empty stack it ends the transition at once.
    /// </summary>
    private void OnHide()
    {
        Debug.Log(string.Format("[UIViewManager::OnHide]. Enter"));

        if (m_DestroyAfterHideObj != null)
        {
            Debug.Log(string.Format("[UIViewManager::OnHide]. Destroy screen: {0}", m_DestroyAfterHideObj));
            Destroy(m_DestroyAfterHideObj);
        }

        if (TopScreen != null)
            TopScreen.Show(OnShow);
        else
            OnShow();
    }

    private IEnumerator ShowScreenRoutine(ScreenType type, Transform parent)
    {
        yield return GlobalActions._waitForEndOfFrame;

        var go = InstantiateAndSetup(type, parent);

        yield return GlobalActions._waitForEndOfFrame;

        // Another request may have started a transition meanwhile; ShowScreen then refuses this
        // screen, so it is not left in the scene outside the stack.
        if (go != null && IsBusy)
        {
            Destroy(go);
            yield break;
        }

        ShowScreen(go);
    }

    private IEnumerator DeviceOrientationChecker(float period)
    {
        Debug.Log(string.Format("[UIViewManager::DeviceOrientationChecker] Entry time: {0}", Time.realtimeSinceStartup));

        float endTime;

        while (true)
        {
            switch (Input.deviceOrientation)
            {
                case DeviceOrientation.Unknown:
                case DeviceOrientation.FaceUp:
                case DeviceOrientation.FaceDown:
                    break;

                default:
                    if (UIOrientation != Input.deviceOrientation)
                    {
                        UIOrientation = Input.deviceOrientation;

                        OrientationChanged(UIOrientation);
                    }
                    break;
            }

            endTime = Time.realtimeSinceStartup + period;

            while (Time.realtimeSinceStartup < endTime)
                yield return GlobalActions._waitForEndOfFrame;
        }
    }

    private void OrientationChanged(DeviceOrientation orientation)
    {
        foreach (BasePopupView view in m_UIScreenStack)
        {
            view.OnScreenOrientationChanged(orientation);
        }
    }

    /// <summary>
    /// The new screen is shown from OnHide, not here. Example: pushing Shop onto [MainUI] gives
    /// [MainUI, Shop]; MainUI hides, OnHide shows Shop, and OnShow clears IsBusy. With no previous
    /// screen, OnHide runs directly.
    /// </summary>
    public void ShowScreen(GameObject screen)
    {
        if (screen == null || IsBusy) return;

        IsBusy = true;

        BasePopupView viewScript = screen.GetComponent<BasePopupView>();

        // Setting IsBusy has just made the fader opaque; screen types in _cantBeFaded clear it
        // again, while input stays disabled.
        foreach (var s in _cantBeFaded)
        {
            if (s == viewScript.Type)
            {
                UpdateFaderVisibility(false);
                break;
            }
        }

        Debug.Log(string.Format("[UIViewManager::ShowScreen]. Show screen: {0}", viewScript));

        if (viewScript != null)
        {
            m_UIScreenStack.Add(viewScript);

            if (PrevScreen != null)
                PrevScreen.Hide(OnHide);
            else
                OnHide();

            Debug.Log(this);
        }
    }

    /// <summary>
    /// Only the top screen can be hidden. A persistent screen hides with no callback and the whole
    /// stack is cleared; any other screen is popped, and OnHide then shows the one below it.
    /// </summary>
    public void HideScreen(GameObject screen)
    {
        if (IsBusy) return;

        BasePopupView viewScript = screen.GetComponent<BasePopupView>();

        Debug.Log("[UIViewManager::HideScreen]. Of typ: " + viewScript);

        if (viewScript != null)
        {
            if (viewScript != TopScreen)
            {
                Debug.Log(viewScript + " is not on top of screens stack!");
                return;
            }

            if (viewScript.IsPersistent)
            {
                viewScript.Hide(null);

                Clear();
            }
            else
            {
                if (m_AllowScreenDuplicates)
                    m_DestroyAfterHideObj = screen;

                m_UIScreenStack.Remove(viewScript);

                viewScript.Hide(OnHide);

                // Only this transition ends in OnHide and OnShow; the persistent one above has
                // already released the stack through Clear.
                IsBusy = true;
            }

            // As in ShowScreen, screen types in _cantBeFaded leave the fader transparent.
            foreach (var s in _cantBeFaded)
            {
                if (s == viewScript.Type)
                {
                    UpdateFaderVisibility(false);
                    break;
                }
            }

            Debug.Log(this);
        }
    }

    /// <summary>
    /// The screen is parented under this manager. LastAttemptToShow is recorded only for requests
    /// made while the manager is not busy.
    /// </summary>
    public void ShowScreen(ScreenType type)
    {
        if (IsBusy) return;

        LastAttemptToShow = type;
        StartCoroutine(ShowScreenRoutine(type, transform));
    }

    /// <summary>
    /// Empties the stack without hiding or destroying the views in it, and releases IsBusy if it
    /// was set.
    /// </summary>
    public void Clear()
    {
        m_UIScreenStack.Clear();

        if (IsBusy) IsBusy = false;
    }

    #region [Helper methods]
    /// <summary>
    /// With [MainUI, Pause, Confirm] on the stack, this returns Confirm and GetPrevScreen returns
    /// Pause.
    /// </summary>
    private BasePopupView GetTopScreen()
    {
        if (m_UIScreenStack != null && m_UIScreenStack.Count > 0)
        {
            return m_UIScreenStack[Count - 1];
        }
        else
        {
            return null;
        }
    }

    private BasePopupView GetPrevScreen()
    {
        if (m_UIScreenStack != null && m_UIScreenStack.Count > 1)
        {
            return m_UIScreenStack[Count - 2];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Screen types that leave the fader transparent when they are shown or hidden.
    /// </summary>
    private static readonly List<ScreenType> _cantBeFaded = new List<ScreenType>()
    {
        ScreenType.MainUI, ScreenType.IngameUI, ScreenType.None 
    }; 

    public bool Contains(ScreenType type)
    {
        return (GetScreenOfType(type) != null);
    }

    /// <summary>
    /// List.Find returns the match nearest the bottom when a type appears more than once.
    /// </summary>
    private BasePopupView GetScreenOfType(ScreenType type)
    {
        if (m_UIScreenStack != null && m_UIScreenStack.Count > 0)
        {
            return m_UIScreenStack.Find(x => x.Type.Equals(type));
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Lists screens from the bottom, at index 0, to the top.
    /// </summary>
    public override string ToString()
    {
        string result = "[UIViewManager] \n";

        for (int i = 0; i < m_UIScreenStack.Count; i++)
            result += string.Format("Screen: {0}. Index: {1} \n", m_UIScreenStack[i], i);

        return result;
    }
    #endregion

    #region [Scene controlling]
    /// <summary>
    /// Single mode closes every currently loaded scene before loading the scene named by MainMenu.
    /// </summary>
    public static void DoReturnToMainMenu()
    {
        SceneManager.LoadScene(MainMenu, LoadSceneMode.Single);
    }
    #endregion

    public void CloseTopScreen()
    {
        if (!CanCloseScreen()) return;

        TopScreen.SafeClose();
    }

    /// <summary>
    /// The bottom screen can't be closed: [MainUI] alone gives false, while [MainUI, Pause] gives
    /// true.
    /// </summary>
    public bool CanCloseScreen()
    {
        return (Count > 1);
    }

    public bool IsMapUiOnTop => (TopScreen != null && TopScreen.Type == ScreenType.MainUI);

    /// <summary>
    /// Stores values in the public properties for a confirm popup to read. Every property is
    /// overwritten, so optional arguments left out reset the callbacks, icon and single-button flag
    /// from the previous call.
    /// </summary>
    public void PrepareConfirmView(bool isShouldBeClosed, string msg, ConfirmPopupView.ConfirmActionMethod confirmCallback = null, bool isSingleButton = false, Sprite icon = null, ConfirmPopupView.ConfirmActionMethod cancelCallback = null)
    {
        IsConfirmPopupShouldBeClosed = isShouldBeClosed;
        ConfirmMessage = msg;
        ConfirmAction = confirmCallback;
        CancelAction = cancelCallback;
        IsConfirmPopupWithSingleButton = isSingleButton;
        ConfirmIcon = icon;
    }
} 
