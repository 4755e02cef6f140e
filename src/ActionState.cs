/// <summary>
/// What a hero is doing with its current action; Doing means an action is still playing.
/// </summary>
public enum ActionState
{
    None,
    Doing,
}
