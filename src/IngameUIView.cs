/*
 * In-game HUD screen that registers itself with UIViewManager on Start and handles the pause and
 * level-passed buttons.
 */
using UnityEngine;

public class IngameUIView : BasePopupView
{
	[SerializeField]
	private GameManager m_GameMgr = null;
	public override ScreenType Type { get { return ScreenType.IngameUI; } }

	void Start()
	{
		UIViewManager.Instance.ShowScreen(gameObject);
	}


	public void DoPause()
	{
        SFX.ClickMenu();
        UIViewManager.Instance.ShowScreen(ScreenType.Pause);
        m_GameMgr.OnButtonPause();
        // Pausing with a booster active refunds its price in carrots and deactivates it.
        if (GameManager.Instance.ActiveBooster != null)
        {
            GameData.Get().ReceiveCarrots(GameManager.Instance.ActiveBooster.Price);
            GameManager.Instance.ActiveBooster.Deactivate();
        }
	}

    public void SetLevelPassed()
    {
        GameManager.Instance.buttonPassClicked = true;
    }

    void OnDisable()
    {

    }
}
