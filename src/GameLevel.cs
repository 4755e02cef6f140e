/// <summary>
/// Difficulty band of the current round, which picks the Low, Middle or High config pools.
/// </summary>
public enum GameLevel
{
    Low,
    Middle,
    High,
}
