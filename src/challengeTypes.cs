/// <summary>
/// Kinds of challenge level, each with its own level select panel.
/// </summary>
public enum challengeTypes
{
    Beach, BitsLand
}
