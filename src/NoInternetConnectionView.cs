using UnityEngine;

/// <summary>
/// Overlay telling the player there is no internet connection, kept across scenes. It is not a
/// screen of UIViewManager's stack.
/// </summary>
public class NoInternetConnectionView : MonoBehaviour
{
    public static NoInternetConnectionView Instance { get; private set; }

    [SerializeField]
    private GameObject m_Panel = null;

    /// <summary>
    /// A copy loaded with a later scene gives way to the kept instance.
    /// </summary>
    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(transform.root);
    }

    private void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    public void Show()
    {
        m_Panel.SetActive(true);
    }

    /// <summary>
    /// Hides at once, without a click sound.
    /// </summary>
    public void ForceHide()
    {
        m_Panel.SetActive(false);
    }

    /// <summary>
    /// Bound to the overlay's close button.
    /// </summary>
    public void OnCloseClick()
    {
        SFX.ClickMenu();
        ForceHide();
    }
}
