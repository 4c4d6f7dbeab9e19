using UnityEngine;
using UnityEngine.UI;

public class FailPopupView : BasePopupView
{
	[SerializeField]
	private GameObject m_RestartObj = null;

	[SerializeField]
	private Text m_LevelLabel = null;

	[SerializeField]
	private Text m_MessageText = null;

	[SerializeField]
	private GameObject m_WatchAdsObj = null;

	/// <summary>
	/// The label's format string and the message as the popup first had them, kept so each Init
	/// starts from them again.
	/// </summary>
	private string m_LevelFormat = null;
	private string m_Message = null;

	public override ScreenType Type { get { return ScreenType.Fail; } }
	private FailScrenType FailType { get { return GetFailType(); } }

	public void DoRestart()
	{
		SFX.ClickMenu();
		SetEnabled(false);

		// Restarting with no lives and no unlimited lives opens the No Lives screen and does not
		// restart.
		if (!GameData.Get().PlayerLives.IsUserHasUnlimitedLives && !GameData.Get().PlayerLives.IsGotLives)
		{
			UIViewManager.Instance.ShowScreen(ScreenType.NoLives);
		}
		else if(!GameData.Get().PlayerLives.IsUserHasUnlimitedLives)
		{
			DoRestartActions();
		}
		else
		{
			// Restarting with unlimited lives passes false, so no life is charged.
			DoRestartActions(false);
		}

		StatsPanelView.Instance.Show();
	}

	private void DoRestartActions(bool isCharged = true)
	{
		UIViewManager.Instance.Clear();

		StatsPanelView.ShowExtraLife = true;

		GameManager.Instance.OnBtnRestart(isCharged);
	}

	public void DoBuySomeMoves()
	{
		SFX.ClickMenu();

		// Extra moves are given only after the rewarded video finishes, and the flag is set so the
		// ad button cannot be used again this level.
		AdProxy.Instance.ShowRewardedVideo("Fail menu", true, ()=>
		{
			GameManager.Instance.GiveExtraMoves();
			GameManager.Instance.IsAdsButtonUsed = true;

			SetEnabled(false);

			Close();
		});
	}

	public void DoMainMenu()
	{
		SFX.ClickMenu();

		UIViewManager.DoReturnToMainMenu();

		StatsPanelView.Instance.Show();
	}

	private void Init()
	{
		StatsPanelView.ShowExtraLife = false;

		InputManager.Instance.AddPPButtonToDisabledList(m_WatchAdsObj, !GameManager.Instance.IsAdsButtonUsed);
		if (m_LevelFormat == null)
		{
			m_LevelFormat = m_LevelLabel.text;
			m_Message = m_MessageText.text;
		}
		// When the ad was already used, the lost-life text replaces the message.
		m_MessageText.text = !GameManager.Instance.IsAdsButtonUsed ? m_Message : Loc.Get("LOST_LIFE_POPUP_TEXT");

		// The label's first text serves as the format string, so showing the popup again formats it
		// afresh.
		m_LevelLabel.text = string.Format(m_LevelFormat, (GameData.CurrentLevelId + 1));

		// Activate proper buttons caption based on lifes the player have.
		switch(FailType)
		{
			// No type has its own visible text.
			case FailScrenType.Type1: break;
			case FailScrenType.Type2: break;
		}

		StatsPanelView.Instance.UpdateAllInfo();

		InputManager.Instance.EnableInput();
	}

	private FailScrenType GetFailType()
	{
		if (GameData.Get().PlayerLives.IsGotLives)
			return FailScrenType.Type1;

		return FailScrenType.Type2;
	}

	protected override void PreviewSetup()
	{
		base.PreviewSetup();

		Init();
	}

	public override void SafeClose()
	{
		// Backing out of the fail popup goes to the main menu, not back to the level.
		DoMainMenu();
	}

	public override void Close()
	{
		base.Close();
		StatsPanelView.Instance.Show();
	}

	public override void Show(UnityEngine.Events.UnityAction callback = null)
	{
		base.Show(callback);
		StatsPanelView.Instance.Hide();
	}
}
