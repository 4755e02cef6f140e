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

    /// <summary>
    /// The nearest live monster within attack range, or null.
    /// </summary>
    public MonsterCrl GetNearestMonster()
    {
        // TODO(issue "Combat units")
        return null;
    }

    /// <summary>
    /// Attacks enemy with the basic attack once it is in range and the attack is ready.
    /// </summary>
    public void OnAttack()
    {
        // TODO(issue "Combat units")
    }

    /// <summary>
    /// Moves toward enemy until it is in range, then attacks.
    /// </summary>
    public void MoveAndAttack()
    {
        // TODO(issue "Combat units")
    }

    /// <summary>
    /// Stops moving and plays the stand animation.
    /// </summary>
    public void StopToStand()
    {
        // TODO(issue "Combat units")
    }

    /// <summary>
    /// Takes rate times the damage attacker deals to this unit.
    /// </summary>
    public void TakeDamage(float rate, HeroCrl attacker)
    {
        // TODO(issue "Combat units")
    }

    /// <summary>
    /// Heals by amount, up to full life.
    /// </summary>
    public void RecoverHp(float amount)
    {
        // TODO(issue "Combat units")
    }
}
