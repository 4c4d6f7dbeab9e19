/*
 * Runs one level of the puzzle with a state machine (tutorial, shuffling, running, pause, game
 * over, failed, restart) that drives the GameGrid component on the same object and the level's UI.
 * Awake hooks the grid's move and event callbacks and lays out the header, and Start chooses the
 * tutorial or shuffling path. Grid callbacks move the machine: SHUFFLE_FINISH enters RUNNING,
 * GAME_FINISH enters GAME_OVER, and a move that leaves no moves on an unfinished grid enters
 * FAILED. Leaving SHUFFLING builds a GameGridTimer of effector and enemy events, which each turn
 * counts down by the moves that turn cost. Boosters set from outside are applied in Update, and
 * coroutines run the fade-outs, result screens and scene loads.
 */
using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SmartLocalization;
using DG.Tweening;
using System.Collections.Generic;
using System;

/// <summary>
/// Game manager, core logic of game,
/// connection Grid system with UI
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Signature of onBoosterCompletedEvent, which is raised after a booster's DoEvent runs and
    /// after RestoreLastTurn.
    /// </summary>
    public delegate void BoosterCompletedEvent();

    /// <summary>
    /// Possibles states of game
    /// </summary>
    public enum State
    {
        TUTORIAL_BEGIN,
        SHUFFLING,
        RUNNING,
        PAUSE,
        /// <summary>
        /// Entered on GAME_FINISH or a pass press; its entry case records the results.
        /// </summary>
        GAME_OVER,
        /// <summary>
        /// Entering it starts doRestartSequence, which reloads the active scene.
        /// </summary>
        RESTART,
        /// <summary>
        /// Initial value of both state fields; setState has no entry case for it.
        /// </summary>
        UNDEFINED,
        /// <summary>
        /// Entered from onGridMoveDone when no moves are left and the grid is not completed.
        /// </summary>
        FAILED
    }

    public const float FADER_TIME = 0.5f;
    public const float FADER_ALPHA = 0.76f;
    /// <summary>
    /// Minimum time in seconds that the shuffle message stays up, measured from shuffleStartDate;
    /// fxShuffleFinish delays hiding labelCenter by whatever remains.
    /// </summary>
    public const float SHUFFLE_MAX_DURATION = 1.75f;

    public Text movesCounter;
    public CenterMessage labelCenter;
    public Text labelTime;
    public GameObject gameFieldRoot;
    [HideInInspector]
    public GameGridTimer gTimer;

    /// <summary>
    /// Polled in Update: when set, it is cleared and the level ends as passed, the same way
    /// GAME_FINISH ends it.
    /// </summary>
    public bool buttonPassClicked = false;

    [SerializeField]
    GameObject tutorialRoot;
    [SerializeField]
    GameObject tutorialFingerRoot;

    [SerializeField] Image faderImage;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy.
    /// </summary>
    private static GameManager _instance = null;

    /// <summary>
    /// Seconds of play, counted while RUNNING once at least one move is made; zeroed when shuffling
    /// starts and again when it finishes, and saved as whole seconds on game over.
    /// </summary>
    float gameTime = 0f;
    /// <summary>
    /// Accumulates frame time so the time label refreshes at most every half second.
    /// </summary>
    float gameTimeUpdated = 0f;

    bool isCloudsShown = false;
    bool isAdsButtonUsed = false;
    /// <summary>
    /// Set by restart, next level and main menu; the result sequences register notifications only
    /// while it is still false.
    /// </summary>
    bool isAboutToLeave = false;
    [SerializeField] GameObject LeftCloudBlock;
    [SerializeField] GameObject RightCloudBlock;


    public Text levelNo;
    public Text bestInfo;

    GameGrid gameGrid;
    GameData gameData;

    [SerializeField]
    GridEventFactory gridEventFactory;


    /// <summary>
    /// Cleared when shuffling begins and set by fxShuffleFinish;
    /// DoDisableInputBeforeShuffleFinished loops until it is set.
    /// </summary>
    private bool shuffleFinished;

    /// <summary>
    /// Captured in Awake so HideClouds can slide the blocks back to where they started.
    /// </summary>
    Vector3 RightCloudBlockStartPos;
    Vector3 LeftCloudBlockStartPos;
    int lastShareFc = 0;
    public Image background;
    public GameObject backGradient;

    public BoosterCompletedEvent onBoosterCompletedEvent;
    /// <summary>
    /// UTC wall-clock time at which shuffling began, so the elapsed time does not depend on
    /// Time.timeScale.
    /// </summary>
    private DateTime shuffleStartDate;

    public bool IsAdsButtonUsed
    {
        get
        {
            return isAdsButtonUsed;
        }
        set
        {
            isAdsButtonUsed = value;
        }
    }

    State currentState = State.UNDEFINED;
    State previousState = State.UNDEFINED;

    public static GameManager Instance
    {
        get { return _instance; }
    }

    public float GameTime
    {
        get
        {
            return gameTime;
        }
    }

    /// <summary>
    /// Returns false, so UpdateTimerPanel always takes its hiding branch and Update never refreshes
    /// labelTime.
    /// </summary>
    public bool IsTimerShown
    { 
        get {          
            return false;
        } 
    }

    public int MovesCount
    {
        get
        {
            return gameGrid.MovesSinceStart;
        }
    }

    public int ExtraMovesCount
    {
        get
        {
            return gameData.ExtraMovesBank;
        }
    }

    private Booster _activeBooster;
    public Booster ActiveBooster
    {
        get
        {
            return _activeBooster;
        }
        set
        {
            _activeBooster = value;
        }
    }

    private GameObject _activeObject;
    public GameObject ActiveObject
    {
        get
        {
            return _activeObject;
        }
        set
        {
            _activeObject = value;
        }
    }

    /// <summary>
    /// Guards Update from starting a second booster application while one is in progress, including
    /// while DoBoosterEvent waits for a target.
    /// </summary>
    private bool IsBoosterEventStarted
    {
        get;
        set;
    }

    public bool IsCloudsShown
    {
        get { return isCloudsShown; }
        private set { isCloudsShown = value; }
    }

    public State CurrentState
    {
        get { return currentState; }
    }

    public void ChangeCloudsState(bool state)
    {
        IsCloudsShown = state;
    }

    /// <summary>
    /// The allowance is the map's MovesLimit plus the extra moves bank; the getter also clamps
    /// MovesSinceStart down to that allowance, so the result is never negative. Example: limit 20,
    /// bank 5, 27 moves made → MovesSinceStart becomes 25 and 0 is returned.
    /// </summary>
    public int MovesLeft
    {
        get
        {
            int allMoves = ExtraMovesCount + (gameGrid.CurrentMap.MovesLimit);
            gameGrid.MovesSinceStart = gameGrid.MovesSinceStart > allMoves ? allMoves : gameGrid.MovesSinceStart;
            return allMoves - gameGrid.MovesSinceStart;
        }
    }




    /// <summary>
    /// Needs GameGrid on the same object and faderImage, the cloud blocks and labelTime assigned.
    /// It makes the fader fully transparent, records the cloud start positions and resizes the
    /// header. The language handler is called once directly so levelNo is filled before any
    /// language change.
    /// </summary>
    void Awake()
    {
        _instance = this;
        InputManager.Instance.ReleaseGameMoves();
        shuffleFinished = false;
		gameGrid = GetComponent (typeof(GameGrid)) as GameGrid;

        // set grid callback to update moves counter 
        if (movesCounter == null)
        {
            Debug.LogError("Pls attach UILabel for counter");
        }

        gameData = GameData.Get();
		gameGrid.OnMoveComplete += onGridMoveDone;
		gameGrid.OnEventComplete += onGridEvent;
		gameGrid.OnSmoothMoveComplete += onInstantMoveDone;
        // init per level
        UpdateMovesUI();
		LanguageManager.Instance.OnChangeLanguage += onLanguageChange;
		onLanguageChange(LanguageManager.Instance);
        Color fadercolor = faderImage.color;
        fadercolor.a = 0;
        faderImage.color = fadercolor;
        IsBoosterEventStarted = false;

        // Cloud positions are read before any tween moves the blocks.
        RightCloudBlockStartPos = RightCloudBlock.transform.localPosition;
        LeftCloudBlockStartPos = LeftCloudBlock.transform.localPosition;

        UpdateTimerPanel();
    }

    /// <summary>
    /// With the timer hidden, deactivates the time panel (labelTime's parent), shrinks the panel's
    /// grandparent to two thirds of its width, and rescales the game panel so it keeps its share of
    /// that parent. The moves display is then moved through its pivot x.
    /// </summary>
    void UpdateTimerPanel()
    {
        // hide timer's panel if !IsTimerShown
        if (!IsTimerShown)
        {
            var gamePanelUI = labelTime.gameObject.transform.parent.gameObject;
            gamePanelUI.SetActive(false);

            var rtParent = gamePanelUI.transform.parent.parent.GetComponent<RectTransform>();

            float startParentWidth = rtParent.rect.width;
            rtParent.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rtParent.rect.width / 1.5f);
            rtParent.pivot = new Vector2(rtParent.pivot.x, rtParent.pivot.y);

            var rtGamePanel = gamePanelUI.transform.parent.GetComponent<RectTransform>();
            // Keeps the game panel's width ratio. Example: parent 900 wide, game panel 300 →
            // parent becomes 600, game panel 600*300/900 = 200.
            float newGamePanelWidth = rtParent.rect.width * rtGamePanel.rect.width / startParentWidth;
            rtGamePanel.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, newGamePanelWidth);

            var rtMovesUI = movesCounter.gameObject.transform.parent.GetComponent<RectTransform>();
            rtMovesUI.pivot = new Vector2(-0.8f, rtMovesUI.pivot.y);

        }

        PrepareForNonStandardScreen();
    }

    /// <summary>
    /// Sets the header panel, four levels above labelTime, to y = -Screen.safeArea.yMin, so a
    /// nonzero safe-area offset moves it down; with a full-screen safe area it stays at 0.
    /// </summary>
    void PrepareForNonStandardScreen()
    {
        var headerGamePanelRT = labelTime.gameObject.transform.parent.parent.parent.parent.GetComponent<RectTransform>();
        headerGamePanelRT.anchoredPosition = new Vector3(0,-Screen.safeArea.yMin);
    }

    /// <summary>
    /// Clears the singleton and unsubscribes the language callback.
    /// </summary>
    void OnDestroy()
    {
        _instance = null;
		LanguageManager.Instance        .OnChangeLanguage -= onLanguageChange;
    }

    // callback on change language(implemented with Smart localization plugin)
	private void onLanguageChange(LanguageManager lm) 
	{
        // The level number is shown one-based: CurrentLevelId 0 displays as 1 in the PACK_LEVEL
        // format.
        if (levelNo != null)
        {
            levelNo.text = string.Format(Loc.Get("PACK_LEVEL"), GameData.CurrentWorldId, GameData.CurrentLevelId + 1);
        }
	}


    // Use this for initialization
    void Start()
    {
        LogLog.Log("Started game manager: WorldId = " + GameData.CurrentWorldId + " level id = " + GameData.CurrentLevelId);
        ColorizeBackground();

        // Without a passed tutorial, the TUTORIAL_BEGIN entry loads the tutorial step's map and
        // then moves on to SHUFFLING itself.
        if (!gameData.IsTutorialPassed)
        {
            setState(State.TUTORIAL_BEGIN);
        }
        else
        {
            setState(State.SHUFFLING);
        }
        // These run whichever branch was taken; setState ignores SHUFFLING if the state is already
        // SHUFFLING, and StartLevel reports the level once.
        setState(State.SHUFFLING);
        rg.GameAnalytics.Instance.StartLevel();

    }

    /// <summary>
    /// Applies the in-game start color and, when a color scheme is set, the gradient colors from
    /// UIColorizer.
    /// </summary>
    void ColorizeBackground()
    {
        background.color = UIColorizer.IngameBeginColor;
        GradientsController glCont = backGradient.GetComponent<GradientsController>();
        if (UIColorizer.IngameBgColorScheme != null)
            glCont.colors = UIColorizer.IngameBgColorScheme;
    }

    /// <summary>
    /// Called on leaving SHUFFLING. It records the moves left as the baseline for per-turn cost and
    /// replaces any previous timer with a new one filled from the current map.
    /// </summary>
    public void InitEventsTimer()
    {
        lastMovesLeft = MovesLeft;
        gTimer = new GameGridTimer();
        FillTimer();
    }

    /**    v = 0
     *    for i in map:
     *      if i is event
     *        createEvent(v);
     *        ++v;
     */
    void FillTimer()
    {
        GameMap gameMap = gameGrid.CurrentMap;

        // Each effector index is passed to the factory; a null result means that effector gets no
        // timed event, and it is skipped.
        for (int i = 0; i < gameMap.Effectors.Length; i++)
        {
            GridEvent evt = gridEventFactory.GetGridEvent(gameGrid, gameMap, gameMap.Effectors[i], i, 0);
            if (evt != null)
            {
                gTimer.AddEvent(evt);
            }
        }
        // Enemies are optional on a map; each enemy index gets an event from the second factory
        // overload.
        if (gameMap.enemies != null)
        {
            for (int i = 0; i < gameMap.enemies.Length; i++)
            {
                GridEvent evt = gridEventFactory.GetGridEvent(gameGrid, gameMap, i, 0);
                gTimer.AddEvent(evt);
            }
        }

    }

    /// <summary>
    /// MovesLeft at the end of the last counted turn; its difference from the current MovesLeft is
    /// the turn cost fed to the timer.
    /// </summary>
    int lastMovesLeft = 0;
    /// <summary>
    /// Example: 12 moves left before the move and 11 after → the timer counts down 1 and the
    /// baseline becomes 11. When no moves remain, FAILED is entered unless the game is already over
    /// or the grid reports completion.
    /// </summary>
    void onGridMoveDone()
    {
        UpdateMovesUI();
        if (gTimer != null)
        {
            int turnCost = lastMovesLeft - MovesLeft;
            gTimer.DoCountDown(turnCost);
            lastMovesLeft = MovesLeft;
        }
        if (MovesLeft <= 0)
        {
            UpdateMovesUI();

            if (currentState != State.GAME_OVER && !GameGrid.Instance.IsCompleted())
            {
                setState(State.FAILED);
            }
        }
    }

    void UpdateMovesUI()
    {
        // Zero-padded to three digits, so 7 shows as 007.
        movesCounter.text = string.Format("{0:D3}", MovesLeft);
    }

    // callback when swap is done and checked for moves, but we not going to apply moves(multiple swaps)
    void onInstantMoveDone(int dx, int dy)
    {
        // Multi-swap updates are ignored outside RUNNING.
        if (currentState != State.RUNNING)
            return;
        UpdateMovesUI();
    }

    // callback for gameGrid after some event
    void onGridEvent(GameGrid.EventType eventType)
    {
        switch (eventType)
        {
            // Shows the SHUFFLE message in the center; fxShuffleFinish hides it later.
            case GameGrid.EventType.SHUFFLE_START:
                {
                    showFader();
                    labelCenter.Show(Loc.Get("SHUFFLE"));
                    break;
                }
            case GameGrid.EventType.SHUFFLE_FINISH:
                {
					MasterAudio.PlaySoundAndForget ("sfx_click1");
                    // Extra moves from an earlier run are dropped when a shuffle finishes, so the
                    // count starts again from the map's limit.
                    GameData.Get().ExtraMovesBank = 0;
                    UpdateMovesUI();
                    StartCoroutine(fxShuffleFinish());
                    // Leaving SHUFFLING here builds the events timer before play starts.
                    setState(State.RUNNING);
                    if (TutorialManager.Instance != null)
                    {
                        TutorialManager.Instance.ResolveTutorial();
                    }
                    break;
                }
            case GameGrid.EventType.GAME_FINISH:
                {
                    gameGrid.DisabledControl = true;
                    // In theme try mode the level finish goes straight back to the map scene and
                    // records no results.
                    if (GameData.TryThemeMode)
                        OnBtnMainMenu();
                    else
                    {
                        setState(State.GAME_OVER);
                        StartCoroutine(doGameOverSequence());
                    }
                    break;
                }
        }
    }



    /// <summary>
    /// Game time counts only while RUNNING and after the first move. A pass press ends the level as
    /// passed.
    /// </summary>
    void Update()
    {
        // update every frame on play, time  and level state
        if (currentState == State.RUNNING && MovesCount > 0)
        {
            gameTime += Time.deltaTime;
            if (IsTimerShown)
            {
                gameTimeUpdated += Time.deltaTime;
                if (gameTimeUpdated >= 0.5f)
                {
                    updateAndFormatTime();
                    gameTimeUpdated = 0f;
                }
            }
        }

        if (buttonPassClicked)
        {
            buttonPassClicked = false;
            setState(State.GAME_OVER);
            StartCoroutine(doGameOverSequence());
        }

        // A booster assigned to ActiveBooster is applied once. Boosters that need a target wait in
        // DoBoosterEvent for ActiveObject; the others apply at once, after all timer events are
        // deactivated, and listeners are then notified.
        if (ActiveBooster != null && !IsBoosterEventStarted)
        {
            if (ActiveBooster.IsActiveObjectNeeded)
            {
                IsBoosterEventStarted = true;
                StartCoroutine(DoBoosterEvent());
            }
            else
            {
                IsBoosterEventStarted = true;
                gTimer.DeactivateAll();
                ActiveBooster.DoEvent();
                if (onBoosterCompletedEvent != null)
                    onBoosterCompletedEvent();
                IsBoosterEventStarted = false;
            }
        }
    }

    void updateAndFormatTime()
    {
        // Whole seconds, rounded down and zero-padded to three digits.
        labelTime.text = string.Format("{0:D3}", Mathf.FloorToInt(gameTime));
    }

    /// <summary>
    /// Setting the current state again does nothing. Otherwise the exit work for the previous state
    /// runs first, then the entry work for the new one. Entry cases can call setState recursively,
    /// as TUTORIAL_BEGIN does for SHUFFLING, so previousState then holds the intermediate state.
    /// </summary>
    private void setState(State newState)
    {
        if (currentState == newState)
        {// hold state
            return;
        }
        // huge state machine to check, previous, current state and do something to make transitions
        previousState = currentState;
        currentState = newState;
        switch (previousState)
        {
            // .. exit state
            case State.PAUSE:
                {
                    // PAUSE set timeScale to 0; every exit from PAUSE puts it back to 1.
                    Time.timeScale = 1;
                    // A restart keeps grid control disabled because the scene is about to reload.
                    if (currentState != State.RESTART)
                    {
                        hideFader();
                        gameGrid.DisabledControl = false;
                    }
                    InputManager.Instance.ReleaseGameMoves();
                    // Any booster chosen during the pause is deactivated.
                    if (ActiveBooster != null)
                    {
                        ActiveBooster.Deactivate();
                    }
                    break;
                }
            case State.SHUFFLING:
                {
                    InitEventsTimer();
                    // The timer exists only from this point, so events are positioned right after
                    // it is built.
                    gTimer.PrepareEventsStartPositions();
                    break;
                }
        }

        // enter state..
        switch (currentState)
        {
            case State.TUTORIAL_BEGIN:
                {
                    gameFieldRoot.GetComponent<Animation>().Play("field_fadein");
                    // The level id comes from the tutorial step, or is 0 when no TutorialManager
                    // exists.
                    GameData.CurrentLevelId = TutorialManager.Instance == null ? 0 : TutorialManager.Instance.GetLevelIdForCurrentStep();
                    GameMap gameMap = GameData.Get().GetLevelMap(GameData.CurrentLevelId);
                    if (gameMap == null)
                    {
                        Debug.LogError("No map to init!");
                        // Returning here leaves currentState as TUTORIAL_BEGIN with no grid
                        // initialized.
                        return;
                    }
                    gameGrid.init(gameMap);
                    gameGrid.DisabledControl = false;

                    // The moves counter's container is shown unless the tutorial step says
                    // otherwise; with no TutorialManager it is shown.
                    bool hasCounter = TutorialManager.Instance == null ? true : TutorialManager.Instance.HasCounter();

                    movesCounter.transform.parent.parent.parent.gameObject.SetActive(hasCounter);
                    // Nested transition: previousState becomes TUTORIAL_BEGIN, which the SHUFFLING
                    // entry uses to skip a second grid init.
                    setState(State.SHUFFLING);
                    break;
                }
            case State.SHUFFLING:
                {
                    // Start time for the minimum message duration in fxShuffleFinish. Input stays
                    // off until fxShuffleFinish enables it again.
                    shuffleStartDate = DateTime.UtcNow;
                    InputManager.Instance.DisableInput();

                    shuffleFinished = false;
                    gameFieldRoot.GetComponent<Animation>().Play("field_fadein");
                    GameMap gameMap = gameData.GetCurrentMap(true);
                    if (gameMap == null)
                    {
                        Debug.LogError("No map to init!");
                        return;
                    }
                    // The stored best move count; no stat, or a value of 0 or less, hides the
                    // best-moves label.
                    LevelStat levelstat = gameData.GetLevelStat(GameData.CurrentLevelId);
                    int movesLimit = 0;
                    if (levelstat != null)
                    {
                        movesLimit = levelstat.BestMoves;
                    }
                    if (GameData.TryThemeMode)
                    {
                        bestInfo.text = Loc.Get("THEME_TRY_MODE");
                        levelNo.text = "";
                    }
                    else if (movesLimit <= 0)     // not enough passed
                        bestInfo.gameObject.SetActive(false);

                    if (previousState != State.TUTORIAL_BEGIN)
                    {
                        // the tutorial has not initialized the grid yet
                        gameGrid.init(gameMap);
                    }

                    gameGrid.startShuffle();
                    // Zeroed and redrawn so no time from an earlier run is shown.
                    gameTime = 0.0f;
                    updateAndFormatTime();
                    break;
                }
            case State.PAUSE:
                {
                    // Control is disabled and time is frozen until PAUSE is left through setState.
                    gameGrid.DisabledControl = true;
                    Time.timeScale = 0f;
                    showFader();
                    break;
                }
            case State.RESTART:
                {
                    StartCoroutine(doRestartSequence());
                    break;
                }
            case State.GAME_OVER:
                {
                    MasterAudio.PlaySound("Elementix_Win");
                    gameGrid.DisabledControl = true;
                    isAboutToLeave = false;
                    LevelStat levelstat = gameData.GetLevelStat(GameData.CurrentLevelId);
                    int movesLimit = 0;
                    if (levelstat != null)
                    {
                        movesLimit = levelstat.BestMoves;
                    }
                    // The earlier best is read before the passed result is saved, so the
                    // comparison below uses the best from before this run.
                    bool isNewBest = gameData.SetLevelPassedStat(GameData.CurrentLevelId, gameData.GetLevelStars(), gameData.GetLevelScore(), gameGrid.MovesSinceStart, true);

                    // A new best is shown only when an earlier best exists and this run used fewer
                    // moves. Example: best 15, this run 12 → the label shows 12.
                    if (movesLimit > 0 && gameGrid.MovesSinceStart < movesLimit && !GameData.TryThemeMode)
                    {
                        bestInfo.gameObject.SetActive(true);
                        bestInfo.text = string.Format(Loc.Get("BEST_MOVES_NUM"), gameGrid.MovesSinceStart);
                    }

                    if (!GameData.TryThemeMode)
                    {
                        // Results and totals are recorded only outside theme try mode, with
                        // gameTime truncated to whole seconds.
                        gameData.SetLevelStats(GameData.CurrentWorldId, GameData.CurrentLevelId, gameGrid.MovesSinceStart, (int)gameTime, true);

                        PlatformSocial.Instance().RegisterGameFinishStat(gameData.levelsCleared, gameData.totalPlayedTime);

                        Dictionary<string, string> endLevelDict = new Dictionary<string, string>();
                        endLevelDict.Add("world", "" + GameData.CurrentWorldId);
                        endLevelDict.Add("level", "" + GameData.CurrentLevelId);
                        endLevelDict.Add("moves", "" + gameGrid.MovesSinceStart);
                        endLevelDict.Add("time", "" + (int)gameTime);
                        endLevelDict.Add("sfx", "" + gameData.sfxEnabled);
                        endLevelDict.Add("music", "" + gameData.musicEnabled);
                        endLevelDict.Add("dis_ad", "" + gameData.disabledAds);
                    }

                    break;
                }
            case State.FAILED:
                {
                    OnGameFailed();
                    break;
                }
        }
    }

    /// <summary>
    /// Either routes through UIViewManager screens or fires the Animator's show/hide trigger; in
    /// the second case the object must have an Animator.
    /// </summary>
    void showOrHideViaAnimator(GameObject go, bool show, bool newUI = false)
    {
        if (newUI)
        {
            if (show)
                UIViewManager.Instance.ShowScreen(go);
            else
                UIViewManager.Instance.HideScreen(go);
        }
        else
        {
            Animator animator = go.GetComponent<Animator>();
            animator.SetTrigger(show ? "show" : "hide");
        }
    }

    /// <summary>
    /// Disables grid control and starts the failed sequence; isAboutToLeave is cleared so
    /// notifications can be registered unless the player leaves first.
    /// </summary>
    private void OnGameFailed()
    {
        MasterAudio.PlaySound("Elementix_Fail");
        gameGrid.DisabledControl = true;
        isAboutToLeave = false;
        StartCoroutine(doGameFailedSequence());
    }

    /// <summary>
    /// Waits up to about 2 seconds of scaled time for grid movement to end, then shakes the field
    /// for 1.5 s and fades it out when the shake completes. After 3 s it reports a failed level and
    /// shows the Fail screen; notifications are registered one second later only if the player has
    /// not chosen to leave in the meantime.
    /// </summary>
    IEnumerator doGameFailedSequence()
    {
        InputManager.Instance.DisableInput();
        float turnRemainWaiting = 2;
        while (gameGrid.isInMove() && turnRemainWaiting > 0)
        {
            turnRemainWaiting -= Time.deltaTime;
            yield return GlobalActions._waitForEndOfFrame;
        }
        gameFieldRoot.transform.DOShakePosition(1.5f, 0.05f, 5, 45).OnComplete(() =>
        {
            gameFieldRoot.GetComponent<Animation>().Play("field_fadeout");
        });

        yield return GlobalActions._wait3Seconds;
        rg.GameAnalytics.Instance.EndLevel(false);
        UIViewManager.Instance.ShowScreen(ScreenType.Fail);
        yield return GlobalActions._wait1Second;
        if (!isAboutToLeave)
        {
            NotificationManager.RegisterNotifications();
        }
    }

    /// <summary>
    /// Undoes one turn: the timer rewinds its events, the grid restores the tile map saved with the
    /// last turn, and that saved turn is then cleared, so it must be called while LastTurn is set.
    /// </summary>
    public void RestoreLastTurn()
    {
        gTimer.RestoreLastTurn();
        GameGrid.Instance.RestoreToState(gTimer.LastTurn.TilesMap);
        gTimer.ClearLastTurn();
        // The baseline goes up by one, so the cost computed at the next onGridMoveDone is one
        // larger than the drop in MovesLeft alone. Example: baseline 10 becomes 11; if 9 moves are
        // left after the next move, the cost is 2.
        lastMovesLeft++;// delayed update
        UpdateMovesUI();
        if (onBoosterCompletedEvent != null)
            onBoosterCompletedEvent();
    }

    /// <summary>
    /// Both cloud blocks slide to the local origin in 0.5 s; IsCloudsShown is set by each tween's
    /// completion.
    /// </summary>
    public void ShowClouds()
    {
        RightCloudBlock.transform.DOLocalMove(Vector3.zero, 0.5f).OnComplete(() => { IsCloudsShown = true; });

        LeftCloudBlock.transform.DOLocalMove(Vector3.zero, 0.5f).OnComplete(() => { IsCloudsShown = true; });
    }

    /// <summary>
    /// Returns the blocks to their Awake positions; input is enabled again when the left block's
    /// tween completes.
    /// </summary>
    public void HideClouds()
    {
        RightCloudBlock.transform.DOLocalMove(RightCloudBlockStartPos, 0.5f).OnComplete(() => { IsCloudsShown = false; });

        LeftCloudBlock.transform.DOLocalMove(LeftCloudBlockStartPos, 0.5f).OnComplete(() => { IsCloudsShown = false; InputManager.Instance.EnableInput(); });
    }

    void showFader()
    {
    }

    void hideFader()
    {
    }

    /// <summary>
    /// Polls at each end of frame until an active object is chosen; if the booster is cleared
    /// meanwhile it gives up and releases the guard. Once a target exists, timer events are
    /// deactivated, the booster is applied and listeners are notified.
    /// </summary>
    IEnumerator DoBoosterEvent()
    {
        while (ActiveObject == null)
        {
            yield return GlobalActions._waitForEndOfFrame;
            if (ActiveBooster == null)
            {
                IsBoosterEventStarted = false;
                yield break;
            }
        }
        gTimer.DeactivateAll();
        ActiveBooster.DoEvent();
        if (onBoosterCompletedEvent != null)
            onBoosterCompletedEvent();
        IsBoosterEventStarted = false;
    }

    /// <summary>
    /// keeps input disabled until the shuffle is finished
    /// </summary>
    IEnumerator DoDisableInputBeforeShuffleFinished()
    {
        // Input is disabled again every frame, so anything that enables it mid-shuffle is
        // overridden until shuffleFinished is set.
        while (!shuffleFinished)
        {
            InputManager.Instance.DisableInput();
            yield return GlobalActions._waitForEndOfFrame;
        }

    }

    /// <summary>
    /// Prepares an interstitial ad first, waits up to about 2 s for grid movement to end, refunds
    /// one life, refreshes the lives display and fades the field. After 1.5 s it shows the
    /// Debriefing screen and reports a won level; notifications are registered 1.6 s later only if
    /// the player has not started leaving.
    /// </summary>
    IEnumerator doGameOverSequence()
    {
        InputManager.Instance.DisableInput();
        AdProxy.Instance.PrepareInterstial();
        float turnRemainWaiting = 2;
        while (gameGrid.isInMove() && turnRemainWaiting > 0)
        {
            turnRemainWaiting -= Time.deltaTime;
            yield return GlobalActions._waitForEndOfFrame;
        }

        gameData.PlayerLives.RefillLife(1);
        StatsPanelView.ShowExtraLife = false;
        StatsPanelView.Instance.UpdateLivesInfo();
        gameFieldRoot.GetComponent<Animation>().Play("field_fadeout");

        yield return GlobalActions._wait1dot5Seconds;

        UIViewManager.Instance.ShowScreen(ScreenType.Debriefing);
        rg.GameAnalytics.Instance.EndLevel(true);
        yield return GlobalActions._wait1Second;
        yield return GlobalActions._wait0dot6Second;
        if (!isAboutToLeave)
        {
            NotificationManager.RegisterNotifications();
        }

    }

    public void OnQuitGame()
    {
        StartCoroutine(doGameQuitSequence());
    }

    IEnumerator doGameQuitSequence()
    {
        // UNDEFINED has no entry case, but the exit work for PAUSE or SHUFFLING still runs.
        setState(State.UNDEFINED); //just not to end the game
        float turnRemainWaiting = 2;
        gameGrid.DisabledControl = true;
        while (gameGrid.isInMove() && turnRemainWaiting > 0)
        {
            turnRemainWaiting -= Time.deltaTime;
            yield return GlobalActions._waitForEndOfFrame;
        }
        gameFieldRoot.GetComponent<Animation>().Play("field_fadeout");
        yield return GlobalActions._wait1dot5Seconds;
        UIViewManager.DoReturnToMainMenu();
    }

    /// <summary>
    /// Hides the shuffle message and enables input after shuffle finished
    /// </summary>
    IEnumerator fxShuffleFinish()
    {
        // Waits one frame before acting.
        yield return null;
        hideFader();
        // Example: the shuffle took 1.2 s → the message is hidden 0.55 s later; if it took 2 s, it
        // is hidden at once.
        double timeElapsedInSec = (DateTime.UtcNow - shuffleStartDate).TotalSeconds;
        double timeLeft = SHUFFLE_MAX_DURATION - timeElapsedInSec;
        if (timeLeft > 0)
        {
            GlobalActions.Instance.InvokeWithDelay(() => { labelCenter.Hide(); }, new WaitForSeconds((float)timeLeft));
        }
        else
        {
            labelCenter.Hide();
        }

        gameTime = 0f;// reset timer
        shuffleFinished = true;
        // Input is enabled again through GlobalActions with a 0.5 s wait and a condition that
        // labelCenter is no longer shown.
        GlobalActions.Instance.InvokeWithDelay(() => { InputManager.Instance.EnableInput(); }, GlobalActions._wait0dot5Second, () => !labelCenter.IsShown);
    }

    /**<summary> Restarts scene, spends a life when charge is set </summary>*/
    public void OnBtnRestart(bool charge = true)
    {
        // Resets timeScale directly, because the RESTART transition restores it only when the
        // current state is PAUSE.
        Time.timeScale = 1;
        isAboutToLeave = true;
        if (charge)
            GameData.Get().PlayerLives.SpendLife(1);
        setState(State.RESTART);// effect onscreen 
    }

    /// <summary>
    /// Fades the field, waits 1.5 s and reloads the active scene, so a new GameManager goes through
    /// Awake and Start again.
    /// </summary>
    IEnumerator doRestartSequence()
    {
        gameFieldRoot.GetComponent<Animation>().Play("field_fadeout");
        hideFader();
        yield return GlobalActions._wait1dot5Seconds;
        InputManager.Instance.ReleaseGameMoves();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void OnBtnNextLevel()
    {
        if (GameData.TryThemeMode)
            OnBtnMainMenu();
        else
        {
            isAboutToLeave = true;
            StartCoroutine(doNextLevelSequence());
        }
    }

    /// <summary>
    /// After 1.5 s it advances the level id. Past the world's last level it resets the id to 0 and
    /// loads MapScene; otherwise it spends a life and reloads through RESTART. Example: a world
    /// with 20 levels and current id 19 → 20 equals the count → map scene.
    /// </summary>
    IEnumerator doNextLevelSequence()
    {
        hideFader();
        yield return GlobalActions._wait1dot5Seconds;
        int newLevelId = GameData.CurrentLevelId + 1;
        if (newLevelId == GameData.Get().GetCurrentWorld().GetLevelsCount())
        {
            GameData.CurrentLevelId = 0;
            SceneManager.LoadScene("MapScene");
        }
        else
        {
            GameData.CurrentLevelId = newLevelId;
            StatsPanelView.Instance.Show();
            GameData.Get().PlayerLives.SpendLife(1);
            StatsPanelView.Instance.UpdateLivesInfo();

            setState(State.RESTART);
        }
    }

    public void OnButtonPause()
    {
        // Pausing is allowed only from RUNNING.
        if (currentState != State.RUNNING)
            return;
        setState(State.PAUSE);
    }

    public void OnBtnContinue()
    {
        // Only from PAUSE; going to RUNNING runs the PAUSE exit work (timeScale 1, grid control
        // on, booster deactivated).
        if (currentState != State.PAUSE)
            return;
        setState(State.RUNNING);
    }

    IEnumerator doMainMenuSequence()
    {
        // Resets timeScale because this can be reached while paused, and a timeScale of 0 would
        // stall the scaled wait below.
        Time.timeScale = 1f;
        gameFieldRoot.GetComponent<Animation>().Play("field_fadeout");
        hideFader();
        yield return GlobalActions._wait1dot5Seconds;

        SceneManager.LoadScene("MapScene");
    }


    public void OnBtnMainMenu()
    {
        isAboutToLeave = true;
        StartCoroutine(doMainMenuSequence());
    }

    /// <summary>
    /// Switches to RUNNING, fades the field back in, adds Constants.kExtraMovesCount to the bank
    /// and resets the timer baseline so the added moves are not counted as a turn cost. Example:
    /// limit 20, 20 used, bank 0, grant 5 → MovesLeft 5 and baseline 5.
    /// </summary>
    public void GiveExtraMoves()
    {
        setState(State.RUNNING);
        gameFieldRoot.GetComponent<Animation>().Play("field_fadein");
        gameData.ExtraMovesBank += Constants.kExtraMovesCount;
        gameGrid.DisabledControl = false;
        lastMovesLeft = MovesLeft;
        UpdateMovesUI();
    }
}
