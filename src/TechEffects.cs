/*
 * Holds technology bonuses as static fields that combat, shop and economy code read. Init and
 * ShutDown set every field to a neutral value: 1 for rates and discounts, 0 for additive bonuses
 * and improveHP, and false for flags. ExecuteEffects applies one effect by its key, and additive
 * effects stack on each call; an unknown key does nothing. Some keys write directly into tower
 * entity data or skill config data and then ask HeroMgr to refresh, and Init and ShutDown do not
 * undo those writes.
 */
using System.Collections.Generic;
using UnityEngine;

public class TechEffects {

    //经济科技效果属性
    public static float dropGoldRate;                                       //掉落金币(东篱寻香)

    //塔防科技效果属性
    public static float damageUpRate;                                       //造成伤害(塔防特化)
    /// <summary>
    /// damageDownRate drops below 1 only through RefreshDamageDown while isCrowd is set; isEconomy
    /// likewise gates RefreshDamageUp.
    /// </summary>
    public static float damageDownRate;                                     //承受伤害(兵力优先)
    public static bool isCrowd = false;                                     //兵力优先
    public static bool isEconomy;                                           //塔防特化

    //主将科技效果属性
    public static float shopDiscount;                                       //商店价格
    public static float tavernDiscount;                                     //酒馆价格
    public static float expUpRate;                                          //经验获取(奇遇经历)
    public static float sellRate;                                           //出售装备(炫富宣示)
    public static float commanderDamageDown;                                //主将承受伤害
    public static float eliteRate;                                          //概率出精英(名将召集)
    public static float manaReduce;                                         //技能消耗(快速冷却)
    public static bool isMoreTarget;                                        //同时锁定多个敌人(群分诸敌)
    /// <summary>
    /// improveHP goes down by 2 on each ReduceHPLost.
    /// </summary>
    public static float improveHP;                                          //减少血量损失(裹尸为衣)
    public static bool isDamageMore;                                        //伤害翻倍(博浪击索)
    public static float equipmentRate;                                      //装备属性(工匠技巧)

    /// <summary>
    /// These are additive fractions: each commander key adds 0.3 and each building key adds 0.2.
    /// </summary>
    public static float addCommanderLife;                                   //主将血量
    public static float addCommanderMana;                                   //主将魔量
    public static float addCommanderAttack_P;                               //主将物理攻击
    public static float addCommanderDefence_P;                              //主将物理防御
    public static float addCommanderDefence_M;                              //主将魔法防御

    public static float addBuildingLife;                                    //建筑血量
    public static float addBuildingAttack_M;                                //建筑魔法攻击
    public static float addBuildingAttack_P;                                //建筑物理攻击
    public static float addBuildingDefence_P;                               //建筑物理防御
    public static float addBuildingDefence_M;                               //建筑魔法防御

    private static Dictionary<string, int> ee;

    /// <summary>
    /// GameMgr.Awake calls this, so a level starts with no technology bonus until effects are
    /// applied again.
    /// </summary>
    public static void Init() {
        dropGoldRate = 1f;
        damageUpRate = 1f;
        damageDownRate = 1f;
        isCrowd = false;
        isEconomy = false;
        shopDiscount = 1f;
        tavernDiscount = 1f;
        expUpRate = 1f;
        sellRate = 1f;
        commanderDamageDown = 1f;
        eliteRate = 1f;
        manaReduce = 1f;
        isMoreTarget = false;
        improveHP = 0;
        isDamageMore = false;
        equipmentRate = 1f;

        addCommanderLife = 0f;
        addCommanderMana = 0f;
        addCommanderAttack_P = 0f;
        addCommanderDefence_P = 0f;
        addCommanderDefence_M = 0f;

        addBuildingLife = 0f; ;
        addBuildingAttack_M = 0f;
        addBuildingAttack_P = 0f;
        addBuildingDefence_P = 0f;
        addBuildingDefence_M = 0f;
    }

    /// <summary>
    /// Sets the same neutral values as Init.
    /// </summary>
    public static void ShutDown() {
        dropGoldRate = 1f;
        damageUpRate = 1f;
        damageDownRate = 1f;
        isCrowd = false;
        isEconomy = false;
        shopDiscount = 1f;
        tavernDiscount = 1f;
        expUpRate = 1f;
        sellRate = 1f;
        commanderDamageDown = 1f;
        eliteRate = 1f;
        manaReduce = 1f;
        isMoreTarget = false;
        improveHP = 0;
        isDamageMore = false;
        equipmentRate = 1f;

        addCommanderLife = 0f;
        addCommanderMana = 0f;
        addCommanderAttack_P = 0f;
        addCommanderDefence_P = 0f;
        addCommanderDefence_M = 0f;

        addBuildingLife = 0f; ;
        addBuildingAttack_M = 0f;
        addBuildingAttack_P = 0f;
        addBuildingDefence_P = 0f;
        addBuildingDefence_M = 0f;
    }

    /// <summary>
    /// Keys are matched exactly, including case.
    /// </summary>
    public static void ExecuteEffects(string techEff) {
        switch (techEff) {
            // Income, population and gold-drop keys add their amount again on each call;
            // IncreaseGoldDrop twice gives a dropGoldRate of 1.2.
            case "IncreaseRoundGold1":
                MineralMgr.IncreaseRoundTech(30);
                break;
            case "IncreaseRoundGold2":
                MineralMgr.IncreaseRoundTech(50);
                break;
            case "IncreaseRoundGold3":
                MineralMgr.IncreaseRoundTech(80);
                break;
            case "IncreasePopulation1":
                MineralMgr.ChangeMaxPop(6);
                break;
            case "IncreasePopulation2":
                MineralMgr.ChangeMaxPop(9);
                break;
            case "IncreasePopulation3":
                MineralMgr.ChangeMaxPop(12);
                break;
            case "IncreaseGoldDrop":
                dropGoldRate += 0.1f;
                break;
            // Turns on the population-based reduction and computes it at once from the current
            // maximum population.
            case "PopulationGain":
                //兵力优先
                isCrowd = true;
                //更新伤害倍率
                RefreshDamageDown();
                break;
            // Each call cuts both discounts by another 0.1, so two calls give 0.8.
            case "Discount":
                shopDiscount -= 0.1f;
                tavernDiscount -= 0.1f;
                break;
            case "ExpGetMore":
                expUpRate += 0.1f;
                break;
            case "ExpAdd":
                HeroMgr.commander.AddExp(3000);
                break;
            // This key sets the value instead of adding to it, so a repeat has no further effect.
            case "DoubleSell":
                sellRate = 2.0f;
                break;
            // Turns on the level-based damage bonus and computes it at once.
            case "TechPower":
                isEconomy = true;
                RefreshDamageUp();
                break;
            // Raises the total-HP cap by 20 and adds 20 to current total HP.
            case "AddTotalHP":
                MineralMgr.max_TotalHP += 20;
                MineralMgr.ChangeTotalHP(20);
                break;
            // Each unlock key passes a fixed building ID to BuildingWindow.UnLockBuilding.
            case "UnlockJinweijun":
                BuildingWindow.UnLockBuilding(5);
                break;
            case "UnlockJiaoma":
                BuildingWindow.UnLockBuilding(7);
                break;
            case "UnlockTiemoxiang":
                BuildingWindow.UnLockBuilding(9);
                break;
            case "UnlockRenzaoren":
                BuildingWindow.UnLockBuilding(11);
                break;
            // Each call adds 0.2 to one building bonus and then refreshes tower properties.
            case "AddAttack_P":
                addBuildingAttack_P += 0.2f;
                HeroMgr.RefreshTowerProp();
                break;
            case "AddAttack_M":
                addBuildingAttack_M += 0.2f;
                HeroMgr.RefreshTowerProp();
                break;
            case "AddDefence_P":
                addBuildingDefence_P += 0.2f;
                HeroMgr.RefreshTowerProp();
                break;
            case "AddDefence_M":
                addBuildingDefence_M += 0.2f;
                HeroMgr.RefreshTowerProp();
                break;
            case "AddLife":
                addBuildingLife += 0.2f;
                HeroMgr.RefreshTowerProp();
                break;

            //主将
            case "EnhanceSword":
                // These keys change shared data in place, either tower entity combat info or the
                // skill config from ConfigManager.GetSkill. For example, EnhanceArcher lowers the
                // cool time of skill 1021 by 2 on every call, and Init does not restore it.
                HeroMgr.GetTowerEntity(1).upHeroInfo.combatInfo.life += 100f;
                HeroMgr.ResetTowerProp();
                break;
            case "EnhanceArcher":
                ConfigManager.GetSkill(1021).coolTime -= 2f;
                HeroMgr.RefreshTowerSkill();
                break;
            case "EnhanceJinweijun":
                HeroMgr.GetTowerEntity(5).upHeroInfo.combatInfo.pDefence += 20f;
                HeroMgr.ResetTowerProp();
                break;
            case "EnhanceJiaoma":
                ConfigManager.GetSkill(10011).coolTime -= 0.2f;
                HeroMgr.RefreshTowerSkill();
                break;
            case "EnhanceMoxiang":
                HeroMgr.GetTowerEntity(9).upHeroInfo.combatInfo.mDefence += 25f;
                HeroMgr.ResetTowerProp();
                break;
            case "EnhanceRenzaoren":
                ConfigManager.GetSkill(10121).skillRange += 200f;
                HeroMgr.RefreshTowerSkill();
                break;
            //新塔
            case "UnlockDruid":
                BuildingWindow.UnLockBuilding(13);
                break;
            case "EnhanceDruid":
                HeroMgr.GetTowerEntity(13).upHeroInfo.combatInfo.mAttack += 80f;
                HeroMgr.ResetTowerProp();
                break;
            case "UnlockAngel":
                BuildingWindow.UnLockBuilding(15);
                break;
            case "EnhanceAngel":
                HeroMgr.GetTowerEntity(15).upHeroInfo.combatInfo.pDefence += 20f;
                HeroMgr.GetTowerEntity(15).upHeroInfo.combatInfo.mDefence += 20f;
                HeroMgr.ResetTowerProp();
                break;
            //佣兵
            case "UnlockSword":
                BuildingWindow.UnLockBuilding(1);
                break;
            case "UnlockArcher":
                BuildingWindow.UnLockBuilding(3);
                break;
            //主将
            case "HeroAttack_P":
                // Commander keys add 0.3 and refresh the commander's properties; HeroLife also
                // redraws the life bar.
                addCommanderAttack_P += 0.3f;
                HeroMgr.commander.RefreshProp();
                break;
            case "HeroDefence_P":
                addCommanderDefence_P += 0.3f;
                HeroMgr.commander.RefreshProp();
                break;
            case "HeroDefence_M":
                addCommanderDefence_M += 0.3f;
                HeroMgr.commander.RefreshProp();
                break;
            case "HeroLife":
                addCommanderLife += 0.3f;
                HeroMgr.commander.RefreshProp();
                HeroMgr.commander.lifeBar.RefreshLifeBar();
                break;
            case "HeroLifeRecover":
                // ExitCombat applies recoverLife to total HP and recovermana to mana at the end of
                // each round.
                HeroMgr.commander.recoverLife += 3;
                break;
            case "HeroManaRecover":
                HeroMgr.commander.recovermana += 10;
                break;
            case "EliteKiller":
                // Rate keys stack on each call; ManaReduce twice gives 0.6.
                eliteRate += 0.2f;
                break;
            case "DamageReduce":
                commanderDamageDown -= 0.1f;
                break;
            case "ManaReduce":
                manaReduce -= 0.2f;
                break;
            case "MoreTarget":
                isMoreTarget = true;
                break;
            case "ReduceHPLost":
                // The running total is added each time, so the first call adds -2 to reduceTotalHP
                // and the second adds -4, for -6 in all.
                improveHP -= 2f;
                HeroMgr.commander.reduceTotalHP += (int)improveHP;
                break;
            case "DamageMore":
                isDamageMore = true;
                break;
            case "EnhanceEquip":
                // Refreshes every display that depends on equipment: towers, commander, life bar
                // and mana bar.
                equipmentRate += 0.2f;
                HeroMgr.RefreshTowerProp();
                HeroMgr.commander.RefreshProp();
                HeroMgr.commander.lifeBar.RefreshLifeBar();
                CommanderTips.RefreshManaBar();
                break;
        }
    }

    /// <summary>
    /// Takes 1% off incoming damage per 10 maximum population, so 60 gives 0.94. It uses the
    /// population at call time, so it has to run again after maxPopulation changes.
    /// </summary>
    public static void RefreshDamageDown() {
        if (!isCrowd) return;
        float changeRate = 0.01f;
        damageDownRate = 1f - (MineralMgr.maxPopulation / 10) * changeRate;
    }

    /// <summary>
    /// Adds 5% damage per level of TechnologyWindow.m_EcoInfo, so level 4 gives 1.2.
    /// </summary>
    public static void RefreshDamageUp() {
        if (!isEconomy) return;
        float changeRate = 0.05f;
        damageUpRate = 1f + TechnologyWindow.m_EcoInfo.level * changeRate;
    }

}
