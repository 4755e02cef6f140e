/*
 * Unity component for the player's commander hero: setup, per-frame combat, death, skills,
 * experience and levelling. Start copies the hero entity's info into baseHeroInfo and a working
 * heroInfo, and builds the helper objects before ResetCommander uses them. Update drives
 * CommanderAI, cooldowns, animation and Fighting only while alive and in combat. Level-ups call
 * RefreshProp, which recomputes stats from baseHeroInfo plus per-level growth, scaled by equipment
 * and tech bonuses.
 */
using UnityEngine;
using UnityEngine.AI;

public class CommanderCrl : HeroCrl
{
    public CommanderAI commanderAI;

    public HeroInfo baseHeroInfo;

    public BuildingCrl buildingCrl;

    public int currExp;
    public int level;
    public int skillPoint;
    public int skillLevel1;
    public int skillLevel2;
    public int skillLevel3;
    public int skillLevel4;
    public float levelUpLife;
    public float levelUpMana;
    public int reduceTotalHP;
    public int recoverLife;
    public float recovermana;

    private Collider commanderCollider;

    /// <summary>
    /// Experience needed for the next level: 400 per level up to level 4, then 800 per level beyond
    /// that. Level 3 needs 1200, level 5 needs 2400 and level 6 needs 3200.
    /// </summary>
    public int maxExp
    {
        get
        {
            return (((level > 4) ? (4 * 400 + (level - 4) * 800) : (level * 400)));
        }
    }

    /// <summary>
    /// Bonus life from levels past the first; it is zero at level 1.
    /// </summary>
    public float addCommanderLife
    {
        get
        {
            return (level - 1) * levelUpLife;
        }
    }

    public float addCommanderMana
    {
        get
        {
            return (level - 1) * levelUpMana;
        }
    }

    public float addCommanderAttack_P
    {
        get
        {
            return (level - 1) * heroInfo.combatInfo.pAttackGrow;
        }
    }

    public float addCommanderDefence_P
    {
        get
        {
            return (level - 1) * heroInfo.combatInfo.pDefenceGrow;
        }
    }

    public float addCommanderDefence_M
    {
        get
        {
            return (level - 1) * heroInfo.combatInfo.mDefenceGrow;
        }
    }

    /// <summary>
    /// The order matters. ResetCommander reads nav, navObstacle, commanderCollider, lifeBar,
    /// commanderAI and skillInfo[0], so all of them are set up first.
    /// </summary>
    void Start()
    {
        heroType = HeroType.Commander;
        nav = GetComponent<NavMeshAgent>();
        navObstacle = GetComponent<NavMeshObstacle>();
        commanderCollider = GetComponent<Collider>();
        // Any obstacle radius of 0.1 or more is reset to 0.5; smaller radii are kept.
        if (navObstacle.radius >= 0.1f)
        {
            navObstacle.radius = 0.5f;
        }
        navObstacle.carvingMoveThreshold = 0.2f;
        animCrl = new AnimCrl(this);
        commanderAI = new CommanderAI(this);
        coolDown = new CoolDown();
        lifeBar = new LifeBar(this);
        heroModel = gameObject;
        // baseHeroInfo stays the unscaled source for RefreshProp. heroInfo is a separate copy that
        // receives the scaled values.
        baseHeroInfo = PublicFuction.CopyHeroInfo(HeroEntityMgr.hero.heroInfo);
        heroInfo = PublicFuction.CopyHeroInfo(baseHeroInfo);
        skillInfo = new SkillInfo[heroInfo.skillID.Length];
        for (int i = 0; i < heroInfo.skillID.Length; i++)
        {
            skillInfo[i] = ConfigManager.GetSkill(heroInfo.skillID[i]);
        }
        InitHeroProp();
        ResetCommander();
        currMana = heroInfo.combatInfo.mana;
        CommanderTips.Init();
    }

    void Update()
    {
        if (!isDead && GameMgr.currGameState == GameMgr.GameState.Combat)
        {
            commanderAI.DoAI();
            coolDown.UpdateTime(Time.deltaTime);
            animCrl.OnUpdate(Time.deltaTime);
            lifeBar.FaceToCamera();
            Fighting();
        }
    }

    private void InitHeroProp()
    {
        currExp = 0;
        level = 1;
        skillPoint = 1;
        skillLevel1 = 0;
        skillLevel2 = 0;
        skillLevel3 = 0;
        skillLevel4 = 0;
        levelUpLife = heroInfo.combatInfo.lifeGrow;
        levelUpMana = heroInfo.combatInfo.manaGrow;
        recoverLife = 0;
        recovermana = 0;
        reduceTotalHP = 6;
    }

    /// <summary>
    /// Restores full stats from heroInfo and places the commander at its building, or at (3.5, 0,
    /// 3.5) when there is none. Navigation is disabled and the search timer is stopped, so the
    /// commander waits idle.
    /// </summary>
    public void ResetCommander()
    {
        currLife = heroInfo.combatInfo.life;
        currAttack_P = heroInfo.combatInfo.pAttack;
        currAttack_M = heroInfo.combatInfo.mAttack;
        currDefence_P = heroInfo.combatInfo.pDefence;
        currDefence_M = heroInfo.combatInfo.mDefence;
        currAttackRate = skillInfo[0].coolTime;
        currRunSpeed = heroInfo.combatInfo.runSpeed;
        // Run speed is stored scaled by 100: a runSpeed of 350 gives a nav speed of 3.5.
        nav.speed = currRunSpeed / 100;
        lifeBar.RefreshLifeBar();
        lifeBar.lifeBar.gameObject.SetActive(false);
        navObstacle.enabled = false;
        nav.enabled = false;
        commanderCollider.enabled = true;
        isDead = false;
        if (buildingCrl != null)
        {
            transform.position = buildingCrl.position;
        }
        else
        {
            transform.position = new Vector3(3.5f, 0, 3.5f);
        }
        animCrl.PlayAnim(State.Stand);
        commanderAI.StopTimer();
    }

    /// <summary>
    /// Picks the nearest monster, or clears the enemy when the monster list is empty.
    /// </summary>
    public void FindEnemy()
    {
        if (HeroMgr.monsterList.Count < 1)
        {
            enemy = null;
        }
        else
        {
            enemy = GetNearestMonster();
        }
    }

    /// <summary>
    /// Repeated calls are skipped once heroState is Die. Otherwise each death costs reduceTotalHP
    /// from the shared total (6 after InitHeroProp).
    /// </summary>
    public void ToDie()
    {
        if (heroState == State.Die)
        {
            return;
        }
        animCrl.PlayAnim(State.Die);
        commanderAI.StopTimer();

        MineralMgr.ChangeTotalHP(-reduceTotalHP);
    }

    /// <summary>
    /// Cooldowns are keyed by skill name. The mana cost is scaled by two reduction factors: a cost
    /// of 50 with factors 0.9 and 1 costs 45. Only indexes 1, 3 and 4 run a skill script, but any
    /// index that passes the checks still spends mana and starts the cooldown.
    /// </summary>
    public void UseSkill(int skillIndex)
    {
        string _skillName = skillInfo[skillIndex].name;

        if (coolDown.coolDownDic.ContainsKey(_skillName) && coolDown.coolDownDic[_skillName] > 0)
        {
            return;
        }

        float manaCost = skillInfo[skillIndex].mana * TechEffects.manaReduce * GraceEffects.manaReduce;
        if ((currMana - manaCost) < 0)
        {
            return;
        }

        switch (skillIndex)
        {
            case 1:
                SkillMgr.Script_008(this);
                break;
            case 3:
                SkillMgr.Script_009(skillInfo[skillIndex].effect, this);
                break;
            case 4:
                SkillMgr.Script_010(skillInfo[skillIndex].effect, this);
                break;
        }

        currMana -= manaCost;

        CommanderTips.RefreshManaBar();

        if (coolDown.coolDownDic.ContainsKey(_skillName))
        {
            coolDown.SetCoolDown(_skillName, skillInfo[skillIndex].coolTime);
        }
        else
        {
            coolDown.AddCoolDown(_skillName, skillInfo[skillIndex].coolTime);
        }
    }

    /// <summary>
    /// During a trial event, zero life only flags the trial as failed and returns each frame,
    /// without the death path. Otherwise, zero life disables navigation and collision, marks the
    /// commander dead and calls ToDie.
    /// </summary>
    void Fighting()
    {
        if (currLife <= 0 && EventMgr.currEvent != null && EventMgr.currEvent.type == "trial")
        {
            EventMgr.isTrialFailed = true;
            return;
        }

        if (currLife <= 0 && !isDead)
        {
            nav.enabled = false;
            navObstacle.enabled = false;
            commanderCollider.enabled = false;
            isDead = true;
        }
        if (isDead)
        {
            ToDie();
            return;
        }

        if (enemy != null && enemy.isDead)
        {
            FindEnemy();
        }

        OnAttack();
    }

    /// <summary>
    /// At most one level is gained per call, and the surplus carries over. At level 1 (max 400),
    /// 500 experience leaves level 2 with 100.
    /// </summary>
    public void AddExp(int exp)
    {
        currExp += exp;
        if (currExp >= maxExp)
        {
            currExp -= maxExp;
            level += 1;

            MessageMgr.SetTip("等级提升！");

            LevelUp();
        }

        CommanderTips.RefreshExpBar();
    }

    /// <summary>
    /// Skill IDs 2 to 5 map to skillLevel1 to skillLevel4; any other ID is ignored.
    /// </summary>
    public void AddSkillLevel(int skillID)
    {
        switch (skillID)
        {
            case 2:
                skillLevel1 += 1;
                break;
            case 3:
                skillLevel2 += 1;
                break;
            case 4:
                skillLevel3 += 1;
                break;
            case 5:
                skillLevel4 += 1;
                break;
            default:
                break;
        }
    }

    public int GetSkillLevel(int skillID)
    {
        switch (skillID)
        {
            case 2:
                return skillLevel1;
            case 3:
                return skillLevel2;
            case 4:
                return skillLevel3;
            case 5:
                return skillLevel4;
            default:
                return 0;
        }

    }

    /// <summary>
    /// Skill points are granted only while the new level is 10 or less. RefreshProp refills life,
    /// but the life bar is redrawn only when the commander is alive.
    /// </summary>
    private void LevelUp()
    {
        if (level <= 10)
        {
            skillPoint += 1;

            SkillWd.RefreshSkillRedpoint();

            MessageMgr.SetTip("主将获得新的技能点");
        }

        RefreshProp();
        if (!isDead)
        {
            lifeBar.RefreshLifeBar();
        }

        SkillMgr.CommanderLevelUp();

        CommanderTips.RefreshManaBar();
        CommanderTips.RefreshLevel();
    }

    /// <summary>
    /// Each stat is (base + (level - 1) * growth) * (1 + equipment bonus * equipmentRate + tech
    /// bonus). For example, base life 1000 with growth 100 at level 3 gives 1200, and with bonuses
    /// of 0.1 × 1 + 0.05 it becomes 1380. Current life and the physical and defence stats are reset
    /// to these values; current mana and magic attack are not changed here.
    /// </summary>
    public void RefreshProp()
    {
        heroInfo.combatInfo.life = (baseHeroInfo.combatInfo.life + this.addCommanderLife) * (1 + EquipmentMgr.addCommanderLife * TechEffects.equipmentRate + TechEffects.addCommanderLife);
        heroInfo.combatInfo.mana = (baseHeroInfo.combatInfo.mana + this.addCommanderMana) * (1 + EquipmentMgr.addCommanderMana * TechEffects.equipmentRate + TechEffects.addCommanderMana);
        heroInfo.combatInfo.pAttack = (baseHeroInfo.combatInfo.pAttack + this.addCommanderAttack_P) * (1 + EquipmentMgr.addCommanderAttack_P * TechEffects.equipmentRate + TechEffects.addCommanderAttack_P);
        heroInfo.combatInfo.pDefence = (baseHeroInfo.combatInfo.pDefence + this.addCommanderDefence_P) * (1 + EquipmentMgr.addCommanderDefence_P * TechEffects.equipmentRate + TechEffects.addCommanderDefence_P);
        heroInfo.combatInfo.mDefence = (baseHeroInfo.combatInfo.mDefence + this.addCommanderDefence_M) * (1 + EquipmentMgr.addCommanderDefence_M * TechEffects.equipmentRate + TechEffects.addCommanderDefence_M);
        currLife = heroInfo.combatInfo.life;
        currAttack_P = heroInfo.combatInfo.pAttack;
        currDefence_P = heroInfo.combatInfo.pDefence;
        currDefence_M = heroInfo.combatInfo.mDefence;
    }

    /// <summary>
    /// Adds life, capped at the current maximum in heroInfo.
    /// </summary>
    public void RecoverCommanderHp(float amount)
    {
        currLife += amount;
        currLife = currLife > heroInfo.combatInfo.life ? heroInfo.combatInfo.life : currLife;
        lifeBar.RefreshLifeBar();
    }

    public void RecoverCommanderMp(float amount)
    {
        currMana += amount;
        currMana = currMana > heroInfo.combatInfo.mana ? heroInfo.combatInfo.mana : currMana;
        CommanderTips.RefreshManaBar();
    }
}
