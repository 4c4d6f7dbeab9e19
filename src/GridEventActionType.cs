/// <summary>
/// Kinds of actions attached to a grid event. Frozen comes first on purpose: FrozenEventAction
/// never sets its Type, so it relies on Frozen being the default value.
/// </summary>
public enum GridEventActionType
{
    Frozen,
    Destroy
}
