/*
 * Per-frame and timed decision logic for the commander. DoAI runs each combat frame from
 * CommanderCrl.Update, and a repeating search timer re-picks the nearest enemy in between.
 */
using UnityEngine;

public class CommanderAI : AICrl
{
    CommanderCrl commanderCrl;

    public CommanderAI(CommanderCrl _commanderCrl)
    {
        commanderCrl = _commanderCrl;
    }

    /// <summary>
    /// A dead enemy triggers a new search. If an action animation is still playing, the commander
    /// waits before standing. A live enemy is chased and attacked, and having no enemy means
    /// standing still.
    /// </summary>
    public void DoAI()
    {
        if (commanderCrl.isDead)
        {
            return;
        }
        if (commanderCrl.enemy != null)
        {
            if (commanderCrl.enemy.isDead)
            {
                commanderCrl.FindEnemy();
                if (commanderCrl.currAction == ActionState.Doing && !commanderCrl.animCrl.isAnimationDone(commanderCrl.heroState))
                {
                    return;
                }
                commanderCrl.StopToStand();
            }
            else
            {
                commanderCrl.MoveAndAttack();
            }
        }
        else
        {
            commanderCrl.StopToStand();
        }
    }

    /// <summary>
    /// Timer callback. It does nothing outside combat or while the commander is dead.
    /// </summary>
    public void SearchEnemy(object cookies)
    {
        if (commanderCrl.isDead || GameMgr.currGameState != GameMgr.GameState.Combat)
        {
            return;
        }
        commanderCrl.FindEnemy();
    }

    public void StopTimer()
    {
        Timer.Stop(searchTimer);
        searchTimer = null;
    }

    /// <summary>
    /// Keeps the returned handle so StopTimer can stop this timer later.
    /// </summary>
    public void StartTimer()
    {
        searchTimer = Timer.Start("SearchEnemy", 0.5f, searchInternal, SearchEnemy, null);
    }
}
