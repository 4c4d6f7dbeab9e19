using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShopPopupView : BasePopupView
{
    [SerializeField]
    private Text title;

    public override ScreenType Type
    {
        get { return ScreenType.Shop; }
    }


    public void DoBuyLives()
    {
        SFX.ClickMenu();

        // A player with unlimited lives cannot buy them again. This check comes before the network
        // check, so the offline notice is not shown to them.
        if (GameData.Get().PlayerLives.IsUserHasUnlimitedLives)
        {
            // No more purchases!!!!
            return;
        }
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            NoInternetConnectionView.Instance.Show ();
            return;
        }

        // The internet check only stops clearly offline attempts; Purchaser still handles the
        // store result.
        Purchaser.Instance.BuyProduct (PurchaseItem.lives_unlim_24);
    }

    public void DoBuyCarrots(int value)
    {
        SFX.ClickMenu();

        if (Application.internetReachability == NetworkReachability.NotReachable) {
            NoInternetConnectionView.Instance.Show ();
            return;
        }

        PurchaseItem item = PurchaseItem.unknown;
        // Only 5, 25 and 50 map to products. Any other value stays unknown and is logged without a
        // purchase.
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

        // The no-lives title is used only when the player has neither unlimited lives nor any
        // lives left.
        if (!GameData.Get ().PlayerLives.IsUserHasUnlimitedLives &&
            !GameData.Get ().PlayerLives.IsGotLives)
        {
            // title.text is used as the format string and then overwritten. After the first
            // preview the text no longer has a placeholder, so later calls leave it unchanged.
            title.text = string.Format (title.text, Loc.Get ("WAREHOUSE_NO_LIVES"));
        }
        else
        {
            title.text = string.Format (title.text, Loc.Get ("WAREHOUSE"));
        }
	}

    public override void SafeClose ()
    {
        Close ();
    }

}
