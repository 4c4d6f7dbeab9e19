/// <summary>
/// Boosters the player can buy with carrots and use during a level.
/// </summary>
public enum EBoosterType
{
    Unknown,
    FrostX1,
    Chameleon,
    Demolisher,
    Undo
}
