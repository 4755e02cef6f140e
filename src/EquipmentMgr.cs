/*
 * Tracks the commander's worn equipment, at most one item per ItemType slot, and keeps running
 * totals of every worn item's effects in the static fields below for other code to read.
 * WearEquipment and UnWearEquipment update the slot dictionary, then call AddEquipmentEffect or
 * RemoveEquipmentEffect. Those methods add or subtract the item's rate values and ask the
 * commander, the towers, the mineral manager or the mana bar to refresh. Init must run before any
 * wear call, since ShutDown leaves the dictionary null. Taking an item off subtracts the same
 * amounts that wearing it added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EquipmentMgr
{

    /// <summary>
    /// Maps each slot type to the item worn in it. An empty slot has no key, and the whole
    /// dictionary is null before Init and after ShutDown.
    /// </summary>
    public static Dictionary<ItemType, ItemCrl> EquipmentDict;



    /// <summary>
    /// The first six fields are multipliers that start at 1 and move by each item's rate, e.g. 1 +
    /// 0.2 = 1.2 for one item. The two that reduce a value, monsterSpeedDown and damageDownRate,
    /// move down instead, e.g. 1 - 0.2 = 0.8.
    /// </summary>
    public static float roundTechRate; //回合科技加成
    public static float expUpRate; //经验增加
    public static float monsterSpeedDown; //怪物速度减少
    public static float towerSpeedUp; //建筑速度增加
    public static float damageUpRate; //伤害增加
    public static float damageDownRate; //伤害减少
    /// <summary>
    /// From here on the fields are additive bonuses that start at 0 and hold the sum of the rates
    /// of all worn items with a matching effect.
    /// </summary>
    public static float addCommanderLife; //指挥官生命加成
    public static float addCommanderMana; //指挥官魔法加成
    public static float addCommanderAttack_P; //指挥官物攻加成
    public static float addCommanderDefence_P; //指挥官物防加成
    public static float addCommanderDefence_M; //指挥官魔防加成
    public static float addBuildingLife; //建筑生命加成
    public static float addBuildingAttack_M; //建筑魔攻加成
    public static float addBuildingAttack_P; //建筑物攻加成
    public static float addBuildingDefence_P; //建筑物防加成
    public static float addBuildingDefence_M; //建筑魔防加成



    #region 装备


    /// <summary>
    /// 初始化装备管理类
    /// </summary>
    public static void Init()
    {
        //生成装备字典
        EquipmentDict = new Dictionary<ItemType, ItemCrl>();

        // Init and ShutDown set the same starting values, so no bonus carries over from an earlier
        // run. Init also replaces the dictionary with an empty one, so earlier worn items are
        // forgotten rather than taken off one by one.
        roundTechRate = 1;
        expUpRate = 1;
        monsterSpeedDown = 1;
        towerSpeedUp = 1;
        damageUpRate = 1;
        damageDownRate = 1;
        addCommanderLife = 0;
        addCommanderMana = 0;
        addCommanderAttack_P = 0;
        addCommanderDefence_P = 0;
        addCommanderDefence_M = 0;
        addBuildingLife = 0;
        addBuildingAttack_M = 0;
        addBuildingAttack_P = 0;
        addBuildingDefence_P = 0;
        addBuildingDefence_M = 0;

    }

    /// <summary>
    /// 关闭装备管理类
    /// </summary>
    public static void ShutDown()
    {
        // Until Init runs again, WearEquipment and UnWearEquipment would throw here on the null
        // dictionary.
        EquipmentDict = null;

        roundTechRate = 1;
        expUpRate = 1;
        monsterSpeedDown = 1;
        towerSpeedUp = 1;
        damageUpRate = 1;
        damageDownRate = 1;
        addCommanderLife = 0;
        addCommanderMana = 0;
        addCommanderAttack_P = 0;
        addCommanderDefence_P = 0;
        addCommanderDefence_M = 0;
        addBuildingLife = 0;
        addBuildingAttack_M = 0;
        addBuildingAttack_P = 0;
        addBuildingDefence_P = 0;
        addBuildingDefence_M = 0;

    }

    /// <summary>
    /// 穿戴装备
    /// </summary>
    public static void WearEquipment(ItemCrl itemCrl)
    {
        itemCrl.isWearing = true;
        // The type string must name an ItemType member; any other string makes Enum.Parse throw
        // before the dictionary or totals change.
        ItemType equipmentType = (ItemType)Enum.Parse(typeof(ItemType), itemCrl.itemInfo.type);
        //覆盖原有装备
        if (EquipmentDict.ContainsKey(equipmentType))
        {
            // The old item in this slot is taken off first, which removes its key and subtracts
            // its effects, so the new item's effects never stack on the old one's.
            UnWearEquipment(EquipmentDict[equipmentType]);
            // UnWearEquipment just removed this key, so this indexer assignment adds it again with
            // the new item.
            EquipmentDict[equipmentType] = itemCrl;
        }
        else//穿戴装备
        {

            EquipmentDict.Add(equipmentType, itemCrl);
        }
        //添加装备效果
        AddEquipmentEffect(itemCrl);

    }

    /// <summary>
    /// 脱下装备
    /// </summary>
    public static void UnWearEquipment(ItemCrl itemCrl)
    {


        itemCrl.isWearing = false;
        // The slot is found from the item's type, not its identity, so the entry under that type
        // is removed whichever item it holds. Remove does nothing when the slot is empty.
        ItemType equipmentType = (ItemType)Enum.Parse(typeof(ItemType), itemCrl.itemInfo.type);
        //脱掉装备
        EquipmentDict.Remove(equipmentType);
        // The passed item's effects are subtracted whether or not the slot held it, so the totals
        // stay balanced only when the item was actually worn.
        RemoveEquipmentEffect(itemCrl);

    }

    /// <summary>
    /// 添加装备效果
    /// </summary>
    public static void AddEquipmentEffect(ItemCrl itemCrl)
    {
        // Only the addMana case uses this.
        float manaChange = 0;

        // The effect string picks which totals change; a string with no matching case changes
        // nothing. Commander cases update the total first and then call RefreshProp, adding a life
        // bar refresh when life changes.
        switch (itemCrl.itemInfo.effect)
        {
            case "addAttack":
                addCommanderAttack_P += itemCrl.itemInfo.rate;
                HeroMgr.commander.RefreshProp();
                break;

            // Two-stat commander effects take the first stat from rate and the second from rate2.
            // For example, rate 0.1 and rate2 0.3 raise attack by 0.1 and life by 0.3.
            case "addAttackHP":
                addCommanderAttack_P += itemCrl.itemInfo.rate;
                addCommanderLife += itemCrl.itemInfo.rate2;
                //更新英雄属性

                HeroMgr.commander.RefreshProp();
                HeroMgr.commander.lifeBar.RefreshLifeBar();
                break;

            case "addHP":
                addCommanderLife += itemCrl.itemInfo.rate;
                //更新英雄属性
                HeroMgr.commander.RefreshProp();
                HeroMgr.commander.lifeBar.RefreshLifeBar();
                break;

            // Same as addAttackHP with the order swapped: rate goes to life and rate2 to attack.
            case "addHPAttack":
                addCommanderLife += itemCrl.itemInfo.rate;
                addCommanderAttack_P += itemCrl.itemInfo.rate2;
                //更新英雄属性
                HeroMgr.commander.RefreshProp();
                HeroMgr.commander.lifeBar.RefreshLifeBar();
                break;

            // Defence-only effects skip the life bar refresh because no life total changes.
            case "addDefenceP":
                addCommanderDefence_P += itemCrl.itemInfo.rate;
                //更新英雄属性
                HeroMgr.commander.RefreshProp();
                break;

            case "addDefencePHP":
                addCommanderDefence_P += itemCrl.itemInfo.rate;
                addCommanderLife += itemCrl.itemInfo.rate2;
                //更新英雄属性
                HeroMgr.commander.RefreshProp();
                HeroMgr.commander.lifeBar.RefreshLifeBar();
                break;

            case "addDefenceM":
                addCommanderDefence_M += itemCrl.itemInfo.rate;
                //更新英雄属性
                HeroMgr.commander.RefreshProp();
                break;

            case "addDefenceMHP":
                addCommanderDefence_M += itemCrl.itemInfo.rate;
                addCommanderLife += itemCrl.itemInfo.rate2;
                //更新英雄属性
                HeroMgr.commander.RefreshProp();
                HeroMgr.commander.lifeBar.RefreshLifeBar();
                break;

            case "addMana":
                addCommanderMana += itemCrl.itemInfo.rate;
                //更新自身魔法值
                manaChange = (HeroMgr.commander.baseHeroInfo.combatInfo.mana + HeroMgr.commander.addCommanderMana) * itemCrl.itemInfo.rate
                    * TechEffects.equipmentRate;
                // manaChange is (base mana + the commander's own addCommanderMana) × rate ×
                // TechEffects.equipmentRate. With base 100, bonus 0, rate 0.2 and equipmentRate 1,
                // that is 100 × 0.2 = 20. AddByPecent applies it to currMana, taking heroInfo's
                // mana as its first argument; both values are read before RefreshProp runs.
                HeroMgr.commander.currMana = PublicFuction.AddByPecent(HeroMgr.commander.heroInfo.combatInfo.mana, HeroMgr.commander.currMana, manaChange);
                //刷新指挥官属性
                HeroMgr.commander.RefreshProp();
                //刷新魔法条
                CommanderTips.RefreshManaBar();
                break;

            // Tower cases refresh through HeroMgr.RefreshTowerProp and never touch the commander.
            case "addTowerAttackP":
                addBuildingAttack_P += itemCrl.itemInfo.rate;
                //更新建筑属性
                HeroMgr.RefreshTowerProp();
                break;


            case "addTowerAttackM":
                addBuildingAttack_M += itemCrl.itemInfo.rate;
                //更新建筑属性
                HeroMgr.RefreshTowerProp();
                break;


            // Tower combo effects use rate for both stats and never read rate2. For example, rate
            // 0.15 raises physical and magic attack by 0.15 each.
            case "addTowerAttack":
                addBuildingAttack_P += itemCrl.itemInfo.rate;
                addBuildingAttack_M += itemCrl.itemInfo.rate;
                //更新建筑属性
                HeroMgr.RefreshTowerProp();
                break;



            case "addTowerHP":
                addBuildingLife += itemCrl.itemInfo.rate;
                //更新建筑属性
                HeroMgr.RefreshTowerProp();
                break;


            case "addTowerHPDefP":
                addBuildingLife += itemCrl.itemInfo.rate;
                addBuildingDefence_P += itemCrl.itemInfo.rate;
                //更新建筑属性
                HeroMgr.RefreshTowerProp();
                break;



            case "addTowerHPDefM":
                addBuildingLife += itemCrl.itemInfo.rate;
                addBuildingDefence_M += itemCrl.itemInfo.rate;
                //更新建筑属性
                HeroMgr.RefreshTowerProp();
                break;



            case "addTowerDefenceP":
                addBuildingDefence_P += itemCrl.itemInfo.rate;
                //更新建筑属性
                HeroMgr.RefreshTowerProp();
                break;


            case "addTowerDefencePAtkP":
                addBuildingDefence_P += itemCrl.itemInfo.rate;
                addBuildingAttack_P += itemCrl.itemInfo.rate;
                //更新建筑属性
                HeroMgr.RefreshTowerProp();
                break;



            case "addTowerDefenceM":
                addBuildingDefence_M += itemCrl.itemInfo.rate;
                //更新建筑属性
                HeroMgr.RefreshTowerProp();
                break;


            case "addTowerDefenceMAtkM":
                addBuildingDefence_M += itemCrl.itemInfo.rate;
                addBuildingAttack_M += itemCrl.itemInfo.rate;
                //更新建筑属性
                HeroMgr.RefreshTowerProp();
                break;

            // Raises the round tech multiplier and has MineralMgr recompute from it at once.
            case "addGold":
                roundTechRate += itemCrl.itemInfo.rate;
                MineralMgr.RefreshRoundTech();
                break;

            // This case and the ones after it only change totals and call no refresh, so each new
            // value takes effect wherever other code next reads it.
            case "increaseExp":
                expUpRate += itemCrl.itemInfo.rate;
                break;

            // Subtracting makes this multiplier smaller as more items are worn: two items of rate
            // 0.1 give 1 - 0.1 - 0.1 = 0.8.
            case "reduceSpeed":
                monsterSpeedDown -= itemCrl.itemInfo.rate;
                break;

            case "addSpeed":
                towerSpeedUp += itemCrl.itemInfo.rate;
                break;
            case "increaseEvent":
                // The rate is truncated to an int before it is added, so 1.9 adds 1 and any rate
                // below 1 adds 0. Removal truncates the same way, keeping the add and subtract
                // equal.
                EventMgr.eventRate += (int)itemCrl.itemInfo.rate;
                break;
            case "increaseDamage":
                damageUpRate += itemCrl.itemInfo.rate;
                break;
            // Like reduceSpeed, this multiplier shrinks as rates are added.
            case "reduceDamage":
                damageDownRate -= itemCrl.itemInfo.rate;
                break;


        }


    }

    /// <summary>
    /// 移除装备效果
    /// </summary>
    public static void RemoveEquipmentEffect(ItemCrl itemCrl)
    {
        // Mirrors AddEquipmentEffect case by case with each sign reversed. Each stat uses the same
        // rate or rate2 as on wearing, so wearing and then removing an item leaves the totals as
        // before.
        float manaChange = 0;


        switch (itemCrl.itemInfo.effect)
        {
            case "addAttack":
                addCommanderAttack_P -= itemCrl.itemInfo.rate;
                HeroMgr.commander.RefreshProp();
                break;

            case "addAttackHP":
                addCommanderAttack_P -= itemCrl.itemInfo.rate;
                addCommanderLife -= itemCrl.itemInfo.rate2;
                //更新英雄属性

                HeroMgr.commander.RefreshProp();
                HeroMgr.commander.lifeBar.RefreshLifeBar();
                break;

            case "addHP":
                addCommanderLife -= itemCrl.itemInfo.rate;
                //更新英雄属性
                HeroMgr.commander.RefreshProp();
                HeroMgr.commander.lifeBar.RefreshLifeBar();
                break;

            case "addHPAttack":
                addCommanderLife -= itemCrl.itemInfo.rate;
                addCommanderAttack_P -= itemCrl.itemInfo.rate2;
                //更新英雄属性
                HeroMgr.commander.RefreshProp();
                HeroMgr.commander.lifeBar.RefreshLifeBar();
                break;

            case "addDefenceP":
                addCommanderDefence_P -= itemCrl.itemInfo.rate;
                //更新英雄属性
                HeroMgr.commander.RefreshProp();
                break;

            case "addDefencePHP":
                addCommanderDefence_P -= itemCrl.itemInfo.rate;
                addCommanderLife -= itemCrl.itemInfo.rate2;
                //更新英雄属性
                HeroMgr.commander.RefreshProp();
                HeroMgr.commander.lifeBar.RefreshLifeBar();
                break;

            case "addDefenceM":
                addCommanderDefence_M -= itemCrl.itemInfo.rate;
                //更新英雄属性
                HeroMgr.commander.RefreshProp();
                break;

            case "addDefenceMHP":
                addCommanderDefence_M -= itemCrl.itemInfo.rate;
                addCommanderLife -= itemCrl.itemInfo.rate2;
                //更新英雄属性
                HeroMgr.commander.RefreshProp();
                HeroMgr.commander.lifeBar.RefreshLifeBar();
                break;

            case "addMana":
                addCommanderMana -= itemCrl.itemInfo.rate;
                //更新自身魔法值
                manaChange = (HeroMgr.commander.baseHeroInfo.combatInfo.mana + HeroMgr.commander.addCommanderMana) * itemCrl.itemInfo.rate
                    * TechEffects.equipmentRate;
                // Uses the same manaChange formula as on wearing, computed before RefreshProp;
                // ReduceByPecent takes it back off currMana.
                HeroMgr.commander.currMana = PublicFuction.ReduceByPecent(HeroMgr.commander.heroInfo.combatInfo.mana, HeroMgr.commander.currMana, manaChange);
                //刷新指挥官属性
                HeroMgr.commander.RefreshProp();
                //刷新魔法条
                CommanderTips.RefreshManaBar();
                break;

            case "addTowerAttackP":
                addBuildingAttack_P -= itemCrl.itemInfo.rate;
                //更新建筑属性
                HeroMgr.RefreshTowerProp();
                break;


            case "addTowerAttackM":
                addBuildingAttack_M -= itemCrl.itemInfo.rate;
                //更新建筑属性
                HeroMgr.RefreshTowerProp();
                break;


            case "addTowerAttack":
                addBuildingAttack_P -= itemCrl.itemInfo.rate;
                addBuildingAttack_M -= itemCrl.itemInfo.rate;
                //更新建筑属性
                HeroMgr.RefreshTowerProp();
                break;



            case "addTowerHP":
                addBuildingLife -= itemCrl.itemInfo.rate;
                //更新建筑属性
                HeroMgr.RefreshTowerProp();
                break;


            case "addTowerHPDefP":
                addBuildingLife -= itemCrl.itemInfo.rate;
                addBuildingDefence_P -= itemCrl.itemInfo.rate;
                //更新建筑属性
                HeroMgr.RefreshTowerProp();
                break;



            case "addTowerHPDefM":
                addBuildingLife -= itemCrl.itemInfo.rate;
                addBuildingDefence_M -= itemCrl.itemInfo.rate;
                //更新建筑属性
                HeroMgr.RefreshTowerProp();
                break;



            case "addTowerDefenceP":
                addBuildingDefence_P -= itemCrl.itemInfo.rate;
                //更新建筑属性
                HeroMgr.RefreshTowerProp();
                break;


            case "addTowerDefencePAtkP":
                addBuildingDefence_P -= itemCrl.itemInfo.rate;
                addBuildingAttack_P -= itemCrl.itemInfo.rate;
                //更新建筑属性
                HeroMgr.RefreshTowerProp();
                break;



            case "addTowerDefenceM":
                addBuildingDefence_M -= itemCrl.itemInfo.rate;
                //更新建筑属性
                HeroMgr.RefreshTowerProp();
                break;


            case "addTowerDefenceMAtkM":
                addBuildingDefence_M -= itemCrl.itemInfo.rate;
                addBuildingAttack_M -= itemCrl.itemInfo.rate;
                //更新建筑属性
                HeroMgr.RefreshTowerProp();
                break;

            case "addGold":
                // MineralMgr is refreshed again so round tech drops back at once.
                roundTechRate -= itemCrl.itemInfo.rate;
                MineralMgr.RefreshRoundTech();
                break;

            case "increaseExp":
                expUpRate -= itemCrl.itemInfo.rate;
                break;

            // Reduction multipliers go back up on removal, e.g. 0.8 + 0.1 = 0.9.
            case "reduceSpeed":
                monsterSpeedDown += itemCrl.itemInfo.rate;
                break;

            case "addSpeed":
                towerSpeedUp -= itemCrl.itemInfo.rate;
                break;
            case "increaseEvent":
                // Truncates exactly as on wearing, so eventRate returns to its earlier value.
                EventMgr.eventRate -= (int)itemCrl.itemInfo.rate;
                break;
            case "increaseDamage":
                damageUpRate -= itemCrl.itemInfo.rate;
                break;
            // Adding the rate back moves damageDownRate up again toward its starting 1.
            case "reduceDamage":
                damageDownRate += itemCrl.itemInfo.rate;
                break;

        }

    }







    #endregion

}
