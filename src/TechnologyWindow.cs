/*
 * Runs the research window: three tabbed pages (economy, combat, hero) of technology nodes, plus a
 * detail popup for one technology. Each page is tied to a DepartCrl that tracks that branch's
 * research level and experience. InitData must run before Start, because Start's InitPage wraps
 * each page child in a TechnologyCrl bound to the DepartCrl objects that InitData creates;
 * ShutDown clears that static state again. OpenDetailWd fills the popup from currTechnology, which
 * must be set first. Research checks the branch level and the discounted gold or tech cost, pays,
 * gives the branch one experience, applies the effects and raises the technology's level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TechnologyWindow : MonoBehaviour
{
    public static List<TechnologyCrl> technologyList; //科技类表
    public static TechnologyCrl currTechnology; //当前科技

    DataAdapter m_DataAdapter;
    GameObject m_Mask;
    public static ScrollRect m_ContentBG;
    static Text m_DepartText;
    static Text m_DepartLevelText;
    static Slider m_Progress;
    static Text m_ProgrssText;

    GameObject m_LockCombat;
    GameObject m_LockHero;

    GameObject m_EconomyPage;
    static Toggle m_EconomyToggle;
    GameObject m_CombatPage;
    static Toggle m_CombatToggle;
    GameObject m_HeroPage;
    static Toggle m_HeroToggle;
    
    /// <summary>
    /// Detail popup for currTechnology; it is static so the static InitDetailWd and OpenDetailWd
    /// can reach it.
    /// </summary>
    static GameObject m_DetailWd;
    DataAdapter m_DetailDataAdapter;
    GameObject m_DetailMask;
    static GameObject m_ResearchBT;
    static Image m_Icon;
    static Text m_TitleText;
    static Text m_LevelText;
    static Text m_GoldText;
    static Text m_RoundText;
    static Text m_NeedText;
    static Text m_DescText;
    static Text m_TechText;
    static GameObject m_Gold;
    static GameObject m_Tech;
    static GameObject m_RoundCount;
    static Image m_NeedIcon;

    //科研
    public static DepartCrl m_EcoInfo;
    static DepartCrl m_SodierInfo;
    static DepartCrl m_HeroInfo;

    /// <summary>
    /// Branch of the page being shown. Research and InitDetailWd compare required levels against
    /// it, and Research pays experience into it; OpenPages switches it.
    /// </summary>
    public static DepartCrl m_CurrDepartCrl;

    /// <summary>
    /// The widget lookups must come before InitPage, because InitPage ends in OpenPages and
    /// RefreshDepart, which read the toggles, pages and branch texts.
    /// </summary>
    void Start()
    {
        m_DataAdapter = GetComponent<DataAdapter>();
        m_Mask = m_DataAdapter.FindGameObject("Mask");
        m_ContentBG = m_DataAdapter.FindComponent<ScrollRect>("ContentBG");
        m_DepartText = m_DataAdapter.FindComponent<Text>("DepartText");
        m_DepartLevelText = m_DataAdapter.FindComponent<Text>("DepartLevelText");
        m_Progress = m_DataAdapter.FindComponent<Slider>("Progress");
        m_ProgrssText = m_DataAdapter.FindComponent<Text>("ProgrssText");

        m_LockCombat = m_DataAdapter.FindGameObject("LockCombat");
        m_LockHero = m_DataAdapter.FindGameObject("LockHero");

        m_EconomyPage = m_DataAdapter.FindGameObject("EconomyPage");
        m_CombatPage = m_DataAdapter.FindGameObject("CombatPage");
        m_HeroPage = m_DataAdapter.FindGameObject("HeroPage");
        m_EconomyToggle = m_DataAdapter.FindComponent<Toggle>("EconomyToggle");
        m_CombatToggle = m_DataAdapter.FindComponent<Toggle>("CombatToggle");
        m_HeroToggle = m_DataAdapter.FindComponent<Toggle>("HeroToggle");
        // Builds TechnologyCrl objects into technologyList using the DepartCrl instances, so
        // InitData must already have run or both of these are null.
        InitPage();
        //点击监听事件 - 关闭科技界面
        EventTriggerListener.Get(m_Mask).onPointerUp.AddListener(OnClickUp);

        //详情界面
        m_DetailWd = m_DataAdapter.FindGameObject("DetailWd");
        m_DetailDataAdapter = m_DetailWd.GetComponent<DataAdapter>();
        m_DetailMask = m_DetailDataAdapter.FindGameObject("Mask");
        m_ResearchBT = m_DetailDataAdapter.FindGameObject("ResearchBT");
        m_Icon = m_DetailDataAdapter.FindComponent<Image>("Icon");
        m_TitleText = m_DetailDataAdapter.FindComponent<Text>("TitleText");
        m_LevelText = m_DetailDataAdapter.FindComponent<Text>("LevelText");
        m_GoldText = m_DetailDataAdapter.FindComponent<Text>("GoldText");
        m_RoundText = m_DetailDataAdapter.FindComponent<Text>("RoundText");
        m_NeedText = m_DetailDataAdapter.FindComponent<Text>("NeedText");
        m_DescText = m_DetailDataAdapter.FindComponent<Text>("DescText");
        m_TechText = m_DetailDataAdapter.FindComponent<Text>("TechText");
        m_Gold = m_DetailDataAdapter.FindGameObject("Gold");
        m_Tech = m_DetailDataAdapter.FindGameObject("Tech");
        m_RoundCount = m_DetailDataAdapter.FindGameObject("RoundCount");
        m_NeedIcon = m_DetailDataAdapter.FindComponent<Image>("NeedIcon");
        //点击监听事件 - 关闭详情界面
        EventTriggerListener.Get(m_DetailMask).onPointerUp.AddListener(OnDetailWdClickUp);
    }

    /// <summary>
    /// Each branch starts with expPara 3, so level 1 needs 3 researches to level up and level 2
    /// needs 6.
    /// </summary>
    public static void InitData()
    {
        //科技
        technologyList = new List<TechnologyCrl>();

        //科研
        m_EcoInfo = new DepartCrl(3);
        m_SodierInfo = new DepartCrl(3);
        m_HeroInfo = new DepartCrl(3);

        m_CurrDepartCrl = m_EcoInfo;
    }

    /// <summary>
    /// Clears only the data; the cached widget statics keep their references.
    /// </summary>
    public static void ShutDown()
    {
        technologyList = null;

        m_EcoInfo = null;
        m_SodierInfo = null;
        m_HeroInfo = null;

        m_CurrDepartCrl = null;
    }

    //页面初始化--------------------------------------------------------------------------
    void InitPage()
    {
        //经济科技
        InitTechCrl(m_EconomyPage.transform, m_EcoInfo);
        //英灵科技
        InitTechCrl(m_CombatPage.transform, m_SodierInfo);
        //主将科技
        InitTechCrl(m_HeroPage.transform, m_HeroInfo);

        //修改每页内容大小;
        ChangePageSize((RectTransform)m_EconomyPage.transform);
        // Each page is widened to fit its own nodes, so the ScrollRect can scroll across all of
        // them.
        ChangePageSize((RectTransform)m_CombatPage.transform);
        ChangePageSize((RectTransform)m_HeroPage.transform);
        //默认页面
        OpenPages();

        // Lock overlays stay shown while the matching city building tech level is zero or lower.
        m_LockCombat.SetActive(CityBuildingMgr.towerTechLevel <= 0);
        m_LockHero.SetActive(CityBuildingMgr.heroTechLevel <= 0);
    }

    /// <summary>
    /// Every child of the page, active or not, is one technology node, and its GameObject name is
    /// the key passed to ConfigManager.GetTechnology.
    /// </summary>
    void InitTechCrl(Transform page, DepartCrl departCrl)
    {
        foreach (Transform child in page)
        {
            TechnologyInfo technologyInfo = ConfigManager.GetTechnology(child.name);
            TechnologyCrl technologyCrl = new TechnologyCrl(technologyInfo, child, departCrl);
            technologyList.Add(technologyCrl);
        }
    }
    //修改页大小
    void ChangePageSize(RectTransform page)
    {
        // Starting at 0 means an empty page, or one whose nodes all sit at negative x, ends up 90
        // wide.
        float maxX = 0;

        foreach (Transform child in page)
        {
            // Hidden nodes are skipped so they don't widen the scroll area.
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            if (child.transform.localPosition.x > maxX)
            {
                maxX = child.transform.localPosition.x;
            }
        }
        // Width is the rightmost active node's x plus a 90 margin; a node at x 600 gives 690.
        // Height is left unchanged.
        page.sizeDelta = new Vector2(maxX + 90, page.sizeDelta.y);
    }

    public static void ChangeTechNameColor()
    {
        // Called after a research and after a branch level-up, so every node can update its name
        // color.
        for (int i = 0; i < technologyList.Count; i++)
        {
            technologyList[i].RefreshNameColor();
        }
    }
    //------------------------------------------------------------------------
    public static void InitDetailWd()
    {
        // Cost and condition arrays are indexed by the current level, so they hold the price of
        // the next level; a technology at level 1 reads gold[1], tech[1] and condition[1].
        m_TitleText.text = currTechnology.technologyInfo.name;
        m_LevelText.text = string.Format("Lv.{0}", currTechnology.level);
        m_Icon.sprite = currTechnology.icon.sprite;
        m_DescText.text = currTechnology.technologyInfo.desc;

        ChangeNeedIcon();

        RefreshDepart();
        //未满级
        if (currTechnology.level < currTechnology.maxLevel)
        {
            m_RoundCount.SetActive(true);
            m_ResearchBT.SetActive(true);
            // A technology with no tech array costs gold; otherwise it costs tech points.
            if (currTechnology.technologyInfo.tech == null)
            {
                m_Gold.SetActive(true);
                m_Tech.SetActive(false);
                //科技折扣
                if (currTechnology.technologyInfo.gold[currTechnology.level] * GraceEffects.techDiscount > MineralMgr.gold)
                {
                    // The cost turns red when the discounted cost exceeds the stock. The
                    // comparison uses the untruncated product, and the display truncates it; gold
                    // 150 with a discount factor of 0.9 shows 135.
                    m_GoldText.text = string.Format("<color=red>{0}</color>", (int)(currTechnology.technologyInfo.gold[currTechnology.level] * GraceEffects.techDiscount));
                }
                else
                {
                    m_GoldText.text = ((int)(currTechnology.technologyInfo.gold[currTechnology.level] * GraceEffects.techDiscount)).ToString();
                }
            }
            else
            {
                m_Gold.SetActive(false);
                m_Tech.SetActive(true);
                //科技折扣
                if (currTechnology.technologyInfo.tech[currTechnology.level] * GraceEffects.techDiscount > MineralMgr.tech)
                {
                    m_TechText.text = string.Format("<color=red>{0}</color>", (int)(currTechnology.technologyInfo.tech[currTechnology.level] * GraceEffects.techDiscount));
                }
                else
                {
                    m_TechText.text = ((int)(currTechnology.technologyInfo.tech[currTechnology.level] * GraceEffects.techDiscount)).ToString();
                }
            }
            //比较科研等级
            if (currTechnology.technologyInfo.condition[currTechnology.level] > m_CurrDepartCrl.level)
            {
                // The required branch level turns red while the current branch is below it;
                // Research refuses the same case.
                m_RoundText.text = string.Format("<color=red>Lv.{0}</color>", currTechnology.technologyInfo.condition[currTechnology.level]);
            }
            else
            {
                m_RoundText.text = string.Format("Lv.{0}", currTechnology.technologyInfo.condition[currTechnology.level]);
            }
            m_NeedText.text = "下一级需要：";
        }
        else//已满级
        {
            // At max level the cost rows and the research button are hidden, so Research can't be
            // clicked and never indexes past the arrays.
            m_Gold.SetActive(false);
            m_Tech.SetActive(false);
            m_RoundCount.SetActive(false);
            m_NeedText.text = "已满级！";
            m_ResearchBT.SetActive(false);
        }
    }

    static void ChangeNeedIcon()
    {
        if (m_EconomyToggle.isOn)
        {
            // ChangeNeedIcon and RefreshDepart use the same toggle priority: economy, then combat,
            // with hero as the fallback when neither of those is on.
            m_NeedIcon.sprite = m_EconomyToggle.transform.Find("Icon").GetComponent<Image>().sprite;
        }
        else if (m_CombatToggle.isOn)
        {
            m_NeedIcon.sprite = m_CombatToggle.transform.Find("Icon").GetComponent<Image>().sprite;
        }
        else
        {
            m_NeedIcon.sprite = m_HeroToggle.transform.Find("Icon").GetComponent<Image>().sprite;
        }
    }
    //研究
    public void Research()
    {
        //科研等级不够
        if (currTechnology.technologyInfo.condition[currTechnology.level] > m_CurrDepartCrl.level)
        {
            // The checks run in order: branch level first, then cost. Each failure shows a tip and
            // returns before anything is spent.
            MessageMgr.SetTip("未达到本系研究等级要求！");
            return;
        }
        //判断是否可以研究
        //没有科情点
        if (currTechnology.technologyInfo.tech == null)
        {
            //科技折扣
            if (currTechnology.technologyInfo.gold[currTechnology.level] * GraceEffects.techDiscount > MineralMgr.gold)
            {
                MessageMgr.SetTip("源石不足！");
                return;
            }
            // Pays the same truncated discounted amount the popup shows. The branch gains one
            // experience whichever currency is used, and AddExp may level it up and recolor names
            // by itself.
            MineralMgr.ChangeGold((int)(-currTechnology.technologyInfo.gold[currTechnology.level] * GraceEffects.techDiscount));
            m_CurrDepartCrl.AddExp(1);
        }
        else
        {
            //科技折扣
            if (currTechnology.technologyInfo.tech[currTechnology.level] * GraceEffects.techDiscount > MineralMgr.tech)
            {
                MessageMgr.SetTip("研究点不足！");
                return;
            }
            MineralMgr.ChangeTech((int)(-currTechnology.technologyInfo.tech[currTechnology.level] * GraceEffects.techDiscount));
            m_CurrDepartCrl.AddExp(1);
        }
        //执行科技效果
        TechEffects.ExecuteEffects(currTechnology.technologyInfo.effect);

        // The level is raised only after the effects run. InitDetailWd then redraws the popup with
        // the next level's cost, or with the max-level state.
        currTechnology.level++;
        currTechnology.RefreshLevelText();
        InitDetailWd();
        RefreshDepart();
        MessageMgr.SetTip("研究成功！");
        
        // Recolors names again, since the new level may change which nodes are researchable.
        ChangeTechNameColor();
    }

    //------------------------------------------------------
    //详情界面开关
    public static void OpenDetailWd()
    {
        // The popup is filled before it is shown, so it never flashes stale data.
        InitDetailWd();
        m_DetailWd.SetActive(true);
    }

    public void CloseDetailWd()
    {
        m_DetailWd.SetActive(false);
    }

    //-----------------------------------------------
    //页面开关
    public void OpenPages()
    {
        // Only the page whose toggle is on is shown. If no toggle is on, every page is hidden and
        // the hero branch becomes current. RefreshDepart reads the toggles rather than
        // m_CurrDepartCrl, so calling it before the switch below is harmless.
        m_EconomyPage.SetActive(m_EconomyToggle.isOn);
        m_CombatPage.SetActive(m_CombatToggle.isOn);
        m_HeroPage.SetActive(m_HeroToggle.isOn);
        RefreshDepart();

        if (m_EconomyToggle.isOn)
        {
            // The ScrollRect content is swapped so that scrolling moves the visible page.
            m_ContentBG.content = (RectTransform)m_EconomyPage.transform;
            m_CurrDepartCrl = m_EcoInfo;
        }
        else
        if (m_CombatToggle.isOn)
        {
            m_ContentBG.content = (RectTransform)m_CombatPage.transform;
            m_CurrDepartCrl = m_SodierInfo;
        }
        else
        {
            m_ContentBG.content = (RectTransform)m_HeroPage.transform;
            m_CurrDepartCrl = m_HeroInfo;
        }
    }
    //刷新科研信息
    static void RefreshDepart()
    {
        if (m_EconomyToggle.isOn)
        {
            SetDepartUI(m_EcoInfo, "经济研究");
        }
        else if (m_CombatToggle.isOn)
        {
            SetDepartUI(m_SodierInfo, "英灵研究");
        }
        else
        {
            SetDepartUI(m_HeroInfo, "主将研究");
        }
    }

    /// <summary>
    /// Writes the branch name, level and progress into the shared header widgets.
    /// </summary>
    static void SetDepartUI(DepartCrl departCrl, string name)
    {
        m_DepartText.text = name;
        m_DepartLevelText.text = string.Format("Lv.{0}", departCrl.level);

        if (departCrl.level >= departCrl.maxlevel)
        {
            // At or above maxlevel the bar shows full and the text shows the max-level message
            // instead of a ratio.
            m_Progress.value = 1;
            m_ProgrssText.text = "已达到最高等级";
        }
        else
        {
            // Progress toward the next level; at level 2 with expPara 3, 4 experience gives 4/6
            // and a bar at about 0.67. The float cast keeps the division fractional.
            m_Progress.value = (float)departCrl.exp / departCrl.maxExp;
            m_ProgrssText.text = string.Format("升级进度：{0}/{1}", departCrl.exp, departCrl.maxExp);

        }
    }

    //-----------------------------------------------
    public void OpenTechnologyWd()
    {
        gameObject.SetActive(true);
    }

    public void CloseTechnologyWd()
    {
        gameObject.SetActive(false);
    }

    void OnClickUp(PointerEventData eventData)
    {
        // Releasing the pointer on the background mask closes the whole window.
        CloseTechnologyWd();
    }

    void OnDetailWdClickUp(PointerEventData eventData)
    {
        CloseDetailWd();
    }
}

/// <summary>
/// Tracks one research branch's level, from 1 up to maxlevel 4, and its experience toward the next
/// level.
/// </summary>
public class DepartCrl
{
    //科研当前状态
    public int exp = 0;
    //上级所需
    public int expPara;
    public int level = 1;
    public int maxlevel = 4;
    
    public int maxExp
    {
        get
        {
            // The threshold grows linearly with level; with expPara 3 it is 3, 6 and then 9.
            return level * expPara;
        }
    }

    public DepartCrl(int _expPara)
    {
        expPara = _expPara;

    }

    public void AddExp(int _exp)
    {
        // A branch at max level gains no more experience.
        if (level == maxlevel)
        {
            return;
        }
        exp += _exp;
        if (exp >= maxExp)
        {
            // Leftover experience carries over, and the old threshold is subtracted before level
            // rises. For example, level 1 with exp 2 plus 1 reaches 3, so exp goes to 0 and level
            // to 2. One call raises at most one level.
            exp -= maxExp;
            level++;
            MessageMgr.SetTip("本系研究等级提升！");
            // A level-up recolors technology names and refreshes the damage bonus, since both can
            // depend on branch level.
            TechnologyWindow.ChangeTechNameColor();
            TechEffects.RefreshDamageUp();
        }
    }
}
