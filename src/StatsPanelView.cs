using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD of lives, carrots and total score, kept across scenes. Tapping the lives opens the
/// detailed lives panel.
/// </summary>
public class StatsPanelView : MonoBehaviour
{
    private const float kCarrotFlyTime = 0.5f;

    /// <summary>
    /// While a level is played its life is already spent; this shows it still counted.
    /// </summary>
    public static bool ShowExtraLife = false;

    public static StatsPanelView Instance { get; private set; }

    [SerializeField]
    private GameObject m_Panel = null;

    [SerializeField]
    private Text m_LivesText = null;

    [SerializeField]
    private Text m_CarrotsText = null;

    [SerializeField]
    private Text m_ScoreText = null;

    [SerializeField]
    private GameObject m_CarrotIcon = null;

    [SerializeField]
    private PlayerLifeView m_LifeView = null;

    private bool m_IsUpdatePending = false;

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
        TimerManager.Instance.AddListener(1f, OnLivesTimer);
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
            TimerManager.Instance.RemoveListener(1f, OnLivesTimer);
        }
    }

    /// <summary>
    /// Once a second the lives follow time: the count, unlimited lives ending and the refill.
    /// </summary>
    private void OnLivesTimer(float elapsed)
    {
        UpdateLivesInfo();
    }

    /// <summary>
    /// Carries out a refresh asked for by UpdateAllInfo.
    /// </summary>
    private void Update()
    {
        if (!m_IsUpdatePending)
            return;

        m_IsUpdatePending = false;

        GameData.Get().OnCarrotsChanged = UpdateCarrotsInfo;

        UpdateLivesInfo();
        UpdateScoreInfo();
        UpdateCarrotsInfo();
    }

    public void Show()
    {
        m_Panel.SetActive(true);
    }

    public void Hide()
    {
        m_Panel.SetActive(false);
    }

    /// <summary>
    /// Refreshes every value on the next frame. GameData's constructor calls this while
    /// GameData.Get() is still building the instance, so nothing is read here.
    /// </summary>
    public void UpdateAllInfo()
    {
        m_IsUpdatePending = true;
    }

    public void UpdateLivesInfo()
    {
        LivesManager lives = GameData.Get().PlayerLives;

        if (lives.IsUserHasUnlimitedLives)
            m_LivesText.text = "\u221E";
        else
            m_LivesText.text = (lives.LivesCount + (ShowExtraLife ? 1 : 0)).ToString();

        m_LifeView.Setup(lives.NormalizedRefill);
    }

    public void UpdateScoreInfo()
    {
        m_ScoreText.text = GameData.Get().GetTotalScore().ToString();
    }

    public void UpdateCarrotsInfo()
    {
        m_CarrotsText.text = GameData.Get().Carrots.ToString();
    }

    /// <summary>
    /// A carrot flies from the carrots counter to the target (the booster they were spent on).
    /// </summary>
    public void DoCarrotAnimation(GameObject target)
    {
        UpdateCarrotsInfo();

        GameObject carrot = Instantiate(m_CarrotIcon, target.transform);
        carrot.transform.position = m_CarrotIcon.transform.position;
        carrot.transform.DOLocalMove(Vector3.zero, kCarrotFlyTime).OnComplete(() => { Destroy(carrot); });
    }

    /// <summary>
    /// Bound to the lives button.
    /// </summary>
    public void OnLivesClick()
    {
        SFX.ClickMenu();
        DetailedLifePanelView.Instance.Show();
    }
}
