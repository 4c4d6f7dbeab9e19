using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Base of every screen kept on UIViewManager's stack. Showing and hiding each take a short
/// transition that ends on a later frame and runs on real time, so it also finishes while
/// Time.timeScale is 0 (the Pause popup).
/// </summary>
public abstract class BasePopupView : MonoBehaviour
{
    [SerializeField]
    private bool m_IsPersistent = false;

    /// <summary>
    /// Length of the show and hide transitions, in real seconds.
    /// </summary>
    [SerializeField]
    private float m_TransitionTime = 0.25f;

    public abstract ScreenType Type { get; }

    /// <summary>
    /// Hiding a persistent screen clears the whole stack (UIViewManager.HideScreen).
    /// </summary>
    public bool IsPersistent
    {
        get { return m_IsPersistent; }
    }

    /// <summary>
    /// Activates the screen and prepares it at once; OnShowAnimationEnd and then the callback run
    /// when the transition ends.
    /// </summary>
    public virtual void Show(UnityAction callback = null)
    {
        gameObject.SetActive(true);

        PreviewSetup();

        StartCoroutine(TransitionRoutine(true, callback));
    }

    /// <summary>
    /// The screen is deactivated when the transition ends, before OnHideAnimationEnd and the
    /// callback.
    /// </summary>
    public virtual void Hide(UnityAction callback = null)
    {
        StartCoroutine(TransitionRoutine(false, callback));
    }

    public virtual void Close()
    {
        UIViewManager.Instance.HideScreen(gameObject);
    }

    /// <summary>
    /// The back key's action.
    /// </summary>
    public virtual void SafeClose()
    {
        Close();
    }

    /// <summary>
    /// Turns the screen's own buttons on or off.
    /// </summary>
    public void SetEnabled(bool isEnabled)
    {
        foreach (Button button in GetComponentsInChildren<Button>())
        {
            button.interactable = isEnabled;
        }
    }

    public virtual void OnScreenOrientationChanged(DeviceOrientation orientation)
    {
    }

    protected virtual void PreviewSetup()
    {
    }

    protected virtual void OnShowAnimationEnd()
    {
    }

    protected virtual void OnHideAnimationEnd()
    {
    }

    private IEnumerator TransitionRoutine(bool isShowing, UnityAction callback)
    {
        yield return new WaitForSecondsRealtime(m_TransitionTime);

        if (isShowing)
        {
            OnShowAnimationEnd();
        }
        else
        {
            gameObject.SetActive(false);
            OnHideAnimationEnd();
        }

        if (callback != null)
            callback();
    }
}
