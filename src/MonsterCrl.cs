using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Component on monster prefabs. HeroMgr sets heroInfo after instantiating it and keeps it in
/// HeroMgr.monsterList.
/// </summary>
public class MonsterCrl : HeroCrl
{
    public MonsterAI monsterAI;

    void Start()
    {
        heroType = HeroType.Monster;
        isInEmergency = false;
        // Some monsters have no nav agent and do not walk; neither has to carry an obstacle.
        nav = GetComponent<NavMeshAgent>();
        navObstacle = GetComponent<NavMeshObstacle>();

        animCrl = new AnimCrl(this);
        monsterAI = new MonsterAI(this);
        coolDown = new CoolDown();
        lifeBar = new LifeBar(this);
        heroModel = gameObject;
        skillInfo = new SkillInfo[heroInfo.skillID.Length];
        for (int i = 0; i < heroInfo.skillID.Length; i++)
        {
            skillInfo[i] = ConfigManager.GetSkill(heroInfo.skillID[i]);
        }
        // heroInfo is shared by every monster of the wave (HeroMgr.CreateMonster), so only the
        // current values are changed during the fight.
        currLife = heroInfo.combatInfo.life;
        currAttack_P = heroInfo.combatInfo.pAttack;
        currAttack_M = heroInfo.combatInfo.mAttack;
        currDefence_P = heroInfo.combatInfo.pDefence;
        currDefence_M = heroInfo.combatInfo.mDefence;
        // The attack rate is the cooldown of the basic attack in skill slot 0.
        currAttackRate = skillInfo[0].coolTime;
        currRunSpeed = heroInfo.combatInfo.runSpeed;
        if (nav != null)
        {
            nav.speed = currRunSpeed / 100 * EquipmentMgr.monsterSpeedDown;
        }
        // Monsters are spawned in combat, so they start searching at once.
        monsterAI.StartTimer();
    }

    void Update()
    {
        if (!isDead && GameMgr.currGameState == GameMgr.GameState.Combat)
        {
            monsterAI.DoAI();
            coolDown.UpdateTime(Time.deltaTime);
            animCrl.OnUpdate(Time.deltaTime);
            lifeBar.FaceToCamera();
            Fighting();
            if (floatText != null && floatText.obj.activeInHierarchy)
            {
                floatText.OnUpdate();
            }
        }
    }

    /// <summary>
    /// Targets the nearest tower that is not dead, or the commander if it is nearer; null when
    /// neither is left.
    /// </summary>
    public void FindEnemy()
    {
        float minDistance;
        HeroCrl nearest = GetNearest(HeroMgr.towerList, out minDistance);
        CommanderCrl commander = HeroMgr.commander;
        if (commander != null && !commander.isDead && commander.gameObject.activeInHierarchy)
        {
            float distance = Vector3.Distance(transform.position, commander.transform.position);
            if (distance < minDistance)
            {
                nearest = commander;
            }
        }
        enemy = nearest;
    }

    /// <summary>
    /// Plays the death once the monster has been taken out of the live list (CombatMgr, on
    /// EventID.MonsterToDie), counts the kill for the KillMonster achievements, pays the kill, and
    /// destroys the monster when the die animation has played.
    /// </summary>
    public void ToDie()
    {
        AchievementMgr.instance.FinishProgress(AchievementCondition.KillMonster, heroInfo.classID);
        PayKill();
        animCrl.PlayAnim(State.Die);
        lifeBar.HideLifeBar();
        monsterAI.StopTimer();
        Destroy(gameObject, animCrl.GetLength(State.Die));
    }

    /// <summary>
    /// The monster's gold, plus the commander's Gold Sense (skill 3) once learned, times the
    /// Prospecting rate, shown on the monster; its exp times the research and equipment rates goes
    /// to the commander. Both are truncated: gold 3 with Gold Sense level 1 at rate 1.1 gives 4.
    /// </summary>
    void PayKill()
    {
        CommanderCrl commander = HeroMgr.commander;
        float drop = heroInfo.gold;
        if (commander != null && commander.skillLevel2 > 0)
        {
            SkillInfo goldSense = ConfigManager.GetSkill(3);
            drop += goldSense.rate + goldSense.upRate * (commander.skillLevel2 - 1);
        }
        int gold = (int)(drop * TechEffects.dropGoldRate);
        MineralMgr.ChangeGold(gold);
        lifeBar.ShowGoldDrop(gold);
        if (commander != null)
        {
            commander.AddExp((int)(heroInfo.exp * TechEffects.expUpRate * EquipmentMgr.expUpRate));
        }
    }

    void Fighting()
    {
        // Damage and the HP curse only lower currLife; the death is sent from here, once.
        if (currLife <= 0 && !isDead)
        {
            if (nav != null)
            {
                nav.enabled = false;
            }
            if (navObstacle != null)
            {
                navObstacle.enabled = false;
            }
            EventSystem.Send(EventID.MonsterToDie, new object[] { this });
            isDead = true;
        }

        if (isDead)
        {
            return;
        }
        if (enemy != null && enemy.isDead)
        {
            FindEnemy();
        }

        OnAttack();
    }
}
