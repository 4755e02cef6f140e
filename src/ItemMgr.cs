/*
 * Keeps the inventory as a list of ItemCrl entries, normally one per item classID, each with a
 * stack count. GetItem creates an entry or adds to an existing one. UseItem records achievement
 * progress, applies the effect named by itemInfo.effect (most effects scale by itemInfo.rate), and
 * then spends one copy through ReduceItem, which drops the entry once its count falls below 1.
 * RemoveItem takes away copies of a classID. Init must run before GetItem because the list starts
 * out null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemCrl
{
    public ItemInfo itemInfo;
    public int count;
    public bool isWearing;

    /// <summary>
    /// isWearing is not set here, so a new entry starts with it false.
    /// </summary>
    public ItemCrl(ItemInfo _itemInfo, int _count)
    {
        itemInfo = _itemInfo;
        count = _count;
    }
}

public class ItemMgr
{
    public static List<ItemCrl> ItemList;

    public static void Init()
    {
        ItemList = new List<ItemCrl>();
    }
    public static void ShutDown()
    {
        ItemList = null;
    }

    /// <summary>
    /// An effect string without a case still reaches ReduceItem, so the item is consumed with no
    /// effect.
    /// </summary>
    public static void UseItem(ItemCrl item)
    {
        AchievementMgr.instance.FinishProgress(AchievementCondition.UseItem, item.itemInfo.classID);
        switch (item.itemInfo.effect)
        {
            case "RecoverHP"://回复矿体血量
                // The float rate is cast to int, which truncates it: a rate of 12.7 restores 12.
                MineralMgr.ChangeTotalHP((int)item.itemInfo.rate);
                break;
            case "RecoverMP"://回复统帅魔力
                HeroMgr.commander.RecoverCommanderMp(item.itemInfo.rate);
                break;
            case "addExp"://增加统帅经验值
                HeroMgr.commander.AddExp((int)item.itemInfo.rate);
                break;
            case "useTech"://获取科技点数
                MineralMgr.ChangeTech((int)item.itemInfo.rate);
                break;
            case "usePart"://获得矿石零件
                HammerMgr.ChangeParts((int)item.itemInfo.rate);
                break;
            case "useAttack"://增加指挥官的物理攻击力
                // The TechEffects bonus is raised before RefreshProp, so the recomputed stats
                // include it. The next four cases follow the same order.
                TechEffects.addCommanderAttack_P += item.itemInfo.rate;
                HeroMgr.commander.RefreshProp();
                break;
            case "useLife"://增加指挥官的生命值
                TechEffects.addCommanderLife += item.itemInfo.rate;
                HeroMgr.commander.RefreshProp();
                // The life bar is refreshed after RefreshProp so that it shows the new maximum.
                HeroMgr.commander.lifeBar.RefreshLifeBar();
                break;
            case "useDefenseP":
                TechEffects.addCommanderDefence_P += item.itemInfo.rate;
                HeroMgr.commander.RefreshProp();
                break;
            case "useDefenseM":
                TechEffects.addCommanderDefence_M += item.itemInfo.rate;
                HeroMgr.commander.RefreshProp();
                break;
            case "useMana":
                TechEffects.addCommanderMana += item.itemInfo.rate;
                HeroMgr.commander.RefreshProp();
                // The amount is (base mana + addCommanderMana) × rate; for example, (40 + 10) ×
                // 0.3 gives 15. It is passed to AddByPecent together with the maximum and current
                // mana.
                float mana = (HeroMgr.commander.baseHeroInfo.combatInfo.mana + HeroMgr.commander.addCommanderMana) * item.itemInfo.rate;
                HeroMgr.commander.currMana = PublicFuction.AddByPecent(HeroMgr.commander.heroInfo.combatInfo.mana, HeroMgr.commander.currMana, mana);
                CommanderTips.RefreshManaBar();
                break;
            case "hammerAttackP":
                // The hammer stats receive 1 + rate, so a rate of 0.1 passes 1.1.
                HammerMgr.ChangeAttackP(1 + item.itemInfo.rate);
                break;
            case "hammerAttackM":
                HammerMgr.ChangeAttackM(1 + item.itemInfo.rate);
                break;
            case "hammerLife":
                HammerMgr.ChangeLife(1 + item.itemInfo.rate);
                break;
            case "hammerDefenseP":
                HammerMgr.ChangeDefenceP(1 + item.itemInfo.rate);
                break;
            case "hammerDefenseM":
                HammerMgr.ChangeDefenceM(1 + item.itemInfo.rate);
                break;

            case "wizard":
                BuildingWindow.AddMercenary(1001, 1);
                break;
            case "ranger":
                BuildingWindow.AddMercenary(1003, 1);
                break;
            case "axe":
                BuildingWindow.AddMercenary(1005, 1);
                break;
            case "hammer":
                BuildingWindow.AddMercenary(1006, 1);
                break;
            case "hammerSkill1":
                HammerMgr.AddSkill(1033);
                break;
            case "hammerSkill2":
                HammerMgr.AddSkill(1032);
                break;
            case "rider":
                BuildingWindow.AddMercenary(1007, 1);
                break;
            case "archer":
                BuildingWindow.AddMercenary(1009, 1);
                break;
            case "spearman":
                BuildingWindow.AddMercenary(1011, 1);
                break;
            case "landsoul":
                BuildingWindow.AddMercenary(1013, 1);
                break;

            case "addPopulation":
                // The population cap rises by a fixed 4, and rate is not used.
                int pop = 4;
                MineralMgr.ChangeMaxPop(pop);
                break;
            case "techgrow":
                int growRate = 20;
                // Per-round tech rises by a fixed 20, which also updates its label.
                MineralMgr.IncreaseRoundTech(growRate);
                break;
            case "deathArrow":
                BuildingWindow.AddMercenary(1014, 1);
                break;
            case "isSandStorm":
                EmergencyMgr.isSandStorm = true;
                break;
            case "isDefenceCurse":
                EmergencyMgr.isDefenceCurse = true;
                break;

        }

        // ReduceItem removes the entry by reference, so the item passed to UseItem should be the
        // instance held in ItemList.
        ReduceItem(item);
    }

    public static void GetItem(int id, int count)
    {
        // Entries are matched by classID. The config lookup happens only when a new entry is
        // created; otherwise count is added to the existing stack.
        if (ItemList.FindIndex(x => x.itemInfo.classID == id) == -1)
        {
            ItemInfo itemInfo = ConfigManager.GetItem(id);
            ItemCrl item = new ItemCrl(itemInfo, count);
            ItemList.Add(item);
        }
        else
        {
            ItemList.Find(x => x.itemInfo.classID == id).count += count;
        }
    }

    public static void ReduceItem(ItemCrl item)
    {
        item.count--;
        // A count of 0 or below removes the entry, so no empty stacks stay in the list.
        if (item.count < 1)
        {
            ItemList.Remove(item);
        }
    }

    public static void RemoveItem(ItemCrl item)
    {
        // The count is read once, since reducing the passed entry itself lowers item.count, and the
        // list is walked backwards, so a removed entry shifts no entry still to be checked.
        int count = item.count;
        for (int i = ItemList.Count - 1; i >= 0; i--)
        {
            if (item.itemInfo.classID == ItemList[i].itemInfo.classID)
            {
                ItemCrl entry = ItemList[i];
                for (int j = 0; j < count; j++)
                {
                    // The loop stops once an entry is used up. For example, an entry with 2 copies
                    // loses both and leaves the list even if count is 5.
                    if (entry.count < 1) break;
                    ReduceItem(entry);
                }
            }
        }
    }
}
