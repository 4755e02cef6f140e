/// <summary>
/// Animation state of a hero. The name is the Animator trigger and the AnimTime key; the value is
/// the Animator's ActionID.
/// </summary>
public enum State
{
    Stand,
    Attack,
    Skill1,
    Die,
}
