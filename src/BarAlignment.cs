/// <summary>
/// Where a loading bar sits in its parent: the top or bottom strip, or (Fill) the whole parent.
/// </summary>
public enum BarAlignment
{
    Top,
    Bottom,
    Fill
}
