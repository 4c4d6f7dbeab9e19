/// <summary>
/// Directions a fish can move in. The last value is never drawn by FishEvent's random pick,
/// which stops one short of the enum count.
/// </summary>
public enum MoveEnum
{
    Up,
    Down,
    Right,
    Left,
    None
}
