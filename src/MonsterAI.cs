/// <summary>
/// A monster's decisions, as TowerAI and CommanderAI are for towers and the commander.
/// </summary>
public class MonsterAI : AICrl
{
    MonsterCrl monsterCrl;

    public MonsterAI(MonsterCrl _monsterCrl)
    {
        monsterCrl = _monsterCrl;
    }

    public void StopTimer()
    {
        // TODO(issue "Combat units"): nothing starts searchTimer yet.
        Timer.Stop(searchTimer);
        searchTimer = null;
    }
}
