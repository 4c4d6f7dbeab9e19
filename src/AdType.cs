/// <summary>
/// Kinds of ads reported to the analytics proxies.
/// </summary>
public enum AdType
{
    RewardedVideo,
    Interstitial
}
