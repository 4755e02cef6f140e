/// <summary>
/// Round emergencies rolled by EmergencyMgr; None means no emergency this round.
/// </summary>
public enum EmergencyType
{
    None,
    Strike,
    SandStorm,
    Tornado,
    HPCurse,
    DefenceCurse,
}
