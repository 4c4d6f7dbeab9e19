/*
 * Fills a popup for a newly unlocked booster using the sprite, scale and localized description
 * from the briefing tutorial manager, plays an unlock sound and registers the booster with that
 * manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewBoosterPopup : BasePopupView
{
    [SerializeField]
    private GameObject m_BoosterPreview;
    [SerializeField]
    private GameObject m_BoosterDescription;

    public override ScreenType Type { get { return ScreenType.NewBooster; } }

	protected override void PreviewSetup()
	{
		base.PreviewSetup();

        SFX.UnlockingBooster();

        m_BoosterPreview.GetComponent<Image>().sprite = BriefingTutorialManager.Instance.GetBoosterSprite();
        m_BoosterPreview.transform.localScale = BriefingTutorialManager.Instance.GetBoosterSize();

        m_BoosterDescription.GetComponent<Text>().text = Loc.Get(BriefingTutorialManager.Instance.GetBoosterDescription());

        BriefingTutorialManager.Instance.RegisterNewBooster();
    }
    public void LoadLevel()
    {
        // Starts the level through the briefing screen's static routine. The popup itself is not
        // closed here.
        BriefingScreenView.DoStartLevelRoutine();
    }
}
