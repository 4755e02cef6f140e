/*
 * Holds the main HUD. Awake looks up the button bar, windows, skill buttons and item tooltip once
 * and stores them in static fields. Other classes can then switch UI state through static calls
 * without a reference to this component. The state methods set which buttons show during building,
 * normal and combat play. ShowItemInfo and HideItemInfo drive the tooltip shared by the shop and
 * tavern rows, and ShowFaildWd shows the end-of-run result, credits the run's resources to the
 * city and can grant a tower. Every static method reads fields filled in Awake, so it must run
 * first.
 */
using UnityEngine;
using GameEnums;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public enum AchievementCondition
{
    KillMonster,        /* 杀怪 */
    FinishEvent,        /* 完成事件 */
    UseItem,            /* 使用物品 */
    FinishChapter,      /* 完成章节 */
    Sacrifice,
}

public class UIMgr : MonoBehaviour
{
    private DataAdapter m_Adapter;
    private DataAdapter m_ItemTipsAdapter;
    public static GameObject roles;
    public static GameObject m_Windows;
    public static GameObject m_Buttons;
    public static GameObject m_BuildingBT;
    public static Text buildingBTText;
    private static GameObject m_CombatBT;
    private static GameObject m_TechBT;
    private static GameObject m_BagBT;
    private static GameObject m_EquipBT;
    private static GameObject m_SkillBT;
    public static GameObject skillRedpoint;
    private static GameObject m_HammerBT;
    private static GameObject m_SacrificeBT;
    public static GameObject m_ShopBT;
    public static GameObject m_TavernBT;
    private static GameObject m_Skill1;
    private static GameObject m_Skill2;
    private static GameObject m_Skill3;
    public static GameObject BuildingSelectWd;
    public static GameObject m_CommanderTips;
    public static GameObject TechnologyWd;
    public static GameObject m_FaildWd;
    public static GameObject m_RewardWd;
    public static GameObject m_ItemTips;
    /// <summary>
    /// Sprite source taken from the ItemTips object; ShopWd and TavernWd read it as well, so their
    /// rows need this Awake to have run.
    /// </summary>
    public static SpriteAtlas ItemSprite;

    private static Text m_TitleText;
    private static Text m_ItemDescText;
    private static Image m_Icon;
    private static Text m_QualityText;

    private void Awake()
    {
        m_Adapter = GetComponent<DataAdapter>();
        roles = m_Adapter.FindGameObject("Roles");
        m_Windows = m_Adapter.FindGameObject("Windows");
        m_Buttons = m_Adapter.FindGameObject("Buttons");
        m_BuildingBT = m_Adapter.FindGameObject("BuildingBT");
        // Transform.Find returns null when there is no child named Text, and then the GetComponent
        // call throws; the same holds for the Redpoint child below.
        buildingBTText = m_BuildingBT.transform.Find("Text").GetComponent<Text>();
        m_CombatBT = m_Adapter.FindGameObject("CombatBT");
        m_TechBT = m_Adapter.FindGameObject("TechBT");
        m_BagBT = m_Adapter.FindGameObject("BagBT");
        m_EquipBT = m_Adapter.FindGameObject("EquipBT");
        m_SkillBT = m_Adapter.FindGameObject("SkillBT");
        skillRedpoint = m_SkillBT.transform.Find("Redpoint").gameObject;
        m_HammerBT = m_Adapter.FindGameObject("HammerBT");
        m_SacrificeBT = m_Adapter.FindGameObject("SacrificeBT");
        m_ShopBT = m_Adapter.FindGameObject("ShopBT");
        m_TavernBT = m_Adapter.FindGameObject("TavernBT");
        m_Skill1 = m_Adapter.FindGameObject("Skill1");
        m_Skill2 = m_Adapter.FindGameObject("Skill2");
        m_Skill3 = m_Adapter.FindGameObject("Skill3");
        m_CommanderTips = m_Adapter.FindGameObject("CommanderTips");
        BuildingSelectWd = m_Adapter.FindGameObject("BuildingSelectWd");
        TechnologyWd = m_Adapter.FindGameObject("TechnologyWd");
        BuildingWindow.instance.InitData();
        m_FaildWd = m_Adapter.FindGameObject("FaildWd");
        m_RewardWd = m_Adapter.FindGameObject("RewardWd");
        m_ItemTips = m_Adapter.FindGameObject("ItemTips");
        m_ItemTipsAdapter = m_ItemTips.GetComponent<DataAdapter>();
        ItemSprite = m_ItemTips.GetComponent<SpriteAtlas>();
        m_TitleText = m_ItemTipsAdapter.FindComponent<Text>("TitleText");
        m_ItemDescText = m_ItemTipsAdapter.FindComponent<Text>("ItemDescText");
        m_Icon = m_ItemTipsAdapter.FindComponent<Image>("Icon");
        m_QualityText = m_ItemTipsAdapter.FindComponent<Text>("QualityText");
    }

    private void Start()
    {
        // Start runs after the Awake calls, so the theme buttons used here are already assigned.
        InitThemeBT();
    }

    public void InitThemeBT()
    {
        // Practice hides both theme buttons, and Hammer or Sacrifice shows only its own button;
        // any other theme leaves them unchanged.
        switch (GameMgr.currTheme)
        {
            case ChapterTheme.Practice:
                m_HammerBT.SetActive(false);
                m_SacrificeBT.SetActive(false);
                break;
            case ChapterTheme.Hammer:
                m_HammerBT.SetActive(true);
                m_SacrificeBT.SetActive(false);
                break;
            case ChapterTheme.Sacrifice:
                m_HammerBT.SetActive(false);
                m_SacrificeBT.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Leaves only the building button visible and relabels it with the exit text; the shop and
    /// tavern buttons are not touched.
    /// </summary>
    public static void ToBuildingState()
    {
        m_BuildingBT.SetActive(true);
        m_EquipBT.SetActive(false);
        m_CombatBT.SetActive(false);
        m_TechBT.SetActive(false);
        m_BagBT.SetActive(false);
        m_SkillBT.SetActive(false);
        m_HammerBT.SetActive(false); 
        m_SacrificeBT.SetActive(false);
        m_CommanderTips.SetActive(false);
        ExitBuildingText();
    }

    /// <summary>
    /// Theme buttons follow currTheme as in InitThemeBT, except that other themes hide both. Skill
    /// buttons are hidden here because ShowSkillBT only turns them on.
    /// </summary>
    public static void ToNormalState()
    {
        m_BuildingBT.SetActive(true);
        m_EquipBT.SetActive(true);
        m_CombatBT.SetActive(true);
        m_TechBT.SetActive(true);
        m_BagBT.SetActive(true);
        m_SkillBT.SetActive(true);
        m_HammerBT.SetActive(GameMgr.currTheme == ChapterTheme.Hammer);
        m_SacrificeBT.SetActive(GameMgr.currTheme == ChapterTheme.Sacrifice);
        m_Skill1.SetActive(false);
        m_Skill2.SetActive(false);
        m_Skill3.SetActive(false);
        m_CommanderTips.SetActive(true);
        EnterBuildingText();
    }

    /// <summary>
    /// Hides the whole bar, including shop and tavern, then shows skill buttons by commander skill
    /// level; ToNormalState does not show shop or tavern again.
    /// </summary>
    public static void ToCombatState()
    {
        m_BuildingBT.SetActive(false);
        m_EquipBT.SetActive(false);
        m_TechBT.SetActive(false);
        m_BagBT.SetActive(false);
        m_SkillBT.SetActive(false);
        m_CombatBT.SetActive(false) ;
        m_HammerBT.SetActive(false);
        m_SacrificeBT.SetActive(false);
        m_ShopBT.SetActive(false);
        m_TavernBT.SetActive(false);
        ShowSkillBT();
    }

    public static void ExitBuildingText()
    {
        buildingBTText.text = "退 出";
    }

    public static void EnterBuildingText()
    {
        buildingBTText.text = "招 募";
    }

    public static void ShowSkillBT()
    {
        // Skill1 follows skillLevel1, Skill2 follows skillLevel3 and Skill3 follows skillLevel4;
        // skillLevel2 is not read.
        if (HeroMgr.commander.skillLevel1 > 0)
        {
            m_Skill1.SetActive(true);
        }
        if (HeroMgr.commander.skillLevel3 > 0)
        {
            m_Skill2.SetActive(true);
        }
        if (HeroMgr.commander.skillLevel4 > 0)
        {
            m_Skill3.SetActive(true);
        }
    }

    public static void ShowItemInfo(ItemCrl item)
    {
        m_ItemTips.SetActive(true);
        // Throws if the quality string is not an ItemQuality name; the title and quality label
        // share the resulting color.
        ItemQuality quality = (ItemQuality)System.Enum.Parse(typeof(ItemQuality), item.itemInfo.quality);
        m_TitleText.text = item.itemInfo.name;
        m_TitleText.color = ItemWd.GetQualityColor(quality);
        m_ItemDescText.text = item.itemInfo.desc;
        m_ItemDescText.color = Color.green;
        m_QualityText.color = ItemWd.GetQualityColor(quality);
        m_QualityText.text = ItemWd.GetQualityText(quality);
        // The icon number is padded to six digits, e.g. 7 becomes "000007".
        m_Icon.sprite = ItemSprite.GetSprite(item.itemInfo.icon.ToString().PadLeft(6, '0'));
    }

    public static void HideItemInfo()
    {
        m_ItemTips.SetActive(false);
    }

    public static void ShowFaildWd(bool isFaild, int towerID = 0)
    {
        m_FaildWd.SetActive(true);
        DataAdapter adapter = m_FaildWd.GetComponent<DataAdapter>();
        Text titleText = adapter.FindComponent<Text>("TitleText");
        Text stoneText = adapter.FindComponent<Text>("StoneText");
        Text magicText = adapter.FindComponent<Text>("MagicText");
        Text crystalText = adapter.FindComponent<Text>("CrystalText");
        Text descText = adapter.FindComponent<Text>("DescText");

        // The analytics key is the chapter detail's classID as text, sent as a failed or finished
        // level.
        string key = string.Format("{0}", Global.instance.currDetailEntity.chapterDetailInfo.classID);
        if (isFaild)
        {
            titleText.text = "<color=red>探索失败</color>";
            Umeng.GA.FailLevel(key);
        }
        else
        {
            titleText.text = "<color=red>探索完成</color>";
            Umeng.GA.FinishLevel(key);
        }

        // Reads GetFinalResource as stone, magic and crystal at indexes 0 to 2. Each call both
        // shows the amounts and adds them to the city, so calling this twice credits twice.
        int[] resource = GameMgr.GetFinalResource();
        stoneText.text = resource[0].ToString();
        magicText.text = resource[1].ToString();
        crystalText.text = resource[2].ToString();
        CityResourceMgr.instance.ChangeStone(resource[0]);
        CityResourceMgr.instance.ChangeMagic(resource[1]);
        CityResourceMgr.instance.ChangeCrystal(resource[2]);
        // towerID defaults to 0, meaning no reward, and a tower is granted only on success.
        if (towerID != 0 && !isFaild)
        {
            TowerEntityMgr.instance.GetTower(towerID);
            descText.text = string.Format("<color=yellow>获得新英灵:{0}</color>", TowerEntityMgr.instance.GetTowerEntity(towerID).heroInfo.name);
        }
        else
        {
            descText.text = "无";
        }
    }

    public void QuitGame()
    {
        Global.instance.EnterCityScene();
    }
}
