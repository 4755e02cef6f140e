/*
 * Holds the run's shared resources in static fields: total HP, gold, tech, per-round tech and
 * population. Gold, tech, per-round tech and population are mirrored into UI text. Init must run
 * before any change method because it looks up the text components. ChangeGold and ChangeTech
 * reject a change that would go below zero, and ChangePop rejects one that would exceed the cap.
 * HP is clamped, and reaching 0 opens the failure window once. ShutDown resets the numbers but
 * leaves the text references in place.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class MineralMgr
{
    /// <summary>
    /// 总的血量
    /// </summary>
    public static int currTotalHP;
    public static int max_TotalHP;
    /// <summary>
    /// 现在的钱
    /// </summary>
    public static int gold;
    private static Text m_GoldText;
    public static int tech;
    private static Text m_TechText;
    /// <summary>
    /// 每回合自动获得的科技
    /// </summary>
    public static int roundTech;
    public static Text m_RoundTechText;
    /// <summary>
    /// 人口数量
    /// </summary>
    public static int population;
    public static int maxPopulation;
    private static Text m_PopText;


    //界面变量
    private static DataAdapter m_DataAdapter;
    private static Transform m_MineralTips;
    public static void Init()
    {
        max_TotalHP = 60;
        // HP starts full, at the 60 maximum.
        currTotalHP = max_TotalHP;
        gold = CityBuildingMgr.oriGold;
        tech = CityBuildingMgr.oriTech;
        roundTech = 30;
        population = 0;
        maxPopulation = 6;

        // GameObject.Find returns null when no "UI" object exists, and the chained transform
        // access would then throw.
        m_MineralTips = GameObject.Find("UI").transform.Find("MineralTips");
        m_DataAdapter = m_MineralTips.GetComponent<DataAdapter>();
        m_GoldText = m_DataAdapter.FindComponent<Text>("GoldText");
        // The per-round tech label is looked up under the name "RoundGoldText".
        m_RoundTechText = m_DataAdapter.FindComponent<Text>("RoundGoldText");
        m_PopText = m_DataAdapter.FindComponent<Text>("PopText");
        m_TechText = m_DataAdapter.FindComponent<Text>("TechText");
        m_GoldText.text = gold.ToString();
        m_TechText.text = tech.ToString();
        RefreshRoundTech();
        ChangePopText();    
    }

    public static void ShutDown()
    {
        max_TotalHP = 60;
        currTotalHP = max_TotalHP;
        gold = 0;
        tech = 0;
        roundTech = 30;
        population = 0;
        maxPopulation = 6;
    }


    /// <summary>
    /// 改变矿体总体血量
    /// </summary>
    public static void ChangeTotalHP(int hp)
    {
        // The check is made before adding. For example, HP 5 with hp -5 opens the failure window.
        // Once isGameFailed is set, any later change that would reach 0 or below returns without
        // changing HP, while healing still applies.
        if (currTotalHP + hp <= 0)
        {
            if (GameMgr.isGameFailed)
                return;
            UIMgr.ShowFaildWd(true, 0);
            GameMgr.isGameFailed = true;
        }
        currTotalHP += hp;
        // HP is kept between 0 and max_TotalHP, so overheal is lost: 55 + 20 with a maximum of 60
        // gives 60.
        currTotalHP = Mathf.Clamp(currTotalHP, 0, max_TotalHP);
        RemindTips.RefreshTotalLifeBar();
    }

    /// <summary>
    /// 改变现有金钱
    /// </summary>
    /// <param name="_gold"></param>
    public static void ChangeGold(int _gold)
    {
        // A spend larger than the current gold is rejected whole rather than partly applied: gold
        // 3 with -5 stays at 3.
        if (gold + _gold < 0)
            return;
        gold += _gold;
        m_GoldText.text = gold.ToString();
    }

    /// <summary>
    /// 改变现有科技点数
    /// </summary>
    /// <param name="_tech"></param>
    public static void ChangeTech(int _tech)
    {
        if (tech + _tech < 0)
            return;
        tech += _tech;
        m_TechText.text = tech.ToString();
    }

    /// <summary>
    /// 如果超载则不改变人口
    /// </summary>
    /// <param name="pop"></param>
    public static void ChangePop(int pop)
    {
        // Only additions past the cap are rejected; negative changes always pass this check.
        if (population + pop > maxPopulation)
            return;
        population += pop;
        ChangePopText();
    }
    /// <summary>
    /// 改变矿体的容量
    /// </summary>
    /// <param name="pop"></param>
    public static void ChangeMaxPop(int pop)
    {
        maxPopulation += pop;
        ChangePopText();
        TechEffects.RefreshDamageDown();
    }

    /// <summary>
    /// 判断能否添加人口
    /// </summary>
    /// <param name="pop"></param>
    /// <returns></returns>
    public static bool IsOverMaxPop(int pop)
    {
        // Returns true only when adding pop would go past the cap. Reaching the cap exactly still
        // returns false.
        return pop + population > maxPopulation ? true : false;
    }

    /// <summary>
    /// 改变人口UI
    /// </summary>
    private static void ChangePopText()
    {
        // The text turns red when population equals the cap.
        if (maxPopulation == population)
        {
            m_PopText.text = string.Format("<color=red>{0}/{1}</color>", population, maxPopulation);
        }
        else
            m_PopText.text = string.Format("{0}/{1}", population, maxPopulation);
    }


    /// <summary>
    /// 每回合获得科技点数
    /// </summary>
    public static void AddRoundCount()
    {
        // The gain is truncated to int: 30 × 1.25 = 37.5 gives 37. RefreshRoundTech uses the same
        // formula, so the label matches the actual gain.
        int techGain = (int)(roundTech*EquipmentMgr.roundTechRate);
        ChangeTech(techGain);
    }
    /// <summary>
    /// 增加科技
    /// </summary>
    public static void ChangeRoundTech()
    {
        // Each call raises per-round tech by 2 and refreshes the label to show it.
        roundTech += 2;
        RefreshRoundTech();
    }
    /// <summary>
    /// 增加每回合科技，用于其他效果
    /// </summary>
    /// <param name="amount"></param>
    public static void IncreaseRoundTech(int amount)
    {
        roundTech += amount;
        RefreshRoundTech();
    }
    public static void RefreshRoundTech()
    {
        m_RoundTechText.text = string.Format("本回合研究点数：{0}", (int)(roundTech * EquipmentMgr.roundTechRate));
    }
}
