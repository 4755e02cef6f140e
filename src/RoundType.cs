/// <summary>
/// Kind of the current round.
/// </summary>
public enum RoundType
{
    Normal,
    Elite,
    Boss,
    Event,
}
