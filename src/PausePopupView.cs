/*
 * Runs the in-game pause popup. Continue and restart go through GameManager, and the main-menu
 * action asks for confirmation first. The way the popup was closed is recorded, so the game
 * resumes only after the hide animation and only for Continue or SafeClose. PreviewSetup disables
 * Restart until the tutorial is passed, and tells the input manager whether game moves are held.
 */
using UnityEngine;
using UnityEngine.UI;


public class PausePopupView : BasePopupView
{
    [SerializeField] UnityEngine.UI.Button m_RestartBtn;

    [SerializeField] private Image m_RestartImage;
    [SerializeField] private Text m_RestartText;

    [SerializeField] private Color m_InactiveColor; 

    private bool MusicState { get { return GameData.Get().musicEnabled == 0; } set { GameData.Get().SetMusicEnabled(value); } }
    private bool SoundState { get { return GameData.Get().sfxEnabled == 0; } set { GameData.Get().SetSFXEnabled(value); } }

	/// <summary>
	/// 0 means closed without a choice, 1 means restart, 2 means continue. OnHideAnimationEnd acts
	/// only on 2.
	/// </summary>
	private int m_CloseState = 0;

    public override ScreenType Type { get { return ScreenType.Pause; } }

	private void Awake()
	{
	}

	private void OnDestroy()
	{
	}

    private void OnMusicStateChanged(bool state)
    {
        MusicState = state;
    }
    private void OnSoundStateChange(bool state)
    {
        SoundState = state;
    }
	public void DoRestart()
	{
		SFX.ClickMenu ();

        // Without unlimited lives and with no lives left, the no-lives screen opens instead of
        // restarting. With unlimited lives, the restart is not charged.
        if (!GameData.Get().PlayerLives.IsUserHasUnlimitedLives && !GameData.Get().PlayerLives.IsGotLives)
        {
            UIViewManager.Instance.ShowScreen(ScreenType.NoLives);
		}
        else if(!GameData.Get().PlayerLives.IsUserHasUnlimitedLives)
        {
            // A level with no stored stat counts as not completed, so the player must confirm the
            // restart. That confirmed restart is charged through the default argument.
            bool isCompleted = GameData.Get().GetLevelStat(GameData.CurrentLevelId) != null;
            if (!isCompleted)
            {
                UIViewManager.Instance.PrepareConfirmView(false, Loc.Get("ConfirmRestartText"), delegate
				{
                    DoRestartActions();
				});
                UIViewManager.Instance.ShowScreen(ScreenType.Confirm);
            }
            else
            {
                DoRestartActions(true);
            }
        }
        else
        {
            DoRestartActions(false);
        }
	}

    private void DoRestartActions(bool isCharged = true)
    {
        m_CloseState = 1;
        // The state is set to restart before the UI stack is cleared, so the hide does not resume
        // the game.
        UIViewManager.Instance.Clear ();
        StatsPanelView.ShowExtraLife = true;
        GameManager.Instance.OnBtnRestart(isCharged);
    }

    public void DoContinue()
    {
        SFX.ClickMenu ();
		m_CloseState = 2;
		Close ();
	}
    public void DoSettings()
    {
        SFX.ClickMenu();
        UIViewManager.Instance.ShowScreen(ScreenType.Settings);
	}
    public void DoShop()
    {
        SFX.ClickMenu();
        UIViewManager.Instance.ShowScreen(ScreenType.Shop);
	}
	public void DoMainMenu()
	{
		SFX.ClickMenu ();

        // The confirm text differs for players with unlimited lives.
        string confirmMessage = GameData.Get().PlayerLives.IsUserHasUnlimitedLives ? "CONFIRM_MESSAGE" : "ConfirmQuitLevelText";
        UIViewManager.Instance.PrepareConfirmView (false, Loc.Get (confirmMessage), delegate {
			StatsPanelView.ShowExtraLife = false;
			StatsPanelView.Instance.UpdateLivesInfo ();
			GameManager.Instance.OnQuitGame ();
            InputManager.Instance.ReleaseGameMoves();
		});
		UIViewManager.Instance.ShowScreen (ScreenType.Confirm);
	}


	/// <summary>
	/// Resumes the game only after the hide animation when the popup was closed with Continue or the back key.
	/// </summary>
	protected override void OnHideAnimationEnd ()
	{
		base.OnHideAnimationEnd ();

		switch (m_CloseState) {
		case 0:
			//none
			break;
		case 1:
			//restart
			break;
		case 2:
			//continue
			StatsPanelView.ShowExtraLife = true;
			GameManager.Instance.OnBtnContinue ();
			break;
		default:
			break;
		}
	}

    protected override void OnShowAnimationEnd()
    {
        base.OnShowAnimationEnd();
    }

    protected override void PreviewSetup ()
	{
		base.PreviewSetup ();

        bool isTutorialPassed = GameData.Get().IsTutorialPassed;
        if (!isTutorialPassed)
        {
            // Until the tutorial is passed, Restart is put on the input manager's disabled list
            // for this showing.
            InputManager.Instance.AddButtonToDisabledList (m_RestartBtn);
        }

        InputManager.Instance.InformToReleaseGameMoves(true);
    }
    public override void SafeClose()
    {
        // A back-key close counts as Continue, so the game resumes once the hide animation ends.
        m_CloseState = 2;
        Close();
    }
    public override void Close()
    {
        base.Close();
    }
}
