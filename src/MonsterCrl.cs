/// <summary>
/// Component on monster prefabs. HeroMgr sets heroInfo after instantiating it and keeps it in
/// HeroMgr.monsterList.
/// </summary>
public class MonsterCrl : HeroCrl
{
    public MonsterAI monsterAI;

    /// <summary>
    /// Plays the death once the monster has been taken out of the live list (CombatMgr, on
    /// EventID.MonsterToDie).
    /// </summary>
    public void ToDie()
    {
        // TODO(issue "Combat units")
    }
}
