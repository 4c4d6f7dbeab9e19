/// <summary>
/// Items sold in the store; each value's name (ToString) is the store product id.
/// </summary>
public enum PurchaseItem
{
    unknown,
    lives_unlim_24,
    carrot005,
    carrot025,
    carrot050,
    no_ads
}
