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

    /// <summary>
    /// Timer callback every searchInternal seconds; a dead monster or one outside combat does not
    /// search.
    /// </summary>
    public void SearchEnemy(object cookies)
    {
        if (monsterCrl.isDead || GameMgr.currGameState != GameMgr.GameState.Combat)
        {
            return;
        }
        monsterCrl.FindEnemy();
    }

    /// <summary>
    /// Per-frame decision. When the target dies mid-action, the running animation is allowed to
    /// finish before the monster stands.
    /// </summary>
    public void DoAI()
    {
        if (monsterCrl.isDead)
        {
            return;
        }
        if (monsterCrl.enemy != null)
        {
            if (monsterCrl.enemy.isDead)
            {
                monsterCrl.FindEnemy();
                if (monsterCrl.currAction == ActionState.Doing && !monsterCrl.animCrl.isAnimationDone(monsterCrl.heroState))
                {
                    return;
                }
                monsterCrl.StopToStand();
            }
            else
            {
                monsterCrl.MoveAndAttack();
            }
        }
        else
        {
            monsterCrl.StopToStand();
        }
    }

    public void StopTimer()
    {
        Timer.Stop(searchTimer);
        searchTimer = null;
    }

    public void StartTimer()
    {
        // First search after 0.5 s plus searchInternal, then every searchInternal seconds.
        searchTimer = Timer.Start("SearchEnemy", 0.5f, searchInternal, SearchEnemy);
    }
}
