using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Base of every fighting unit: the commander, towers and monsters. Holds the unit's config, its
/// current stats and its helpers (animation, cooldowns, life bar); the subclasses fill them in
/// Start.
/// </summary>
public class HeroCrl : MonoBehaviour
{
    public enum HeroType
    {
        Commander,
        Tower,
        Monster,
    }

    public HeroType heroType;
    public HeroInfo heroInfo;
    public SkillInfo[] skillInfo;

    public NavMeshAgent nav;
    public NavMeshObstacle navObstacle;
    public AnimCrl animCrl;
    public CoolDown coolDown;
    public LifeBar lifeBar;
    public FloatText floatText;
    public GameObject heroModel;

    public State heroState;
    public ActionState currAction;
    public HeroCrl enemy;
    public bool isDead;
    public bool isInEmergency;

    public float currLife;
    public float currMana;
    public float currAttack_P;
    public float currAttack_M;
    public float currDefence_P;
    public float currDefence_M;
    public float currAttackRate;
    public float currRunSpeed;

    // A critical hit deals this many times the normal damage.
    float criticalRate = 2f;

    /// <summary>
    /// The nearest monster in HeroMgr.monsterList that is not dead, at any distance, or null.
    /// </summary>
    public MonsterCrl GetNearestMonster()
    {
        float distance;
        return GetNearest(HeroMgr.monsterList, out distance);
    }

    /// <summary>
    /// The unit of units that is not dead and nearest to this one, or null; distance is how far it
    /// is (float.MaxValue for none).
    /// </summary>
    protected T GetNearest<T>(List<T> units, out float distance) where T : HeroCrl
    {
        T nearest = null;
        distance = float.MaxValue;
        for (int i = 0; i < units.Count; i++)
        {
            if (units[i].isDead)
            {
                continue;
            }
            float d = Vector3.Distance(transform.position, units[i].transform.position);
            if (d < distance)
            {
                distance = d;
                nearest = units[i];
            }
        }
        return nearest;
    }

    /// <summary>
    /// Casts at enemy when the running animation is done: first a ready active skill whose range
    /// reaches it (towers and monsters only), else the basic attack, skillInfo[0], once its
    /// cooldown of currAttackRate seconds is over. Ranges are in hundredths of a unit, as run
    /// speeds are: 150 reaches 1.5.
    /// </summary>
    public void OnAttack()
    {
        if (isDead || enemy == null || enemy.isDead)
        {
            return;
        }
        // An attack or skill animation that is still playing is not cut short.
        if (!animCrl.isAnimationDone(heroState))
        {
            return;
        }
        currAction = ActionState.None;

        float distance = Vector3.Distance(transform.position, enemy.transform.position);
        // The commander's other skills are used from its skill buttons (CommanderCrl.UseSkill).
        if (heroType != HeroType.Commander)
        {
            for (int i = 1; i < skillInfo.Length; i++)
            {
                if (!IsActiveSkill(skillInfo[i]) || distance > skillInfo[i].skillRange / 100)
                {
                    continue;
                }
                if (coolDown.GetCoolDown(skillInfo[i].name) > 0)
                {
                    continue;
                }
                CastSkill(skillInfo[i], skillInfo[i].coolTime);
                return;
            }
        }

        if (distance > skillInfo[0].skillRange / 100 || coolDown.GetCoolDown(skillInfo[0].name) > 0)
        {
            return;
        }
        CastSkill(skillInfo[0], currAttackRate);
    }

    /// <summary>
    /// Walks toward enemy while it is out of the basic attack's range; in range, stops and attacks.
    /// A running attack or skill animation is finished first.
    /// </summary>
    public void MoveAndAttack()
    {
        if (enemy == null || enemy.isDead)
        {
            return;
        }
        if (!animCrl.isAnimationDone(heroState))
        {
            return;
        }
        float distance = Vector3.Distance(transform.position, enemy.transform.position);
        if (distance > skillInfo[0].skillRange / 100)
        {
            // A monster without a nav agent cannot walk and waits for targets to come in range.
            if (nav == null)
            {
                return;
            }
            // The agent and the obstacle on one unit are never on together.
            if (navObstacle != null)
            {
                navObstacle.enabled = false;
            }
            nav.enabled = true;
            nav.isStopped = false;
            nav.SetDestination(enemy.transform.position);
            return;
        }
        StopMove();
        OnAttack();
    }

    /// <summary>
    /// Stops moving and plays the stand animation, unless the unit already stands.
    /// </summary>
    public void StopToStand()
    {
        StopMove();
        currAction = ActionState.None;
        if (heroState != State.Stand)
        {
            animCrl.PlayAnim(State.Stand);
        }
    }

    /// <summary>
    /// Takes rate times CombatMgr.CaculateDamage(attacker, this), doubled on a critical hit of the
    /// attacker and nothing when this unit dodges. Hits that land on a dead unit or outside combat
    /// (delayed hits of a finished round) are ignored. Death is left to the unit's own Update.
    /// The hit that takes a monster's life to 0 or below raises the attacker's attack by
    /// GraceEffects.killAttack and heals it by GraceEffects.killHP.
    /// </summary>
    public void TakeDamage(float rate, HeroCrl attacker)
    {
        if (isDead || attacker == null || GameMgr.currGameState != GameMgr.GameState.Combat)
        {
            return;
        }
        if (SkillMgr.IsDodge(this))
        {
            ShowFloatText("闪避");
            return;
        }
        float damage = CombatMgr.CaculateDamage(attacker, this) * rate;
        if (SkillMgr.IsCritical(attacker))
        {
            damage = damage * criticalRate;
            ShowFloatText(string.Format("<color=red>暴击 -{0}</color>", (int)damage));
        }
        else
        {
            ShowFloatText(string.Format("-{0}", (int)damage));
        }
        float lifeBefore = currLife;
        currLife -= damage;
        lifeBar.RefreshLifeBar();
        // The hit that kills a monster pays the killer's blessings (Spoils 702, Bloodthirst 703).
        if (heroType == HeroType.Monster && lifeBefore > 0 && currLife <= 0)
        {
            attacker.currAttack_P += GraceEffects.killAttack;
            attacker.RecoverHp(GraceEffects.killHP);
        }
    }

    /// <summary>
    /// Heals by amount, up to full life. Life already above full (GM Wudi) is left as it is.
    /// </summary>
    public void RecoverHp(float amount)
    {
        if (isDead || currLife >= heroInfo.combatInfo.life)
        {
            return;
        }
        currLife += amount;
        currLife = currLife > heroInfo.combatInfo.life ? heroInfo.combatInfo.life : currLife;
        lifeBar.RefreshLifeBar();
    }

    /// <summary>
    /// Scripts 1, 2 and 12 are basic attacks (in slot 1, 1 and 2 mark dodge and critical, see
    /// SkillMgr.IsDodge); 0 has no script. The others are active skills.
    /// </summary>
    static bool IsActiveSkill(SkillInfo skill)
    {
        switch (skill.scriptID)
        {
            case 0:
            case 1:
            case 2:
            case 12:
                return false;
        }
        return true;
    }

    /// <summary>
    /// Faces enemy and starts the skill; SkillMgr plays its animation and times its hits.
    /// </summary>
    void CastSkill(SkillInfo skill, float coolTime)
    {
        StopMove();
        Vector3 target = enemy.transform.position;
        transform.LookAt(new Vector3(target.x, transform.position.y, target.z));
        coolDown.SetCoolDown(skill.name, coolTime);
        currAction = ActionState.Doing;
        SkillMgr.StartSkill(skill.classID, this, enemy);
    }

    /// <summary>
    /// Turns the nav agent off and the obstacle on, so standing units are walked around.
    /// </summary>
    void StopMove()
    {
        if (nav != null && nav.enabled)
        {
            nav.isStopped = true;
            nav.ResetPath();
            nav.enabled = false;
        }
        if (navObstacle != null)
        {
            navObstacle.enabled = true;
        }
    }

    void ShowFloatText(string text)
    {
        Vector3 pos = transform.position + Vector3.up * 2f;
        if (floatText == null)
        {
            floatText = new FloatText(text, pos, heroModel);
        }
        else
        {
            floatText.ShowFloatText(text, pos);
        }
    }
}
