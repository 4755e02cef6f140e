/*
 * Routes death events from the shared event system to the dying monster or tower, and computes
 * combat damage. Init and ShutDown must be paired so the two handlers are subscribed once and
 * removed together. CaculateDamage starts from physical plus magic attack, each scaled down by the
 * target's matching defence, and then applies equipment, tech and round-type multipliers.
 */
using UnityEngine;

public class CombatMgr
{
    public static void Init()
    {
        EventSystem.SubscribeToEvent(EventID.MonsterToDie, OnMonsterToDie);
        EventSystem.SubscribeToEvent(EventID.TowerToDie, OnTowerToDie);
    }

    public static void ShutDown()
    {
        EventSystem.UnsubscribeFromEvent(EventID.MonsterToDie, OnMonsterToDie);
        EventSystem.UnsubscribeFromEvent(EventID.TowerToDie, OnTowerToDie);
    }

    /// <summary>
    /// The dying monster arrives as the first cookie. It is removed from HeroMgr.monsterList before
    /// ToDie, so enemy searches no longer pick it.
    /// </summary>
    static void OnMonsterToDie(EventID eid, params object[] cookies)
    {
        MonsterCrl _monsterCrl = (MonsterCrl)cookies[0];
        HeroMgr.monsterList.Remove(_monsterCrl);
        _monsterCrl.ToDie();
    }

    static void OnTowerToDie(EventID eid, params object[] cookies)
    {
        TowerCrl _towerCrl = (TowerCrl)cookies[0];
        HeroMgr.towerList.Remove(_towerCrl);
        _towerCrl.ToDie();
    }

    /// <summary>
    /// A tower attacker takes the equipment and tech damage-up rates. A tower target takes the
    /// damage-down rates, which replace the attack rate when both sides are towers. With
    /// isDamageMore, damage to the commander grows 1% per unit of GameMgr.combatTime: at 30 the
    /// factor is 1.3.
    /// </summary>
    public static float CaculateDamage(HeroCrl attackHero, HeroCrl damageHero)
    {
        float ratePlus = 1;
        if (attackHero.heroType == HeroCrl.HeroType.Tower)
        {
            ratePlus = EquipmentMgr.damageUpRate * TechEffects.damageUpRate;
        }

        if (damageHero.heroType == HeroCrl.HeroType.Tower)
        {
            ratePlus = EquipmentMgr.damageDownRate * TechEffects.damageDownRate;
        }
        float damage = attackHero.currAttack_P * ReduceDamage(damageHero.currDefence_P) + attackHero.currAttack_M * ReduceDamage(damageHero.currDefence_M);

        if (damageHero.heroType == HeroCrl.HeroType.Commander)
        {
            damage = TechEffects.commanderDamageDown * damage;
        }

        if (attackHero.heroType == HeroCrl.HeroType.Commander && GameMgr.currRoundType == RoundType.Elite)
        {
            damage = TechEffects.eliteRate * damage;
        }

        if (damageHero.heroType == HeroCrl.HeroType.Commander && TechEffects.isDamageMore)
        {
            float rate = 0.01f;
            ratePlus = ratePlus * (1 + GameMgr.combatTime * rate);
        }
        
        return ratePlus * damage;
    }

    /// <summary>
    /// Defence 0 gives 1 (full damage), defence 100 gives 0.5, and defence 300 gives 0.25.
    /// </summary>
    static float ReduceDamage(float defence)
    {
        return 100 / (defence + 100);
    }

    /// <summary>
    /// Multiplies the current nav speed of each tower, so repeated calls compound the speed-up. A
    /// multiplier of 1 changes nothing and is skipped.
    /// </summary>
    public static void TowerSpeedUp()
    {
        if (EquipmentMgr.towerSpeedUp == 1)
        {
            return;
        }
        for (int i = 0; i < HeroMgr.towerList.Count; i++)
        {
            HeroMgr.towerList[i].nav.speed = HeroMgr.towerList[i].nav.speed * EquipmentMgr.towerSpeedUp;
        }
    }
}
