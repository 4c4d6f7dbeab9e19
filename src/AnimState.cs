/// <summary>
/// Whether a panel's show/hide animation is running or done.
/// </summary>
public enum AnimState
{
    Started,
    Finished
}
