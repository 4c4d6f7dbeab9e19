/// <summary>
/// Characters that have a dialog in DialogData.
/// </summary>
public enum CharactersType
{
    Poseidon
}
