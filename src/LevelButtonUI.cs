using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One level button of a map block (tagged "LevelButton"). It shows the one-based level number and
/// the best stars, and opens the briefing of an unlocked level.
/// </summary>
public class LevelButtonUI : MonoBehaviour
{
    [SerializeField]
    private Button m_Button = null;

    [SerializeField]
    private Text m_NumberText = null;

    [SerializeField]
    private BaseImageDisplayController m_Stars = null;

    private int m_LevelId = 0;

    private bool IsUnlocked
    {
        get { return m_LevelId <= GameData.Get().lastUnlockLevelId; }
    }

    public void Init(int levelId)
    {
        m_LevelId = levelId;
        m_NumberText.text = (levelId + 1).ToString();

        UpdateIfUnlocked();
    }

    public void UpdateIfUnlocked()
    {
        m_Button.interactable = IsUnlocked;

        LevelStat stat = GameData.Get().GetLevelStat(m_LevelId);
        m_Stars.Display(stat == null ? 0 : stat.BestStars);
    }

    /// <summary>
    /// Bound to the button. A locked level does nothing. Without a life (and without unlimited
    /// lives) the no-lives screen opens instead of the briefing.
    /// </summary>
    public void OnClick()
    {
        if (!IsUnlocked)
            return;

        SFX.ClickMenu();

        MapManager.Instance.OnLevelButtonClick(m_LevelId);

        GameData.CurrentLevelId = m_LevelId;
        GameData.Get().lastOpenedLevelId = m_LevelId;
        GameData.Get().Save();

        if (!GameData.Get().PlayerLives.IsUserHasUnlimitedLives && !GameData.Get().PlayerLives.IsGotLives)
            UIViewManager.Instance.ShowScreen(ScreenType.NoLives);
        else
            UIViewManager.Instance.ShowScreen(ScreenType.Briefing);
    }
}
