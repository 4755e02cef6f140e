/// <summary>
/// Static state for the hammer tower, the tower entity with ID 1006: parts, level, experience and
/// repair counters. Init and ShutDown reset the same values. Stat changes are written into the
/// shared entity's heroInfo and then pushed to live towers through HeroMgr.ResetTowerProp. AddSkill
/// appends a skill ID to the entity and, when a hammer tower is placed (hammerCrl not null), also
/// to that tower's base and current skill lists, rebuilding its skillInfo from config. AddExp can
/// raise the level at most twice per call; the threshold is 120 up to level 5 and 240 above it.
/// Each level adds fixed life, attack and defence. ChangeParts ignores any change that would make
/// parts negative, and the Change* methods multiply one stat by a rate.
/// </summary>
public class HammerMgr
{
    public static int parts;
    public static BuildingInfo hammerInfo;
    public static TowerCrl hammerCrl;
    public static int level;
    public static int repair;
    public static int maxRepair;
    public static int exp;

    public static int maxExp
    {
        get
        {
            return level > 5 ? 240 : 120;
        }
    }

    public static void Init()
    {
        parts = 0;
        hammerCrl = null;
        level = 1;
        repair = 0;
        maxRepair = 80;
        exp = 0;
    }

    public static void ShutDown()
    {
        parts = 0;
        hammerCrl = null;
        level = 1;
        repair = 0;
        maxRepair = 80;
        exp = 0;
    }

    public static void AddSkill(int skillID)
    {
        if (hammerCrl == null)
        {
            HeroInfo _heroInfo = HeroMgr.GetTowerEntity(1006).heroInfo;
            int[] skill = new int[_heroInfo.skillID.Length + 1];
            _heroInfo.skillID.CopyTo(skill, 0);
            skill[skill.Length - 1] = skillID;
            _heroInfo.skillID = skill;
        }
        else
        {
            HeroInfo _heroInfo = HeroMgr.GetTowerEntity(1006).heroInfo;
            int[] skill = new int[_heroInfo.skillID.Length + 1];
            _heroInfo.skillID.CopyTo(skill, 0);
            skill[skill.Length - 1] = skillID;
            _heroInfo.skillID = skill;

            skill = new int[hammerCrl.baseTowerInfo.skillID.Length + 1];
            hammerCrl.baseTowerInfo.skillID.CopyTo(skill, 0);
            skill[skill.Length - 1] = skillID;
            hammerCrl.baseTowerInfo.skillID = skill;

            hammerCrl.heroInfo.skillID = skill;
            hammerCrl.skillInfo = new SkillInfo[skill.Length];
            for (int i = 0; i < skill.Length; i++)
            {
                hammerCrl.skillInfo[i] = ConfigManager.GetSkill(skill[i]);
            }
        }
    }

    public static void AddExp(int _exp)
    {
        exp += _exp;

        if (exp >= maxExp)
        {
            exp -= maxExp;
            level += 1;

            ChangeLevelProp();

            if (exp >= maxExp)
            {
                exp -= maxExp;
                level += 1;

                ChangeLevelProp();
            }

            MessageMgr.SetTip("蛮锤等级提升，属性得到增强!");
        }
    }

    static void ChangeLevelProp()
    {
        HeroInfo _heroInfo = HeroMgr.GetTowerEntity(1006).heroInfo;
        _heroInfo.combatInfo.life += 400;
        _heroInfo.combatInfo.pAttack += 20;
        _heroInfo.combatInfo.mAttack += 20;
        _heroInfo.combatInfo.pDefence += 2;
        _heroInfo.combatInfo.mDefence += 2;

        HeroMgr.ResetTowerProp();
    }

    public static void ChangeParts(int _parts)
    {
        if (parts + _parts < 0)
        {
            return;
        }

        parts += _parts;
    }

    public static void ChangeLife(float rate)
    {
        HeroInfo _heroInfo = HeroMgr.GetTowerEntity(1006).heroInfo;
        _heroInfo.combatInfo.life = _heroInfo.combatInfo.life * rate;

        HeroMgr.ResetTowerProp();
    }

    public static void ChangeAttackP(float rate)
    {
        HeroInfo _heroInfo = HeroMgr.GetTowerEntity(1006).heroInfo;
        _heroInfo.combatInfo.pAttack = _heroInfo.combatInfo.pAttack * rate;

        HeroMgr.ResetTowerProp();
    }

    public static void ChangeAttackM(float rate)
    {
        HeroInfo _heroInfo = HeroMgr.GetTowerEntity(1006).heroInfo;
        _heroInfo.combatInfo.mAttack = _heroInfo.combatInfo.mAttack * rate;

        HeroMgr.ResetTowerProp();
    }

    public static void ChangeDefenceP(float rate)
    {
        HeroInfo _heroInfo = HeroMgr.GetTowerEntity(1006).heroInfo;
        _heroInfo.combatInfo.pDefence = _heroInfo.combatInfo.pDefence * rate;

        HeroMgr.ResetTowerProp();
    }

    public static void ChangeDefenceM(float rate)
    {
        HeroInfo _heroInfo = HeroMgr.GetTowerEntity(1006).heroInfo;
        _heroInfo.combatInfo.mDefence = _heroInfo.combatInfo.mDefence * rate;

        HeroMgr.ResetTowerProp();
    }
}
