/*
 * Drives one tower's combat through DoAI. Once StartTimer runs, it also searches for enemies while
 * the tower is alive and the game is in combat.
 */
using UnityEngine;

public class TowerAI : AICrl
{
    TowerCrl towerCrl;
    public TowerAI(TowerCrl _towerCrl)
    {
        towerCrl = _towerCrl;
    }

    public void SearchEnemy(object cookies)
    {
        if (towerCrl.isDead == false && GameMgr.currGameState == GameMgr.GameState.Combat)
        {
            towerCrl.FindEnemy();
        }
    }
    public void DoAI()
    {
        if (towerCrl.isDead)
        {
            return;
        }
        if (towerCrl.enemy != null)
        {
            if (towerCrl.enemy.isDead == true)
            {
                towerCrl.FindEnemy();
                // A dead enemy is replaced at once, but an unfinished action animation is left to
                // play out, and standing waits for a later call.
                if (towerCrl.currAction == ActionState.Doing && towerCrl.animCrl.isAnimationDone(towerCrl.heroState) == false)
                {
                    return;
                }
                towerCrl.StopToStand();
            }
            else
            {
                towerCrl.MoveAndAttack();
            }
        }
        else
        {
            towerCrl.StopToStand();
        }
    }
    public void StopTimer()
    {
        Timer.Stop(searchTimer);
        searchTimer = null;
    }
    public void StartTimer()
    {
        searchTimer = Timer.Start("SearchEnemy", 0.5f, searchInternal, SearchEnemy);
    }
}
