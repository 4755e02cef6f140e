/*
 * Keeps the run-wide bonuses granted by grace events in static fields and applies new ones in
 * EventTakeEffect. An "itemGrace" event puts its reward IDs into the inventory. Any other event
 * switches on scriptID and raises a counter, lowers a discount, changes total HP, adds a skill
 * point or sets a buff value. Init and ShutDown set the same starting values, and ResetBuff
 * restores only the values set by cases 801 to 807.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 神恩，来自平常奇遇发放的随机数
/// </summary>
public class GraceEffects
{
    public static float killAttack;
    public static float killHP;
    /// <summary>
    /// 建筑折扣
    /// </summary>
    public static float buildingDiscount;
    /// <summary>
    /// 科技折扣
    /// </summary>
    public static float techDiscount;
    /// <summary>
    /// 产生矿物的比例提高，
    /// </summary>
    public static float resourceRate;
    /// <summary>
    /// 额外金币的数量
    /// </summary>
    public static int extraGold;
    /// <summary>
    /// 额外魔力恢复的比例
    /// </summary>
    public static float manaReduce;
    /// <summary>
    /// 星之力
    /// </summary>
    public static bool isStarAttack;
    /// <summary>
    /// 猎鹰之眼
    /// </summary>
    public static bool isEagleEye;
    /// <summary>
    /// 万盾术
    /// </summary>
    public static bool isStoneSkin;
    /// <summary>
    /// 替生之种
    /// </summary>
    public static int protectHP;
    /// <summary>
    /// 统帅工具
    /// </summary>
    public static bool commanderProp;
    /// <summary>
    /// 重整士气
    /// </summary>
    public static bool isReinforcement;

    public static void Init()
    {
        // The discounts and resourceRate start at 1, so they act as neutral multipliers. The kill
        // bonuses and extraGold start at 0.
        killAttack = 0;
        killHP = 0;
        buildingDiscount = 1;
        techDiscount = 1;
        resourceRate = 1;
        extraGold = 0;
        ResetBuff();
    }

    public static void ShutDown()
    {
        killAttack = 0;
        killHP = 0;
        buildingDiscount = 1;
        techDiscount = 1;
        resourceRate = 1;
        extraGold = 0;
        ResetBuff();
    }

    /// <summary>
    /// 重置buff类
    /// </summary>
    public static void ResetBuff()
    {
        manaReduce = 1;
        isStarAttack = false;
        isEagleEye = false;
        isStoneSkin = false;
        protectHP = 0;
        commanderProp = false;
        isReinforcement = false;
    }

    /// <summary>
    /// Effects 701 to 708 stack each time they are taken; for example, two picks of 705 take
    /// buildingDiscount from 1 to 0.9. Effects 801 to 807 assign a fixed value, so taking one again
    /// changes nothing.
    /// </summary>
    public static void EventTakeEffect(EventInfo eventInfo)
    {
        if (eventInfo.type == "itemGrace")
        {
            for (int i = 0; i < eventInfo.reward.Length; i++)
            {
                ItemMgr.GetItem(eventInfo.reward[i], 1);
            }
            MessageMgr.SetTip("道具已加入背包！");
        }
        else
        {
            // The tip is shown before the switch, and it is also shown for a scriptID with no
            // case.
            MessageMgr.SetTip("神恩已生效！");
            switch (eventInfo.scriptID)
            {
                case 701://灵魂契约，总MP,100,paringMinral
                    // The maximum is raised first, so the clamp in ChangeTotalHP lets the full 20
                    // points through. For example, 60 of 60 becomes 80 of 80.
                    MineralMgr.max_TotalHP += 20;
                    MineralMgr.ChangeTotalHP(20);
                    break;
                case 702://战利品，击杀者攻击提升+0.5
                    killAttack += 0.5f;
                    break;
                case 703://嗜血，击杀者回复+2生命
                    killHP += 2;
                    break;
                case 704://蜕变潜能，英雄技能点+1
                    HeroMgr.commander.skillPoint++;
                    // The skill point is added before the refresh, so the red point reflects the
                    // new total.
                    SkillWd.RefreshSkillRedpoint();
                    break;
                case 705://幸运，建造-5%价格，至少为1,pairingEvent
                    buildingDiscount -= 0.05f;
                    break;
                case 706://增产，产生矿物的比例+0.2
                    resourceRate += 0.2f;
                    break;
                case 707://贪婪，升级或研究-5%价格,pairingEvent
                    techDiscount -= 0.05f;
                    break;
                case 708://横财，每回合+1金钱，pairingEvent
                    extraGold++;
                    break;
                //buff类，
                case 801://梦幻，魔法消耗减半
                    manaReduce = 0.5f;
                    break;
                case 802://星之力，每回合自动为1个弓箭，轮流攻击
                    isStarAttack = true;
                    break;
                case 803://猎鹰之眼，后一次判定胜利
                    isEagleEye = true;
                    break;
                case 804://万盾术，角色护甲+2
                    isStoneSkin = true;
                    break;
                case 805://替生之种, 若手牌中英雄由于攻击直接消失， 可以继续
                    protectHP = 1;
                    break;
                case 806://统帅工具，可以使用策略
                    commanderProp = true;
                    break;
                case 807://重整士气，回合结束时弃牌堆的牌将回到牌库中
                    isReinforcement = true;
                    break;
            }
        }
    }
}
