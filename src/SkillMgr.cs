/*
 * Runs combat skills for the commander, towers and monsters. StartSkill loads a skill's config and
 * picks a Script_ method by its scriptID. That method plays an animation and schedules one-shot
 * timers that spawn effects or bullets and apply damage at fixed fractions of the clip length.
 * Bullets and buffs live in two static lists: Init creates them, ShutDown drops them, and OnUpdate
 * advances them every frame, disposing any entry whose update reports it is done. OnUpdate also
 * starts the search timer of the first pending reinforcement. Init must run before any skill that
 * makes a bullet or buff, since CreateBullet and CreateBuff add to these lists without a null
 * check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillMgr
{
    /// <summary>
    /// Bullets in flight. Null before Init and after ShutDown, when BulletFly returns at once.
    /// </summary>
    static List<Bullet> bulletList;
    /// <summary>
    /// Active buffs. BuffTimer removes each one once its Update returns true, and ResetBuff
    /// disposes and clears all of them.
    /// </summary>
    static List<Buff> buffList;

    public SkillMgr()
    {
    }

    public static void Init()
    {
        bulletList = new List<Bullet>();
        buffList = new List<Buff>();
    }
    public static void ShutDown()
    {
        // After this, BulletFly and BuffTimer return early until Init runs again.
        bulletList = null;
        buffList = null;
    }

    public static void OnUpdate()
    {
        // Only the first reinforcement is checked, once per frame. Setting isReinforcement before
        // StartTimer keeps later frames from starting its timer again. An entry whose towerAI is
        // still null is retried on later frames.
        if (HeroMgr.reinforcementsList != null && HeroMgr.reinforcementsList.Count > 0 && !HeroMgr.reinforcementsList[0].isReinforcement && HeroMgr.reinforcementsList[0].towerAI != null)
        {
            HeroMgr.reinforcementsList[0].isReinforcement = true;
            HeroMgr.reinforcementsList[0].towerAI.StartTimer();
        }
        // Bullets advance before buffs, and both use this frame's Time.deltaTime.
        BulletFly();
        BuffTimer();
    }

    public static void StartSkill(int skillID, params object[] cookies)
    {
        // cookies must hold at least two entries, the caster and then the target. An entry of
        // another type throws on the cast, while a null passes through as a null controller.
        // Several scripts never read the target.
        SkillInfo skillInfo = ConfigManager.GetSkill(skillID);
        int effect = skillInfo.effect;
        HeroCrl selfCrl = (HeroCrl)cookies[0];
        HeroCrl targetCrl = (HeroCrl)cookies[1];
        // A scriptID not listed here does nothing. effect is the visual id handed on to bullets,
        // effects or buffs.
        switch (skillInfo.scriptID)
        {
            case 1:
                Script_001(selfCrl, targetCrl, skillInfo);
                break;
            case 2:
                Script_002(effect, selfCrl, targetCrl, skillInfo);
                break;
            case 3:
                Script_003(effect, selfCrl, targetCrl, skillInfo);
                break;
            case 4:
                Script_004(effect, selfCrl, skillInfo);
                break;
            case 5:
                Script_005(effect, selfCrl, targetCrl, skillInfo);
                break;
            case 6:
                Script_006(effect, selfCrl, skillInfo);
                break;
            case 7:
                Script_007(effect, selfCrl, targetCrl, skillInfo);
                break;
            case 11:
                Script_011(effect, selfCrl, skillInfo);
                break;
            case 12:
                Script_012(effect, selfCrl, targetCrl, skillInfo);
                break;
            case 101:
                Script_101(effect, selfCrl, skillInfo);
                break;
            case 102:
                Script_102(effect, selfCrl, skillInfo);
                break;
        }
    }
    /// <summary>
    /// 用于英灵点击后查看技能说明
    /// </summary>
    public static string ShowSkillDesc(int skillID)
    {
        // Text is chosen by skillID itself, not scriptID, and any ID not listed returns the
        // default string. For the commander's skills the shown value adds upRate for each level
        // above one, and Mathf.Max keeps levels below one from lowering it. For example, rate 1.5,
        // upRate 0.1 and skillLevel1 3 give (1.5 + 0.1 × 2) × 100 = 170.
        SkillInfo skillInfo = ConfigManager.GetSkill(skillID);
        string skillDesc = "无";
        switch (skillID)
        {
            case 2:
                // With no commander, the base rate alone is shown.
                if (HeroMgr.commander == null)
                {
                    skillDesc = string.Format("主动技能，对周围{0}范围敌人造成{1}%伤害，冷却时间{2}秒，需要能量{3}", skillInfo.skillRange, skillInfo.rate * 100, skillInfo.coolTime, skillInfo.mana);
                }
                else
                {
                    skillDesc = string.Format("主动技能，对周围{0}范围敌人造成{1}%伤害，冷却时间{2}秒，需要能量{3}", skillInfo.skillRange, (skillInfo.rate + skillInfo.upRate * Mathf.Max(HeroMgr.commander.skillLevel1 - 1, 0)) * 100, skillInfo.coolTime, skillInfo.mana);
                }
                break;
            case 3:
                if (HeroMgr.commander == null)
                {
                    skillDesc = string.Format("被动技能，所有怪物的掉落源石增加{0}", skillInfo.rate);
                }
                else
                {
                    // Skill 3 shows the raw value rather than a percentage, and scales with
                    // skillLevel2.
                    skillDesc = string.Format("被动技能，所有怪物的掉落源石增加{0}", skillInfo.rate + skillInfo.upRate * Mathf.Max(HeroMgr.commander.skillLevel2 - 1, 0));
                }
                break;
            case 4:
                if (HeroMgr.commander == null)
                {
                    skillDesc = string.Format("主动技能，恢复场上所有单位{0}%血量，冷却时间{1}秒，需要能量{2}", skillInfo.rate * 100, skillInfo.coolTime, skillInfo.mana);
                }
                else
                {
                    // Skill 4 scales with skillLevel3.
                    skillDesc = string.Format("主动技能，恢复场上所有单位{0}%血量，冷却时间{1}秒，需要能量{2}", (skillInfo.rate + skillInfo.upRate * Mathf.Max(HeroMgr.commander.skillLevel3 - 1, 0)) * 100, skillInfo.coolTime, skillInfo.mana);
                }
                break;
            case 5:
                skillDesc = string.Format("终极技能，场上所有单位攻击力提升60%，持续20秒，冷却时间{1}秒，需要能量{2}", skillInfo.rate * 100, skillInfo.coolTime, skillInfo.mana);
                break;
            case 1021:
                skillDesc = string.Format("射出一枝强力箭矢，造成{0}%伤害，冷却时间{1}秒", skillInfo.rate * 100, skillInfo.coolTime);
                break;
            case 1022:
                skillDesc = string.Format("有{0}%概率闪避敌人的攻击", skillInfo.rate * 100);
                break;
            case 1023:
                skillDesc = string.Format("恢复{0}%血量并提升30%护甲与魔抗，持续10秒，冷却时间{1}秒", skillInfo.rate * 100, skillInfo.coolTime);
                break;
            case 1024:
                skillDesc = string.Format("寻找弱点对敌方发起致命一击，对目标造成{0}%伤害，冷却时间{1}秒", skillInfo.rate * 100, skillInfo.coolTime);
                break;
            case 1025:
                skillDesc = string.Format("猛烈地重击地面，对周围敌人造成{0}%伤害，冷却时间{1}秒", skillInfo.rate * 100, skillInfo.coolTime);
                break;
            case 1026:
                skillDesc = string.Format("在目标位置召唤闪电风暴，造成{0}%范围伤害，冷却时间{1}秒", skillInfo.rate * 100, skillInfo.coolTime);
                break;
            case 10261:
                skillDesc = string.Format("在目标位置召唤闪电风暴，造成{0}%范围伤害，冷却时间{1}秒", skillInfo.rate * 100, skillInfo.coolTime);
                break;
            case 1028:
                skillDesc = string.Format("发射出一道异次元的奇点能量，造成{0}%伤害，冷却时间{1}秒", skillInfo.rate * 100, skillInfo.coolTime);
                break;
            case 1029:
                skillDesc = string.Format("暂时获得天启能量，对周围敌人造成{0}%范围伤害，并使自身攻击提升40%，持续10秒，冷却时间{1}秒", skillInfo.rate * 100, skillInfo.coolTime);
                break;
            case 1030:
                // Only the text is built here; the effect itself is not applied by this method.
                skillDesc = string.Format("被动技能，加场上所有英灵{0}%血量上限", skillInfo.rate * 100);
                break;
            case 1031:
                skillDesc = string.Format("向前方发起猛击，对目标造成{0}%伤害，冷却时间{1}秒", skillInfo.rate * 100, skillInfo.coolTime);
                break;
            case 1032:
                skillDesc = string.Format("恢复{0}%血量并提升30%护甲与魔抗，持续10秒，冷却时间{1}秒", skillInfo.rate * 100, skillInfo.coolTime);
                break;
            case 1033:
                skillDesc = string.Format("挥舞重锤横扫，造成{0}%范围伤害，冷却时间{1}秒", skillInfo.rate * 100, skillInfo.coolTime);
                break;
            case 1034:
                skillDesc = string.Format("对前方发起冲锋，对目标造成{0}%伤害，冷却时间{1}秒", skillInfo.rate * 100, skillInfo.coolTime);
                break;
            case 1035:
                skillDesc = string.Format("对射出强力一箭，造成{0}%伤害，冷却时间{1}秒", skillInfo.rate * 100, skillInfo.coolTime);
                break;
            case 1036:
                skillDesc = string.Format("寻找目标弱点发起突刺，造成{0}%伤害，冷却时间{1}秒", skillInfo.rate * 100, skillInfo.coolTime);
                break;
            case 1037:
                skillDesc = string.Format("召唤熔岩围绕自身，对周围敌人造成{0}%范围伤害，并使自身攻击提升50%，持续10秒，冷却时间{1}秒", skillInfo.rate * 100, skillInfo.coolTime);
                break;
            case 1038:
                skillDesc = string.Format("射出蕴含死亡能量的一箭，造成{0}%伤害，冷却时间{1}秒", skillInfo.rate * 100, skillInfo.coolTime);
                break;
            case 1039:
                skillDesc = string.Format("暂时获得天启能量，对周围敌人造成{0}%范围伤害，并使自身攻击提升40%，持续10秒，冷却时间{1}秒", skillInfo.rate * 100, skillInfo.coolTime);
                break;
            case 1040:
                skillDesc = string.Format("暂时获得天启能量，对周围敌人造成{0}%范围伤害，并使自身攻击提升40%，持续10秒，冷却时间{1}秒", skillInfo.rate * 100, skillInfo.coolTime);
                break;
            case 1041:
                skillDesc = string.Format("召唤狂暴的波涛冲击目标，造成{0}%伤害，冷却时间{1}秒", skillInfo.rate * 100, skillInfo.coolTime);
                break;
            case 1042:
                skillDesc = string.Format("召唤狂暴的波涛冲击目标，造成{0}%伤害，冷却时间{1}秒", skillInfo.rate * 100, skillInfo.coolTime);
                break;
        }
        return skillDesc;
    }

    /// <summary>
    /// 槽位英灵攻击脚本--近战
    /// </summary>
    private static void Script_001(HeroCrl selfCrl, HeroCrl targetCrl, SkillInfo skillInfo)
    {
        // Damage lands at 40% of the attack clip, so a 1-second clip gives 0.4 s. Each timer is
        // named with a fresh Guid string, so concurrent casts get distinct timer names.
        selfCrl.animCrl.PlayAnim(State.Attack);
        float delayPercent = 0.4f;
        float delayTime = selfCrl.animCrl.GetLength(State.Attack) * delayPercent;
        Timer.StartOnce(string.Format("{0}", Guid.NewGuid()), delayTime, (userdata) =>
        {
            targetCrl.TakeDamage(skillInfo.rate, selfCrl);
        });
        // An extra strike on a random monster, for the commander only. It uses the same 0.4 delay
        // and may pick the same monster as targetCrl.
        if (TechEffects.isMoreTarget && HeroMgr.monsterList.Count > 0 && selfCrl.heroType == HeroCrl.HeroType.Commander)
        {
            HeroCrl randomEnemy = HeroMgr.monsterList[Global.random.Range(0, HeroMgr.monsterList.Count)];
            Timer.StartOnce(string.Format("{0}", Guid.NewGuid()), delayTime, (userdata) =>
            {
                randomEnemy.TakeDamage(skillInfo.rate, selfCrl);
            });
        }
        if (GraceEffects.isStarAttack && HeroMgr.monsterList.Count > 0 && selfCrl.heroType == HeroCrl.HeroType.Commander)
        {
            // Rolls below 50 end the method here. This skips only the star strike, because the
            // timers above are already scheduled.
            int roll = Global.random.Range(0, 100);
            if (roll < 50)
            {
                return;
            }
            delayPercent = 0.5f;
            delayTime = selfCrl.animCrl.GetLength(State.Attack) * delayPercent;
            // The position is copied now, so the effect and the splash land where the target stood
            // at cast time even if it moves or dies.
            Vector3 targetPos = targetCrl.transform.position;
            Timer.StartOnce(string.Format("{0}", Guid.NewGuid()), delayTime, (userdata) =>
            {
                CreateEffect(20033, targetPos);
            });

            delayPercent = 0.5f;
            delayTime = selfCrl.animCrl.GetLength(State.Attack) * delayPercent;
            float attackRadios = 2f;
            // The splash list is gathered at cast time within radius 2 of that position, so
            // monsters that arrive during the delay are not hit. Its rate is fixed at 0.7 rather
            // than taken from the skill.
            List<MonsterCrl> attackList = GetMonsterAround(targetPos, attackRadios);
            Timer.StartOnce(string.Format("{0}", Guid.NewGuid()), delayTime, (userdata) =>
            {
                MonstersTakeDamage(attackList, selfCrl, 0.7f);
            });
        }
    }
    /// <summary>
    /// 槽位英灵攻击脚本--远程
    /// </summary>
    private static void Script_002(int effect, HeroCrl selfCrl, HeroCrl targetCrl, SkillInfo skillInfo)
    {
        // The bullet spawns at 50% of the clip, and damage comes at 60% from its own timer.
        // CreateBullet deals no damage, so hit timing does not depend on how the bullet travels.
        selfCrl.animCrl.PlayAnim(State.Attack);
        float delayPercent = 0.5f;
        float delayTime = selfCrl.animCrl.GetLength(State.Attack) * delayPercent;
        Timer.StartOnce(string.Format("{0}", Guid.NewGuid()), delayTime, (userdata) =>
        {
            CreateBullet(effect, selfCrl, targetCrl);
        });
        delayPercent = 0.6f;
        float delayTime2 = selfCrl.animCrl.GetLength(State.Attack) * delayPercent;
        Timer.StartOnce(string.Format("{0}", Guid.NewGuid()), delayTime2, (userdata) =>
        {
            targetCrl.TakeDamage(skillInfo.rate, selfCrl);
        });
    }
    /// <summary>
    /// 主角技能脚本--单体物理
    /// </summary>
    private static void Script_003(int effect, HeroCrl selfCrl, HeroCrl targetCrl, SkillInfo skillInfo)
    {
        // Same pattern as Script_002, but on the Skill1 clip at 40% for the bullet and 50% for the
        // damage.
        selfCrl.animCrl.PlayAnim(State.Skill1);
        float delayPercent = 0.4f;
        float delayTime = selfCrl.animCrl.GetLength(State.Skill1) * delayPercent;
        Timer.StartOnce(string.Format("{0}", Guid.NewGuid()), delayTime, (userdata) =>
        {
            CreateBullet(effect, selfCrl, targetCrl);
        });
        delayPercent = 0.5f;
        float delayTime2 = selfCrl.animCrl.GetLength(State.Skill1) * delayPercent;
        Timer.StartOnce(string.Format("{0}", Guid.NewGuid()), delayTime2, (userdata) =>
        {
            targetCrl.TakeDamage(skillInfo.rate, selfCrl);
        });
    }
    /// <summary>
    /// 主角技能脚本--回复单位Hp并加护盾
    /// </summary>
    private static void Script_004(int effect, HeroCrl selfCrl, SkillInfo skillInfo)
    {
        // The buff and the heal both apply at once, with no timer. The heal is combatInfo.life
        // times rate, so life 1000 and rate 0.3 restore 300. The buff lasts 10.
        selfCrl.animCrl.PlayAnim(State.Skill1);
        int duration = 10;
        CreateBuff(effect, selfCrl, duration, Buff.BuffType.EarthShield);
        selfCrl.RecoverHp(selfCrl.heroInfo.combatInfo.life * skillInfo.rate);
    }
    /// <summary>
    /// 主角技能脚本--单体伤害（无特效）
    /// </summary>
    private static void Script_005(int effect, HeroCrl selfCrl, HeroCrl targetCrl, SkillInfo skillInfo)
    {
        selfCrl.animCrl.PlayAnim(State.Skill1);
        // No effect or bullet is spawned; the damage lands at 30% of the Skill1 clip.
        float delayPercent = 0.3f;
        float delayTime = selfCrl.animCrl.GetLength(State.Skill1) * delayPercent;
        Timer.StartOnce(string.Format("{0}", Guid.NewGuid()), delayTime, (userdata) =>
        {
            targetCrl.TakeDamage(skillInfo.rate, selfCrl);
        });
    }
    /// <summary>
    /// 主角技能脚本--自身周围范围物理
    /// </summary>
    private static void Script_006(int effect, HeroCrl selfCrl, SkillInfo skillInfo)
    {
        selfCrl.animCrl.PlayAnim(State.Skill1);
        float delayPercent = 0.5f;
        float delayTime = selfCrl.animCrl.GetLength(State.Skill1) * delayPercent;
        // The caster's position is copied at cast time, and both the effect and the radius-2.5 hit
        // list use it.
        Vector3 selfPos = selfCrl.transform.position;
        Timer.StartOnce(string.Format("{0}", Guid.NewGuid()), delayTime, (userdata) =>
        {
            CreateEffect(effect, selfPos);
        });
        delayPercent = 0.5f;
        float delayTime2 = selfCrl.animCrl.GetLength(State.Skill1) * delayPercent;
        float attackRadios = 2.5f;
        List<MonsterCrl> attackList = GetMonsterAround(selfPos, attackRadios);
        Timer.StartOnce(string.Format("{0}", Guid.NewGuid()), delayTime2, (userdata) =>
        {
            MonstersTakeDamage(attackList, selfCrl, skillInfo.rate);
        });
    }
    /// <summary>
    /// 主角技能脚本--范围物理
    /// </summary>
    private static void Script_007(int effect, HeroCrl selfCrl, HeroCrl targetCrl, SkillInfo skillInfo)
    {
        selfCrl.animCrl.PlayAnim(State.Skill1);
        float delayPercent = 0.5f;
        float delayTime = selfCrl.animCrl.GetLength(State.Skill1) * delayPercent;
        // The area is centred on the target's position at cast time with radius 2. The hit list is
        // captured now, and the damage lands at half of the Skill1 clip.
        Vector3 targetPos = targetCrl.transform.position;
        Timer.StartOnce(string.Format("{0}", Guid.NewGuid()), delayTime, (userdata) =>
        {
            CreateEffect(effect, targetPos);
        });
        delayPercent = 0.5f;
        float delayTime2 = selfCrl.animCrl.GetLength(State.Skill1) * delayPercent;
        float attackRadios = 2f;
        List<MonsterCrl> attackList = GetMonsterAround(targetPos, attackRadios);
        Timer.StartOnce(string.Format("{0}", Guid.NewGuid()), delayTime2, (userdata) =>
        {
            MonstersTakeDamage(attackList, selfCrl, skillInfo.rate);
        });
    }
    /// <summary>
    /// 主角技能脚本--范围物理(大地祝福)(沧海与桑田)
    /// </summary>
    public static void Script_008(HeroCrl selfCrl)
    {
        selfCrl.animCrl.PlayAnim(State.Skill1);
        float delayPercent = 0.5f;
        float delayTime = selfCrl.animCrl.GetLength(State.Skill1) * delayPercent;
        Vector3 selfPos = selfCrl.transform.position;
        Timer.StartOnce(string.Format("{0}", Guid.NewGuid()), delayTime, (userdata) =>
        {
            // The effect and the damage both fire at half of Skill1. The hit list covers radius 4
            // around the caster and is captured at cast time.
            CreateEffect(10028, selfPos);
        });
        delayPercent = 0.5f;
        float delayTime2 = selfCrl.animCrl.GetLength(State.Skill1) * delayPercent;
        float attackRadios = 4f;
        List<MonsterCrl> attackList = GetMonsterAround(selfCrl.transform.position, attackRadios);
        // The rate grows linearly with the commander's skillLevel1 and uses the caster's slot-1
        // skill info. For example, level 3, upRate 0.1 and rate 1.5 give 2 × 0.1 + 1.5 = 1.7.
        float rate = (HeroMgr.commander.skillLevel1 - 1) * selfCrl.skillInfo[1].upRate + selfCrl.skillInfo[1].rate;
        Timer.StartOnce(string.Format("{0}", Guid.NewGuid()), delayTime2, (userdata) =>
        {
            MonstersTakeDamage(attackList, selfCrl, rate);
        });
    }
    /// <summary>
    /// 主角技能脚本--回复所有英灵HP(伟大的光辉)
    /// </summary>
    public static void Script_009(int effect, HeroCrl selfCrl)
    {
        // Uses the slot-3 skill info with the commander's skillLevel3, and plays no animation.
        // Every tower, and then the commander, gets an effect parented to its transform so the
        // effect follows the unit. Each is healed by its own combatInfo.life times rate.
        float rate = (HeroMgr.commander.skillLevel3 - 1) * selfCrl.skillInfo[3].upRate + selfCrl.skillInfo[3].rate;
        for (int i = 0; i < HeroMgr.towerList.Count; i++)
        {
            Effect towerEffect = CreateEffect(effect, HeroMgr.towerList[i].transform.position);
            towerEffect.Transform.parent = HeroMgr.towerList[i].transform;
            HeroMgr.towerList[i].RecoverHp(HeroMgr.towerList[i].heroInfo.combatInfo.life * rate);
        }
        Effect commanderEffect = CreateEffect(effect, HeroMgr.commander.transform.position);
        commanderEffect.Transform.parent = HeroMgr.commander.transform;
        // The commander heals through RecoverCommanderHp rather than RecoverHp.
        HeroMgr.commander.RecoverCommanderHp(HeroMgr.commander.heroInfo.combatInfo.life * rate);
    }
    /// <summary>
    /// 主角技能脚本--增加全体攻击力
    /// </summary>
    public static void Script_010(int effect, HeroCrl selfCrl)
    {
        // Every tower and the commander get a 20-second DragonMad buff, each with its own attached
        // effect. selfCrl is not read.
        int duration = 20;
        for (int i = 0; i < HeroMgr.towerList.Count; i++)
        {
            CreateBuff(effect, HeroMgr.towerList[i], duration, Buff.BuffType.DragonMad);
        }
        CreateBuff(effect, HeroMgr.commander, duration, Buff.BuffType.DragonMad);
    }
    /// <summary>
    /// 主角技能脚本--垂直落下
    /// </summary>
    public static void Script_011(int effect, HeroCrl selfCrl, SkillInfo skillInfo)
    {
        // The GodLanding buff starts at once. The radius-2.5 hit list is taken now, and the damage
        // comes at half of Skill1.
        int godBuffDuration = 10;
        selfCrl.animCrl.PlayAnim(State.Skill1);
        CreateBuff(effect, selfCrl, godBuffDuration, Buff.BuffType.GodLanding);

        float delayPercent = 0.5f;
        float delayTime = selfCrl.animCrl.GetLength(State.Skill1) * delayPercent;
        float attackRadios = 2.5f;
        List<MonsterCrl> attackList = GetMonsterAround(selfCrl.transform.position, attackRadios);
        Timer.StartOnce(string.Format("{0}", Guid.NewGuid()), delayTime, (userdata) =>
        {
            MonstersTakeDamage(attackList, selfCrl, skillInfo.rate);
        });
    }
    /// <summary>
    /// 槽位英灵攻击脚本--远程--波次伤害
    /// </summary>
    private static void Script_012(int effect, HeroCrl selfCrl, HeroCrl targetCrl, SkillInfo skillInfo)
    {
        selfCrl.animCrl.PlayAnim(State.Attack);
        float delayPercent = 0.5f;
        float delayTime = selfCrl.animCrl.GetLength(State.Attack) * delayPercent;
        Timer.StartOnce(string.Format("{0}", Guid.NewGuid()), delayTime, (userdata) =>
        {
            CreateBullet(effect, selfCrl, targetCrl);
        });
        delayPercent = 0.6f;
        float delayTime2 = selfCrl.animCrl.GetLength(State.Attack) * delayPercent;
        Timer.StartOnce(string.Format("{0}", Guid.NewGuid()), delayTime2, (userdata) =>
        {
            targetCrl.TakeDamage(skillInfo.rate, selfCrl);
        });
        // Unlike Script_001, this extra target applies to any caster. It gets its own bullet and
        // damage at the same 50% and 60% delays, and may be the same monster as targetCrl.
        if (TechEffects.isMoreTarget && HeroMgr.monsterList.Count > 0)
        {
            HeroCrl randomEnemy = HeroMgr.monsterList[Global.random.Range(0, HeroMgr.monsterList.Count)];

            delayPercent = 0.5f;
            delayTime = selfCrl.animCrl.GetLength(State.Attack) * delayPercent;
            Timer.StartOnce(string.Format("{0}", Guid.NewGuid()), delayTime, (userdata) =>
            {
                CreateBullet(effect, selfCrl, randomEnemy);
            });
            delayPercent = 0.6f;
            delayTime2 = selfCrl.animCrl.GetLength(State.Attack) * delayPercent;
            Timer.StartOnce(string.Format("{0}", Guid.NewGuid()), delayTime2, (userdata) =>
            {
                randomEnemy.TakeDamage(skillInfo.rate, selfCrl);
            });
        }
    }
    /// <summary>
    /// 主角技能脚本--自身周围范围物理
    /// </summary>
    private static void Script_101(int effect, HeroCrl selfCrl, SkillInfo skillInfo)
    {
        selfCrl.animCrl.PlayAnim(State.Skill1);
        float delayPercent = 0.5f;
        float delayTime = selfCrl.animCrl.GetLength(State.Skill1) * delayPercent;
        Vector3 selfPos = selfCrl.transform.position;
        Timer.StartOnce(string.Format("{0}", Guid.NewGuid()), delayTime, (userdata) =>
        {
            CreateEffect(effect, selfPos);
        });
        delayPercent = 0.5f;
        float delayTime2 = selfCrl.animCrl.GetLength(State.Skill1) * delayPercent;
        float attackRadios = 3f;
        // Works like Script_006 but hits towers, within radius 3 of the caster's cast-time
        // position.
        List<TowerCrl> attackList = GetTowerAround(selfPos, attackRadios);
        Timer.StartOnce(string.Format("{0}", Guid.NewGuid()), delayTime2, (userdata) =>
        {
            TowersTakeDamage(attackList, selfCrl, skillInfo.rate);
        });
    }
    /// <summary>
    /// 主角反制技能脚本--垂直落下
    /// </summary>
    public static void Script_102(int effect, HeroCrl selfCrl, SkillInfo skillInfo)
    {
        // Works like Script_011 but hits towers within radius 3.
        int godBuffDuration = 10;
        selfCrl.animCrl.PlayAnim(State.Skill1);
        CreateBuff(effect, selfCrl, godBuffDuration, Buff.BuffType.GodLanding);

        float delayPercent = 0.5f;
        float delayTime = selfCrl.animCrl.GetLength(State.Skill1) * delayPercent;
        float attackRadios = 3f;
        List<TowerCrl> attackList = GetTowerAround(selfCrl.transform.position, attackRadios);
        Timer.StartOnce(string.Format("{0}", Guid.NewGuid()), delayTime, (userdata) =>
        {
            TowersTakeDamage(attackList, selfCrl, skillInfo.rate);
        });
    }

    /// <summary>
    /// 闪避
    /// </summary>
    public static bool IsDodge(HeroCrl selfCrl)
    {
        // Only a slot-1 skill with scriptID 1 grants dodge, and its rate is the chance. With rate
        // 0.2, a roll of 0.15 dodges and a roll of 0.25 does not. A hero with fewer than two
        // skills never dodges.
        if (selfCrl.skillInfo.Length > 1 && selfCrl.skillInfo[1].scriptID == 1)
        {
            float dodgeRate = selfCrl.skillInfo[1].rate;
            float roll = Global.random.Range(0f, 1f);
            if (roll < dodgeRate)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 暴击
    /// </summary>
    public static bool IsCritical(HeroCrl selfCrl)
    {
        // Same test as IsDodge, but with scriptID 2 in slot 1. Because slot 1 holds one scriptID,
        // this slot can grant dodge or critical but not both.
        if (selfCrl.skillInfo.Length > 1 && selfCrl.skillInfo[1].scriptID == 2)
        {
            float criticalRate = selfCrl.skillInfo[1].rate;
            float roll = Global.random.Range(0f, 1f);
            if (roll < criticalRate)
            {
                return true;
            }
        }
        return false;
    }
    public static void CommanderLevelUp()
    {
        CreateEffect(20009, HeroMgr.commander.transform.position);
    }
    //开启石肤天赋（给所有英灵加护盾）
    public static void useStoneSkin()
    {
        // Does nothing unless the grace flag is set. Otherwise the commander and every tower get a
        // 20-second EarthShield buff.
        if (!GraceEffects.isStoneSkin)
        {
            return;
        }
        int duration = 20;
        CreateBuff(91004, HeroMgr.commander, duration, Buff.BuffType.EarthShield);
        for (int i = 0; i < HeroMgr.towerList.Count; i++)
        {
            CreateBuff(91004, HeroMgr.towerList[i], duration, Buff.BuffType.EarthShield);
        }
    }
    //开启主角道具天赋（给主角加护盾并恢复血量）
    public static void useCommanderProp()
    {
        if (!GraceEffects.commanderProp)
        {
            return;
        }
        int duration = 20;
        CreateBuff(91008, HeroMgr.commander, duration, Buff.BuffType.GodLanding);
        // Adds 40% of the current life, so 500 becomes 700.
        HeroMgr.commander.currLife = HeroMgr.commander.currLife + HeroMgr.commander.currLife * 0.4f;
    }
    private static void MonstersTakeDamage(List<MonsterCrl> monsterList, HeroCrl selfCrl, float rate)
    {
        // Each entry is null-checked because the list was captured before the delay. A null caster
        // skips every hit.
        for (int i = 0; i < monsterList.Count; i++)
        {
            if (monsterList[i] != null && selfCrl != null)
            {
                monsterList[i].TakeDamage(rate, selfCrl);
            }
        }
    }
    private static void TowersTakeDamage(List<TowerCrl> towerList, HeroCrl selfCrl, float rate)
    {
        // Uses the same guards as MonstersTakeDamage.
        for (int i = 0; i < towerList.Count; i++)
        {
            if (towerList[i] != null && selfCrl != null)
            {
                towerList[i].TakeDamage(rate, selfCrl);
            }
        }
    }
    /// <summary>
    /// The distance test is strict, so a monster exactly radios away is left out. Returns a new
    /// list, which is empty when no monster is in range.
    /// </summary>
    private static List<MonsterCrl> GetMonsterAround(Vector3 pos, float radios)
    {
        List<MonsterCrl> monsterList = new List<MonsterCrl>();
        for (int i = 0; i < HeroMgr.monsterList.Count; i++)
        {
            float dis = Vector3.Distance(HeroMgr.monsterList[i].transform.position, pos);
            if (dis < radios)
            {
                monsterList.Add(HeroMgr.monsterList[i]);
            }
        }
        return monsterList;
    }
    private static List<TowerCrl> GetTowerAround(Vector3 pos, float radios)
    {
        // Uses the same strict radius test, over HeroMgr.towerList.
        List<TowerCrl> towerList = new List<TowerCrl>();
        for (int i = 0; i < HeroMgr.towerList.Count; i++)
        {
            float dis = Vector3.Distance(HeroMgr.towerList[i].transform.position, pos);
            if (dis < radios)
            {
                towerList.Add(HeroMgr.towerList[i]);
            }
        }
        return towerList;
    }
    /// <summary>
    /// 创建特效
    /// </summary>
    private static Effect CreateEffect(int effect, Vector3 pos)
    {
        Effect newEffect = new Effect();
        newEffect.Transform.position = pos;
        newEffect.Load(effect);
        // Each effect disposes itself after 5. The timer is named with the string form of the
        // position.
        Timer.StartOnce(string.Format("{0}", newEffect.Transform.position), 5, (userdata) =>
        {
            newEffect.OnDispose();
        });
        return newEffect;
    }
    /// <summary>
    /// The effect is parented to the target so it follows it. There is no dispose timer here; its
    /// object is handed to the Buff instead.
    /// </summary>
    private static Effect CreateBuffEffect(int effect, Transform parent)
    {
        Effect buffEffect = new Effect();
        buffEffect.Transform.position = parent.position;
        buffEffect.Transform.parent = parent;
        buffEffect.Load(effect);
        return buffEffect;
    }
    /// <summary>
    /// 给某目标添加buff
    /// </summary>
    private static void CreateBuff(int effect, HeroCrl targetCrl, int duration, Buff.BuffType type)
    {
        // The Buff receives the effect object, and BuffTimer disposes it once Update reports done.
        Effect effectBuff = CreateBuffEffect(effect, targetCrl.transform);
        Buff buff = new Buff(targetCrl, duration, type, effectBuff.EffectObj);
        buffList.Add(buff);
    }
    //Buff计时器
    private static void BuffTimer()
    {
        if (buffList == null)
        {
            return;
        }
        // Iterates backward so that RemoveAt does not shift unvisited entries and skip one.
        for (int i = buffList.Count - 1; i >= 0; i--)
        {
            var dispose = buffList[i].Update(UnityEngine.Time.deltaTime);
            if (dispose)
            {
                buffList[i].Dispose();
                buffList.RemoveAt(i);
            }
        }
    }
    /// <summary>
    /// 清空buff列表
    /// </summary>
    public static void ResetBuff()
    {
        // Disposes each buff before clearing the list. Unlike BuffTimer, this reads buffList with
        // no null check, so Init must have run first.
        for (int i = buffList.Count - 1; i >= 0; i--)
        {
            buffList[i].Dispose();
        }
        buffList.Clear();
    }
    /// <summary>
    /// 创建子弹
    /// </summary>
    private static void CreateBullet(int effect, HeroCrl selfCrl, HeroCrl targetCrl)
    {
        // Called from delayed timers, when the caster or target may be gone, so either one being
        // null cancels the shot. Direction and distance are fixed from the positions at this
        // moment. For example, a caster at (0,0,0) and a target at (6,8,0) give dir (0.6,0.8,0)
        // and distence 10, passed to the Bullet with speed 20.
        if (selfCrl == null || targetCrl == null)
        {
            return;
        }
        Vector3 pos = selfCrl.transform.position;
        Vector3 dir = Vector3.Normalize(targetCrl.transform.position - selfCrl.transform.position);
        float speed = 20;
        float distence = Vector3.Distance(targetCrl.transform.position, selfCrl.transform.position);
        Bullet bullet = new Bullet(effect, pos, dir, speed, distence);
        bulletList.Add(bullet);
    }
    //子弹飞行
    private static void BulletFly()
    {
        if (bulletList == null)
        {
            return;
        }
        // Uses the same backward removal as BuffTimer. A bullet is disposed once UpdateNode
        // returns true.
        for (int i = bulletList.Count - 1; i >= 0; i--)
        {
            var dispose = bulletList[i].UpdateNode(UnityEngine.Time.deltaTime);
            if (dispose)
            {
                bulletList[i].Dispose();
                bulletList.RemoveAt(i);
            }
        }
    }
}
