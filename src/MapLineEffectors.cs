/// <summary>
/// Effects a level can put on a whole row or column of the board; None means a plain line.
/// </summary>
public enum MapLineEffectors
{
    None,
    X,
    FrozenRoad,
    Volcano,
    Meteorite,
    Spider
}
