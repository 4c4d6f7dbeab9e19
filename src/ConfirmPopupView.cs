using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks the player to confirm an action. The message, callbacks and options are the ones stored
/// by UIViewManager.PrepareConfirmView, read when the popup is shown.
/// </summary>
public class ConfirmPopupView : BasePopupView
{
    public delegate void ConfirmActionMethod();

    [SerializeField]
    private Text m_MessageText = null;

    [SerializeField]
    private GameObject m_CancelButton = null;

    [SerializeField]
    private Image m_Icon = null;

    private ConfirmActionMethod m_ConfirmAction;
    private ConfirmActionMethod m_CancelAction;
    private bool m_IsShouldBeClosed = true;

    public override ScreenType Type { get { return ScreenType.Confirm; } }

    /// <summary>
    /// The callbacks are copied here, so a later PrepareConfirmView does not change this popup.
    /// </summary>
    protected override void PreviewSetup()
    {
        base.PreviewSetup();

        UIViewManager manager = UIViewManager.Instance;
        manager.LastConfirm = this;

        m_MessageText.text = manager.ConfirmMessage;
        m_ConfirmAction = manager.ConfirmAction;
        m_CancelAction = manager.CancelAction;
        m_IsShouldBeClosed = manager.IsConfirmPopupShouldBeClosed;

        m_CancelButton.SetActive(!manager.IsConfirmPopupWithSingleButton);

        // The icon shows only when one was given.
        m_Icon.gameObject.SetActive(manager.ConfirmIcon != null);
        m_Icon.sprite = manager.ConfirmIcon;
    }

    /// <summary>
    /// Runs the confirm action; the popup closes afterwards only when it was prepared to.
    /// </summary>
    public void DoConfirm()
    {
        SFX.ClickMenu();
        SetEnabled(false);

        if (m_ConfirmAction != null)
            m_ConfirmAction();

        if (m_IsShouldBeClosed)
            Close();
    }

    public void DoCancel()
    {
        SFX.ClickMenu();
        SetEnabled(false);

        if (m_CancelAction != null)
            m_CancelAction();

        Close();
    }

    /// <summary>
    /// The back key cancels.
    /// </summary>
    public override void SafeClose()
    {
        DoCancel();
    }
}
