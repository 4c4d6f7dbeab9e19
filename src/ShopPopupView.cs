/*
 * Runs the shop popup. The purchase buttons for unlimited lives and carrot packs go through
 * Purchaser after an internet check. Each preview retitles the popup from a cached format string,
 * using the no-lives heading when the player has neither unlimited lives nor any lives.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShopPopupView : BasePopupView
{
    [SerializeField]
    private Text title;

    /// <summary>
    /// The title's first text, kept as the format string for every preview.
    /// </summary>
    private string m_TitleFormat = null;

    public override ScreenType Type
    {
        get { return ScreenType.Shop; }
    }


    public void DoBuyLives()
    {
        SFX.ClickMenu();

        // A player with active unlimited lives gets no purchase, and no connectivity check is
        // made.
        if (GameData.Get().PlayerLives.IsUserHasUnlimitedLives)
        {
            // No more purchases!!!!
            return;
        }
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            NoInternetConnectionView.Instance.Show ();
            return;
        }

        Purchaser.Instance.BuyProduct (PurchaseItem.lives_unlim_24);
    }

    public void DoBuyCarrots(int value)
    {
        SFX.ClickMenu();

        // The connection check runs before the amount is validated, so an unsupported amount while
        // offline shows the no-connection view instead of logging an error.
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            NoInternetConnectionView.Instance.Show ();
            return;
        }

        PurchaseItem item = PurchaseItem.unknown;
        // Only the amounts 5, 25 and 50 map to products. For example, 10 leaves item as unknown,
        // which logs an error and buys nothing.
        switch (value)
        {
            case 5:
                item = PurchaseItem.carrot005;
                break;
            case 25:
                item = PurchaseItem.carrot025;
                break;
            case 50:
                item = PurchaseItem.carrot050;
                break;
            default:
                break;
        }

        if (item == PurchaseItem .unknown)
        {
            Debug.LogError("Wrong product id during purchase!!!");
            return;
        }
        Purchaser.Instance.BuyProduct(item);
    }

	protected override void PreviewSetup ()
	{
        base.PreviewSetup ();

        // Without this caching, a second preview would format text that was already substituted
        // and has no placeholder left.
        if (m_TitleFormat == null)
        {
            m_TitleFormat = title.text;
        }
        if (!GameData.Get ().PlayerLives.IsUserHasUnlimitedLives &&
            !GameData.Get ().PlayerLives.IsGotLives)
        {
            // The title's first text is the format string, so each preview formats it afresh.
            title.text = string.Format (m_TitleFormat, Loc.Get ("WAREHOUSE_NO_LIVES"));
        }
        else
        {
            title.text = string.Format (m_TitleFormat, Loc.Get ("WAREHOUSE"));
        }
	}

    public override void SafeClose ()
    {
        Close ();
    }

}
