/*
 * Keeps app-wide, nested locks on player input using counters. Each Disable call adds one, and
 * each Enable call removes one without going below zero. Buttons and the game grid are re-enabled
 * only when their counter returns to zero, and DisableInput also locks the grid. A separate
 * release counter records grid locks taken through InformToReleaseGameMoves, so that
 * ReleaseGameMoves can undo all of them at once. Update sends the Escape key to closing the top
 * screen, asking to quit a level, or exiting. The single instance is set in Start and survives
 * scene loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InputManager : MonoBehaviour
{
	/// <summary>
	/// Buttons that must stay non-interactable; EnableInput switches them off again after turning
	/// every button on, and then forgets them.
	/// </summary>
	private List<Button> m_DisabledButtons;
    private List<PPButton> m_DisabledPPButtons;
    private int m_InputBlockCount;
    private int m_GameGridBlockCount;
    /// <summary>
    /// Outstanding grid locks taken through InformToReleaseGameMoves, each undone by one
    /// EnableGameMoves call in ReleaseGameMoves.
    /// </summary>
    private int m_ReleaseGameMovesCount;
    private List<BoosterController> m_boosters = new List<BoosterController>();
	private static InputManager _instance=null;

	public bool IsGameMovesShouldBeReleased
    {
        get { return m_ReleaseGameMovesCount > 0; }
    }

    public bool IsInputBlocked
    {
        get { return m_InputBlockCount > 0; }
    }

	public bool IsGameGridBlocked
    {
        get { return m_GameGridBlockCount > 0; }
    }

    public static InputManager Instance
	{
		get
		{
			return _instance;
		}
		private set 
		{
			_instance = value;
		}
	}

	// Use this for initialization
	void Start () 
	{
		Instance = this;
		m_DisabledButtons = new List<Button> ();
        m_DisabledPPButtons = new List<PPButton>();
        m_InputBlockCount = 0;
        m_GameGridBlockCount = 0;
        m_ReleaseGameMovesCount = 0;
		Input.multiTouchEnabled = false;
		DontDestroyOnLoad(this);
	}

	void Update()
	{
		// While input is blocked, Escape is ignored too.
		if(IsInputBlocked)
			return;
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			//do not show Quit in Menu Scene
			if(UIViewManager.Instance == null)
				return;
			
			// Escape first closes a closable top screen. Inside a level it instead opens a quit
			// confirmation, and elsewhere it exits through the ads layer. Both of these happen
			// only when a confirmation is not already on top.
			if (UIViewManager.Instance.CanCloseScreen())
			{
				UIViewManager.Instance.CloseTopScreen();
			}
			else if (IsIngameScene && !IsQuitPopupActive)
			{
				// The grid lock taken here is released by either the confirm callback or the
				// cancel callback, so the count stays balanced.
				DisableGameMoves();
				string descr = GameData.Get().PlayerLives.IsUserHasUnlimitedLives ? "CONFIRM_MESSAGE" : "ConfirmQuitLevelText";
				UIViewManager.Instance.PrepareConfirmView
				(
					true,
					Loc.Get(descr),
					delegate
					{
						SceneManager.LoadScene(Constants.SceneNames.MapScene.ToString());
						EnableGameMoves();
						StatsPanelView.ShowExtraLife = false;
					},
					cancelCallback: EnableGameMoves
				);
				UIViewManager.Instance.ShowScreen(ScreenType.Confirm);
			}
			else if (!IsQuitPopupActive)
			{
				DisableGameMoves();
				com.apptutti.ad.APPTUTTiAds.getInstance().exit();
			}
		}
	}

	public void DisableInput()
	{
		m_InputBlockCount++;
        // Buttons are looked up fresh on each call, so buttons created after this call are not
        // disabled by it.
        AllButtons.ForEach(b => b.interactable = false);
        AllPPButtons.ForEach(b => b.Interactable = false);
        // Registered boosters re-evaluate their enabled state, with true while input is blocked
        // and false on full enable.
        m_boosters.ForEach(b => b.ResolveEnabledStatus(true));
		DisableGameMoves();
		Debug.Log("Input was disabled!");
	}
    public void EnableInput ()
	{
        // The counter never goes below zero, so an extra EnableInput does no harm. For example,
        // two Disables followed by three Enables ends at 0, and input is fully enabled on the
        // second Enable.
        m_InputBlockCount -= IsInputBlocked ? 1 : 0;
		EnableGameMoves();
        Debug.LogFormat("Input attempts left to be enabled: {0}", m_InputBlockCount);
        if (!IsInputBlocked)
        {
            AllButtons.ForEach(b => b.interactable = true);
            UpdateAllLevels();
            AllPPButtons.ForEach(b => b.Interactable = true);
            // Order matters: the listed buttons are switched off after the blanket enable above,
            // otherwise they would become clickable.
            m_DisabledButtons.ForEach(dis => dis.interactable = false);
            m_DisabledButtons.Clear();
            m_DisabledPPButtons.ForEach(disPP => disPP.Interactable = false);
            m_DisabledPPButtons.Clear();
            m_boosters.ForEach(b => b.ResolveEnabledStatus(false));
            Debug.Log("Input was fully enabled!");
        }
	}

	public void DisableLevelButtons()
	{
		LevelButtons.ForEach(b => b.interactable = false);
		Debug.Log("Input for level buttons was disabled!");
	}

	public void EnableLevelButtons()
	{
		LevelButtons.ForEach(b => b.interactable = true);
		Debug.Log("Input for level buttons was enabled!");
	}

	private bool IsQuitPopupActive
	{
		get
		{
			return UIViewManager.Instance != null && UIViewManager.Instance.TopScreen.Type == ScreenType.Confirm;
		}
	}
  
    private List<Button> AllButtons
    {
        get
        {
            List<Button> buttons = new List<Button>();
            buttons.AddRange(GameObject.FindObjectsOfType<Button>());
            return buttons;
        }
    }

    private List<PPButton> AllPPButtons
    {
        get
        {
            List<PPButton> buttons = new List<PPButton>();
            buttons.AddRange(GameObject.FindObjectsOfType<PPButton>());
            return buttons;
        }
    }

    private List<Button> LevelButtons
	{
		get
		{
		    List<Button> buttons = new List<Button>();
		    foreach (var levelButtonGo in GameObject.FindGameObjectsWithTag("LevelButton"))
		    {
		        buttons.Add(levelButtonGo.GetComponent<Button>());
            }
		    return buttons;
		}
	}

    /// <summary>
    /// Nothing is recorded when isInteractable is true, so passing true only skips the call.
    /// </summary>
    public void AddButtonToDisabledList(GameObject btnGameObject, bool isInteractable = false)
    {
        if (isInteractable || btnGameObject == null)
            return;
        var btn = btnGameObject.GetComponent<UnityEngine.UI.Button>();
        AddButtonToDisabledList(btn, isInteractable);
    }

    public void AddButtonToDisabledList(UnityEngine.UI.Button btn, bool isInteractable = false)
    {
        if (isInteractable)
            return;
        if (btn != null)
        {
            btn.interactable = isInteractable;
            m_DisabledButtons.Add(btn);
        }
    }

    public void AddPPButtonToDisabledList(GameObject btnGameObject, bool isInteractable = false)
    {
        if (isInteractable || btnGameObject == null)
            return;
        var btn = btnGameObject.GetComponent<PPButton>();
        AddPPButtonToDisabledList(btn, isInteractable);
    }

    public void AddPPButtonToDisabledList(PPButton btn, bool isInteractable = false)
    {
        if (isInteractable)
            return;
        if (btn != null)
        {
            btn.Interactable = isInteractable;
            m_DisabledPPButtons.Add(btn);
        }
    }

	public void UpdateAllLevels()
	{
		AllButtons.ForEach(
			delegate(Button b) {
				LevelButtonUI ui = b.GetComponent<LevelButtonUI> ();
				if (ui != null) {
					ui.UpdateIfUnlocked ();
				}
			});
	}

    public void DisableGameMoves()
    {
        if (GameGrid.Instance != null)
        {
            GameGrid.Instance.DisabledControl = true;
            // The count rises only when a grid exists, so locks asked for outside a level are not
            // counted.
            m_GameGridBlockCount++;
        }
        Debug.LogWarningFormat("GameGrid Blocked {0}", m_GameGridBlockCount);
    }

    public void EnableGameMoves()
    {
        // The count drops even without a grid. The grid is unlocked, and its drag position reset,
        // only when the last lock goes.
        m_GameGridBlockCount -= IsGameGridBlocked ? 1 : 0;
        Debug.LogWarningFormat("GameGrid Blocked {0}", m_GameGridBlockCount);
        if (GameGrid.Instance == null)
            return;
        if (!IsGameGridBlocked)
        {
            Debug.LogWarningFormat("GameMoves were fully enabled!");
            GameGrid.Instance.DisabledControl = false;
            GameGrid.Instance.ResetDragPos();
        }
    }

	public bool IsIngameScene
	{
		get
		{
			return SceneManager.GetActiveScene ().name.Equals (Constants.SceneNames.InGame.ToString());
		}
	}

    public void InformToReleaseGameMoves(bool releaseStatus = true)
    {
        if(releaseStatus)
        {
            DisableGameMoves();
        }
        else
        {
            EnableGameMoves();
        }

        // True adds one, and false removes one but never goes below zero. For example, true, true,
        // false leaves 1, so ReleaseGameMoves then calls EnableGameMoves once.
        m_ReleaseGameMovesCount += releaseStatus ? 1 : m_ReleaseGameMovesCount > 0 ? -1 : 0;
    }

    public void ReleaseGameMoves()
    {
        // Each pass removes one grid lock per recorded request; other locks, such as those from
        // DisableInput, stay.
        while(IsGameMovesShouldBeReleased)
        {
            EnableGameMoves();
            m_ReleaseGameMovesCount--;
        }
    }

    public void RegisterBooster(BoosterController booster)
    {
        m_boosters.Add(booster);
    }

    public void UnRegisterBooster(BoosterController booster)
    {
        if (m_boosters.Contains(booster))
        {
            m_boosters.Remove(booster);
        }
    }
}
