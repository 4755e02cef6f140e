/// <summary>
/// Data shapes for config records: achievements, chapters and their stages, city buildings, combat
/// stats, heroes, events, items, skills, technologies and tower buildings. Managers get several of
/// these from ConfigManager and read their fields. BuildingInfo, CombatInfo and HeroInfo use
/// auto-properties with an empty constructor, while the others use public fields.
/// </summary>
public class AchievementInfo
{
    /// <summary>
    /// 1-based; used as chapterList index chapterID - 1 when points are paid.
    /// </summary>
    public int chapterID;
    public string name;
    public string desc;
    /// <summary>
    /// Must equal the name of an AchievementCondition member to match in FinishProgress.
    /// </summary>
    public string condition;
    /// <summary>
    /// Matched exactly against the rate passed to FinishProgress.
    /// </summary>
    public int rate;
    public int point;
    /// <summary>
    /// Number of matching events needed; progress stops at this value.
    /// </summary>
    public int maxCount;
}

/// <summary>
/// Held by TowerEntity as current and upgraded building data.
/// </summary>
public class BuildingInfo
{
    public int classID { get; set; }            //编号
    public string name { get; set; }            //名称
    public int heroID { get; set; }             //英灵ID
    public int icon { get; set; }               //图标
    public int gold { get; set; }               //金币
    public int upgradeID { get; set; }          //升级ID
    public int lowerID { get; set; }            //降级ID
    public int pop { get; set; }                //人口
    public int space { get; set; }              //占位
    public int energy { get; set; }             //能源
    public int[] combineTech { get; set; }      //联合科技

    public BuildingInfo()
    {

    }
}

public class ChapterDetailInfo
{
    public int classID;
    public string name;
    public int vitalityCost;
    public int maxRound;
    /// <summary>
    /// Shown in the stage's lockDesc once it unlocks.
    /// </summary>
    public int recommendLevel;
    /// <summary>
    /// Chapter achievement points a stage needs before it can unlock; the check uses strict
    /// greater-than, so an equal total is enough.
    /// </summary>
    public int achievementPoint;
    public float monsterRate_base;
    public float monsterRate_grow;
    public float stoneRate;
    public float magicRate;
    public float crystalRate;
}

public class ChapterInfo
{
    /// <summary>
    /// 1-based chapter number; it also picks the reward table column and the previous chapter for
    /// unlock checks.
    /// </summary>
    public int classID;
    public string name;
    public int icon;
    /// <summary>
    /// Each ID becomes one stage, in order; stage index 2 gates the next chapter's first stage.
    /// </summary>
    public int[] chapterDetailID;
    /// <summary>
    /// Each ID becomes one achievement entity, in order.
    /// </summary>
    public int[] achievementID;
    public string theme;
    public int[] monster_low;
    public int[] monster_middle;
    public int[] monster_high;
    public int[] elite;
    public int[] boss;

    public int[] low_rate;
    public int[] middle_rate;
    public int[] high_rate;

    public int[] item_low;
    public int[] item_middle;
    public int[] item_high;

    public int[] equipment_low;
    public int[] equipment_middle;
    public int[] equipment_high;

    public int[] shopItem_low;
    public int[] shopItem_middle;
    public int[] shopItem_high;

    public int[] tavern_low;
    public int[] tavern_middle;
    public int[] tavern_high;

    public int[] techItem_low;
    public int[] techItem_middle;
    public int[] techItem_high;

    public int[] reward_low;
    public int[] reward_middle;
    public int[] reward_high;

    public int[] event_low;
    public int[] event_middle;
    public int[] event_high;

    public int[] adventure_low;
    public int[] adventure_middle;
    public int[] adventure_high;

    public int[] battle_low;
    public int[] battle_middle;
    public int[] battle_high;

    public int[] trial_low;
    public int[] trial_middle;
    public int[] trial_high;

    public int[] Grace_Item;
    public int[] Grace_Prop;
    public int[] Grace_Buff;
}

public class CityBuildingInfo
{
    public string name;
    public int icon;
    public string desc;
    public int maxLevel;
    /// <summary>
    /// Name matched in BuildingTakeEffect; unknown names do nothing.
    /// </summary>
    public string effect;
    /// <summary>
    /// One rate per building level, indexed by the current level starting at 0.
    /// </summary>
    public float[] effectRate;
    public string effectDesc;
    public int[] stone;
    public int[] condition;
}

/// <summary>
/// Only life, pAttack, lifeGrow and pAttackGrow receive device bonuses in HeroEntityMgr.
/// </summary>
public class CombatInfo
{
    public float life { get; set; }                 //生命值           
    public float mana { get; set; }                 //法力值
    public float pAttack { get; set; }              //物理攻击
    public float pDefence { get; set; }             //物理防御
    public float mAttack { get; set; }              //魔法攻击
    public float mDefence { get; set; }             //魔法防御
    public float runSpeed { get; set; }             //移动速度
    public float lifeGrow { get; set; }             //生命成长
    public float manaGrow { get; set; }             //法力成长
    public float pAttackGrow { get; set; }          //物理攻击成长
    public float pDefenceGrow { get; set; }         //物理防御成长
    public float mAttackGrow { get; set; }          //魔法攻击成长
    public float mDefenceGrow { get; set; }         //魔法防御成长

    public CombatInfo()
    {

    }
}

public class EventInfo
{
    public int classID;
    public string name;
    public int icon;
    public string type;
    public int[] reward;
    public string desc;
    public string dropDesc;
    public int scriptID;
}

public class HeroInfo
{
    public int classID { get; set; }            //编号
    /// <summary>
    /// Shown in the reward tip when a tower is granted.
    /// </summary>
    public string name { get; set; }            //名称
    public int icon { get; set; }               //图标
    public string type { get; set; }            //类型
    public string duty { get; set; }            //职责
    public string desc { get; set; }            //简述
    public string realName { get; set; }        //真名
    public int[] skillID { get; set; }          //技能ID,最少一个
    /// <summary>
    /// Rebuilt on each device upgrade from a fresh config copy.
    /// </summary>
    public CombatInfo combatInfo { get; set; }  //战斗信息
    public int gold { get; set; }               //金币
    public int exp { get; set; }                //经验

    public HeroInfo()
    {

    }
}

public class ItemInfo
{
    public int classID;
    public string name;
    public int icon;
    public bool isTech;
    public string type;
    public string quality;
    public string effect;
    public string desc;
    public float rate;
    public float rate2;
    public int price;
}

public class SkillInfo
{
    public int classID;
    public string name;
    public int icon;
    public string type;
    public float rate;
    public float upRate;
    public float skillRange;
    public float coolTime;
    public int scriptID;
    public int effect;
    public int mana;
}

public class TechnologyInfo
{
    public string name;
    public int icon;
    public string depart;
    public string desc;
    public string effect;
    public int maxLevel;
    public int[] gold;
    public int[] tech;
    public int[] condition;
    public int combineTower;
}
