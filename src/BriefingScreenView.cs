using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Shows the level about to start and its play button. A newly unlocked booster is announced by
/// the NewBooster popup before the level starts; a new obstacle is shown here.
/// </summary>
public class BriefingScreenView : BasePopupView
{
    [SerializeField]
    private Text m_LevelLabel = null;

    [SerializeField]
    private GridPreviewImage m_Preview = null;

    [SerializeField]
    private GameObject m_ObstaclePanel = null;

    [SerializeField]
    private Image m_ObstacleImage = null;

    [SerializeField]
    private Text m_ObstacleText = null;

    public override ScreenType Type { get { return ScreenType.Briefing; } }

    protected override void PreviewSetup()
    {
        base.PreviewSetup();

        GameMap map = GameData.Get().GetCurrentMap(true);

        // The label's text is the format string, with {0} for the one-based level number.
        m_LevelLabel.text = string.Format(m_LevelLabel.text, GameData.CurrentLevelId + 1);
        m_Preview.setMap(map, null);

        bool hasNewObstacle = BriefingTutorialManager.Instance.HasNewObstacle(map);
        m_ObstaclePanel.SetActive(hasNewObstacle);
        if (hasNewObstacle)
        {
            m_ObstacleImage.sprite = BriefingTutorialManager.Instance.GetObstacleSprite();
            m_ObstacleImage.transform.localScale = BriefingTutorialManager.Instance.GetObstacleSize();
            m_ObstacleText.text = Loc.Get(BriefingTutorialManager.Instance.GetObstaclesDescription());
        }
    }

    /// <summary>
    /// Bound to the play button. A new obstacle counts as seen once its level is played.
    /// </summary>
    public void DoPlay()
    {
        SFX.ClickMenu();
        SetEnabled(false);

        if (m_ObstaclePanel.activeSelf)
            BriefingTutorialManager.Instance.RegisterNewObstacle();

        if (BriefingTutorialManager.Instance.HasNewBooster())
            UIViewManager.Instance.ShowScreen(ScreenType.NewBooster);
        else
            DoStartLevelRoutine();
    }

    /// <summary>
    /// A briefing opened by the debriefing's Next has already moved GameData.CurrentLevelId on, so
    /// closing it goes back to the map, as the debriefing's Main menu does.
    /// </summary>
    public override void Close()
    {
        if (!UIViewManager.Instance.Contains(ScreenType.Debriefing))
        {
            base.Close();
            return;
        }

        UIViewManager.DoReturnToMainMenu();
        StatsPanelView.Instance.Show();
    }

    /// <summary>
    /// Starts GameData.CurrentLevelId: one life is spent (a win gives it back), the HUD is shown and keeps
    /// counting it while the level is played, the popup stack is cleared and the game scene loads.
    /// </summary>
    public static void DoStartLevelRoutine()
    {
        GameData.Get().PlayerLives.SpendLife(1);

        StatsPanelView.ShowExtraLife = true;
        StatsPanelView.Instance.Show();
        StatsPanelView.Instance.UpdateLivesInfo();

        UIViewManager.Instance.Clear();

        SceneManager.LoadScene(Constants.SceneNames.InGame.ToString());
    }
}
