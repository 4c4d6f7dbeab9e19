/// <summary>
/// The two layouts of the level-failed popup.
/// </summary>
public enum FailScrenType
{
    Type1,
    Type2
}
