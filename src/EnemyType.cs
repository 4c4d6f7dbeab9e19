/// <summary>
/// Kinds of enemies a level can place on the board; the order is the one the level data and saves use.
/// </summary>
public enum EnemyType
{
    Unknown,
    Fish,
    Jellyfish,
    Whale,
    Wolf,
    Fox,
    Mushroom,
    Star,
    UFO,
    SeaHorse,
    Raccoon,
    Bat
}
