/// <summary>
/// Tutorial steps the player has completed; GameData saves the list of them.
/// </summary>
public enum TutorialStep
{
    ActivateBomb,
    UseBomb,
    BonusCarrot,
    Finished
}
