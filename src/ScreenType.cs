/// <summary>
/// The screens and popups UIViewManager can show; each BasePopupView names its own type.
/// </summary>
public enum ScreenType
{
    None,
    MainUI,
    IngameUI,
    Pause,
    Settings,
    Shop,
    NoLives,
    Confirm,
    Fail,
    Debriefing,
    Briefing,
    BonusCarrot,
    RateUs,
    NewBooster
}
