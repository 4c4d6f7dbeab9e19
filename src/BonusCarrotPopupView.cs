using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown after a win when score carrots are earned: pays every carrot the total score has reached
/// and shows how many.
/// </summary>
public class BonusCarrotPopupView : BasePopupView
{
    [SerializeField]
    private Text m_CarrotsLabel = null;

    public override ScreenType Type { get { return ScreenType.BonusCarrot; } }

    /// <summary>
    /// GameData.IsScoreCarrotEarned, which opens this popup, stays true until the BonusCarrot
    /// tutorial step is completed, so the step is registered here, before paying.
    /// </summary>
    protected override void PreviewSetup()
    {
        base.PreviewSetup();

        if (TutorialManager.Instance != null)
        {
            TutorialManager.Instance.RegisterStep(TutorialStep.BonusCarrot, stepOneTime: true);
        }

        int carrots = GameData.Get().UpdateScoreCarrotEarned();
        m_CarrotsLabel.text = string.Format("+{0}", carrots);

        StatsPanelView.Instance.UpdateCarrotsInfo();
    }

    /// <summary>
    /// Bound to the OK button.
    /// </summary>
    public void DoClose()
    {
        SFX.ClickMenu();
        SetEnabled(false);
        Close();
    }
}
