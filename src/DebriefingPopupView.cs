/*
 * Shows the level-complete popup. PreviewSetup reads stars and score from GameData, grants the win
 * and carrot bonuses, and fills the labels. After the show animation, an interstitial may play,
 * the stars are displayed, and FixedUpdate counts the score label up to the level score. When the
 * count-up ends, the stats panel is refreshed, the bonus carrot screen may open, and input is
 * re-enabled. The buttons lead to restart (with lives checks), the next level or the main menu.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using System.Collections.Generic;

public class DebriefingPopupView : BasePopupView
{
    public override ScreenType Type
    {
        get { return ScreenType.Debriefing; }
    }

    private float StarAnimateLength
    {
        get
        {
            return 1;
        }
    }

    private int LevelScore
    {
        get { return m_LevelScore; }
        set { m_LevelScore = value; }
    }
    /// <summary>
    /// Dividing by 1.5 makes the count-up last about 1.5 seconds whatever the score: for a score of
    /// 3000 this gives 2000 points per second, and MoveTowards advances 2000 × fixedDeltaTime each
    /// step.
    /// </summary>
    private int PtsPerSecond
    {
        get { return Mathf.FloorToInt(LevelScore/1.5f); }
    }

    private int EarnedStarsCount
    {
        get { return m_EarnedStarsCount; }
        set { m_EarnedStarsCount = value; }
    }

    [SerializeField]
    private GameObject m_CarrotsPanel = null;
    [SerializeField]
    private Text m_ScoreLabel = null;
    [SerializeField]
    private Text m_LevelLabel = null;
    [SerializeField]
    private Text m_MovesSinceStartLabel = null;
    [SerializeField]
    private Text m_BonusCarrotLabel = null;

    [SerializeField]
    private Button m_ButtonNext = null;
    [SerializeField]
    private Button m_ButtonRestart = null;
    [SerializeField]
    private ParticleSystem m_VolcanoParticles = null;

    [SerializeField]
    private StarsDisplay starsDisplay = null;

    private float m_AnimScore = 0;
    private bool m_IsScoreAnimated = false;

    private bool m_IsAdWasShown = false;
    /// <summary>
    /// Set once the count-up finishes and never cleared here, so later showings of this instance
    /// jump straight to the full score.
    /// </summary>
    private bool m_IsScoreAnimationWasShown = false;

    private int m_LevelScore = 0;

    private int m_EarnedStarsCount = 0;
    private bool m_IsAnimationStarted = false;

    private void UpdateScoreLabel()
    {
        m_ScoreLabel.text = string.Format("{0:########}", Mathf.FloorToInt(m_AnimScore));
    }

    private void FixedUpdate()
    {
        if(m_IsAnimationStarted)
        {
            // The count-up runs only after OnShowAnimationEnd has set both start flags.
            // OnHideAnimationEnd clears m_IsScoreAnimated, which stops it.
            if(m_IsScoreAnimated && m_IsScoreAnimationWasShown == false)
            {    
				SFX.YouWin();
                if(m_AnimScore < LevelScore)
                {
                    m_AnimScore = Mathf.MoveTowards(m_AnimScore, LevelScore, PtsPerSecond*Time.fixedDeltaTime);
                }   
                else
                {
                    // Reaching the target ends the count-up. The score-dependent follow-ups below
                    // run exactly once, in this step.
                    m_IsScoreAnimated = false;
                    m_IsScoreAnimationWasShown = true;

                    StatsPanelView.Instance.UpdateScoreInfo();
                    if(GameData.Get().IsScoreCarrotEarned)
                    {
                        SFX.ForgetSounds();
                        SFX.UnlockingBooster();
                        UIViewManager.Instance.ShowScreen(ScreenType.BonusCarrot);
                    }

                    InputManager.Instance.EnableInput();
                }

                UpdateScoreLabel();
            }
            else
            {
                // When not counting, the label is pinned to the full score on every fixed step.
                m_AnimScore = LevelScore;
                UpdateScoreLabel();
            }   
        }    
    }

    /// <summary>
    /// Lower bounds of the level-id bands that IsAdNeeded picks its ad rule from.
    /// </summary>
    private static readonly int[] ADS_LEVELS_LOW_LIMIT = new int[] {0, 10, 20};

    protected override void OnShowAnimationEnd()
    {
        base.OnShowAnimationEnd();

        // IsAdNeeded already rejects a shown ad. The flag is set before the call, so at most one
        // interstitial is requested per instance.
        if(IsAdNeeded() && !m_IsAdWasShown)
        {
            m_IsAdWasShown = true;
            AdProxy.Instance.ShowInterstitial("After level win");
        }

        m_IsScoreAnimated = true;
        m_IsAnimationStarted = true;

        // OnStarsDisplayed is handed over as the completion callback, so the volcano particles
        // start only after the stars finish.
        starsDisplay.Display(EarnedStarsCount, 0, new System.Action(OnStarsDisplayed));            
    }

	void OnStarsDisplayed() {
		m_VolcanoParticles.gameObject.SetActive (true);
		m_VolcanoParticles.Play();
	}

    public void DoRestart()
    {
        SFX.ForgetSounds();
        SFX.ClickMenu();
        SetEnabled(false);

        // With unlimited lives the restart is free. With limited lives and none left, the NoLives
        // screen opens instead. Otherwise the restart is charged.
        if (!GameData.Get().PlayerLives.IsUserHasUnlimitedLives && !GameData.Get().PlayerLives.IsGotLives)
            UIViewManager.Instance.ShowScreen(ScreenType.NoLives);
        else if (!GameData.Get().PlayerLives.IsUserHasUnlimitedLives)
        {
            var stat = GameData.Get().GetLevelStat(GameData.CurrentLevelId);
            // A stored level stat counts as an earlier completion, and restarting a completed
            // level asks for confirmation first. The charged restart then runs from the confirm
            // callback.
            bool isCompleted = stat != null;
            if (isCompleted)
            {
                UIViewManager.Instance.PrepareConfirmView(false, Loc.Get("ConfirmRestartOfCompletedLevelText"), () => {
                    DoRestartActions(true);
                });
                UIViewManager.Instance.ShowScreen(ScreenType.Confirm);
            }
            else
            {
                DoRestartActions(true);
            }
        }
        else
            DoRestartActions(false);

        // Runs whichever branch was taken, including while the NoLives or Confirm screen is open.
        StatsPanelView.Instance.Show();
    }

    void DoRestartActions(bool isCharged = true)
    {
        // The UI stack is cleared before the game manager restarts the level, so no popup stays
        // open over the new attempt.
        UIViewManager.Instance.Clear();
        StatsPanelView.ShowExtraLife = true;
        GameManager.Instance.OnBtnRestart(isCharged);
    }

    public void DoNextLevel()
    {
        SFX.ForgetSounds();
        SFX.ClickMenu();
        SetEnabled(false);
       
        // If the rate-us popup appears, the level id is not advanced and the briefing is not
        // opened here.
        if (!RateUsPopUp.AttemptToShow())
        {
            GameData.CurrentLevelId++;
            UIViewManager.Instance.ShowScreen(ScreenType.Briefing);
        }
    }

    public void DoMainMenu()
    {
        SFX.ForgetSounds();
        SFX.ClickMenu();
        UIViewManager.DoReturnToMainMenu();
        StatsPanelView.Instance.Show();
    }

    protected override void PreviewSetup()
    {
        // On the last loaded level, CurrentLevelId + 1 equals levelsToLoad, so the Next button is
        // disabled.
        if (GameData.CurrentLevelId + 1 == RemoteLevelsConfig.Instance.levelsToLoad)
            InputManager.Instance.AddButtonToDisabledList(m_ButtonNext, false);

        bool isTutorialPassed = GameData.Get().IsTutorialPassed;
        if (!isTutorialPassed)
            InputManager.Instance.AddButtonToDisabledList(m_ButtonRestart, false);

        StatsPanelView.ShowExtraLife = false;
        // Stars and score are read before UpdateWinBonus and TryToGiveBonusCarrot run. The carrot
        // panel reflects IsCarrotEarned as checked before the carrot is given.
        EarnedStarsCount = GameData.Get().GetLevelStars();
        LevelScore = GameData.Get().GetLevelScore();
        GameData.Get().UpdateWinBonus();

        if (GameData.Get().IsCarrotEarned(GameData.CurrentLevelId))
        {
            m_CarrotsPanel.gameObject.SetActive(true);
            m_BonusCarrotLabel.text = string.Format("{0:###}", 1);
        }
        else
            m_CarrotsPanel.gameObject.SetActive(false);
        
        GameData.Get().TryToGiveBonusCarrot();       

        // Lives and carrots are refreshed here because the bonus calls above may change them.
        StatsPanelView.Instance.UpdateLivesInfo();
        StatsPanelView.Instance.UpdateCarrotsInfo();

        m_AnimScore = 0;
        // The label's current text serves as the format template, and the formatted result
        // replaces it.
        m_LevelLabel.text = string.Format(m_LevelLabel.text, GameData.CurrentLevelId + 1);
        m_MovesSinceStartLabel.text = string.Format("{0:###}", GameGrid.Instance.MovesSinceStart);

        UpdateScoreLabel();

        ShowStatsInfoInDebugger();
    }

    public override void Close()
    {
        SFX.Cross();
        DoMainMenu();
        base.Close();
        StatsPanelView.Instance.Show();
    }

    /// <summary>
    /// Unlike Close, this returns to the main menu without calling base.Close.
    /// </summary>
    public override void SafeClose()
    {
        SFX.Cross();
        DoMainMenu();
        StatsPanelView.Instance.Show();
    }

    protected override void OnHideAnimationEnd()
    {
		// Stops the win sound that FixedUpdate started and halts any count-up that is still
		// running.
		SFX.YouWinStop();
        m_IsScoreAnimated = false;
        base.OnHideAnimationEnd();
    }

    public override void Show(UnityAction callback = null)
    {
        base.Show(callback);

        StatsPanelView.Instance.Hide();
    }

    public void ShowStatsInfoInDebugger()
    {
        GameMap map = GameData.Get().GetCurrentMap(false);

        Dictionary<EnemyType, int> enemyRegistry = new Dictionary<EnemyType, int>();
       
        int obstaclesCount = 0;
        //  Obstacles

        if (map.enemies != null)
        {
            // Every enemy counts as an obstacle, including Unknown ones. Only the per-type tally
            // skips Unknown.
            obstaclesCount += map.enemies.Length;
            foreach (Enemy enemy in map.enemies)
            {
                if (enemy.type != EnemyType.Unknown)
                {
                    if (enemyRegistry.ContainsKey(enemy.type))
                        enemyRegistry[enemy.type]++;
                    else
                        enemyRegistry.Add(enemy.type, 1);
                }
            }
        }

        Dictionary<MapLineEffectors, int> effectorsRegistry = new Dictionary<MapLineEffectors, int>();
        foreach (MapLineEffectors effector in map.Effectors)
        {
            if (effector != MapLineEffectors.X)
            {
                if (effectorsRegistry.ContainsKey(effector))
                    effectorsRegistry[effector]++;
                else
                {
                    effectorsRegistry.Add(effector, 1);
                    // Effectors add one obstacle per distinct non-X type, not per occurrence. For
                    // example, 5 enemies plus effectors A, A, B and X give 5 + 2 = 7.
                    obstaclesCount++;
                }
            }
        }

        Debug.Log("----------------------------------------------");
        Debug.Log("----------------------------------------------");

        Debug.LogFormat("Level: {0}", GameData.CurrentLevelId + 1);

        Debug.LogFormat("Moves: {0}", GameManager.Instance.MovesCount);
        Debug.LogFormat("Granted moves: {0}", map.MovesLimit);

        Debug.LogFormat("Time: {0:D9} sec", Mathf.FloorToInt(GameManager.Instance.GameTime));

        Debug.LogFormat("Stars: {0}", LevelScore);

        Debug.LogFormat("Width x Height: {0} x {1}", map.width, map.height);
        Debug.LogFormat("Obstacles count: {0}", obstaclesCount);

        foreach (KeyValuePair<EnemyType, int> item in enemyRegistry)
        {
            Debug.LogFormat("Enemy type: {0} ; Count: {1} ", item.Key, item.Value);         
        }

        foreach (KeyValuePair<MapLineEffectors, int> item in effectorsRegistry)
        {
            Debug.LogFormat("Line effector type: {0} ; Count: {1} ", item.Key, item.Value);
        }

        Debug.Log("----------------------------------------------");
        Debug.Log("----------------------------------------------");
    }

    private bool IsAdNeeded()
    {
        if(m_IsAdWasShown)
            return false;
        int levelId = GameData.CurrentLevelId;
        int band = -1;

        // Scans from the highest lower bound downward, so the first match is the band the level
        // falls into. For example, id 14 is at least 10 but below 20, so it lands in band 1. A
        // negative id matches no band.
        for (int k = ADS_LEVELS_LOW_LIMIT.Length - 1; k >= 0; k--)
        {
            if(levelId >= ADS_LEVELS_LOW_LIMIT[k])
            {
                band = k;
                break;
            }
        }

        if(band == -1)
            return false;

        bool res = false;
        switch (band)
        {
            case 0:
                // Band 0 (ids 0–9) shows an ad on every third level. Id 5 gives 6 % 3 == 0, so an
                // ad is needed.
                res = (levelId+1)%3 == 0;
                break;
            case 1:
                // Band 1 (ids 10–19) shows an ad on every second level. Id 13 gives 14 % 2 == 0,
                // which is true, while id 14 gives 15, which is false.
                res = (levelId+1)%2 == 0;
                break;
            default:
                // From id 20 upward, ads skip every third level. Id 25 gives 26 % 3 = 2, so an ad
                // is shown, while id 26 gives 27 % 3 = 0, so none is.
                res = (levelId+1)%3 != 0;
                break;
        }
        return res;       
    }
}
