/*
 * Drives the city hero window: an info, a property and a device page chosen by two toggles, a help
 * popup, press-and-hold skill popups and device upgrade buttons. Awake looks up every widget by
 * child name through DataAdapter and binds the fixed handlers. OnEnable then refills the stat
 * texts and device rows from HeroEntityMgr.hero, so the window shows fresh values each time it is
 * shown. Device rows pair by index with the hero's deviceList. An upgrade spends magic from
 * CityResourceMgr, upgrades the device, redraws both pages and saves role data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CityHeroWd : MonoBehaviour
{
    /// <summary>
    /// Row objects in a fixed order (HP, attack, HP grow, attack grow); position i is matched with
    /// HeroEntityMgr.hero.deviceList[i], so this order must follow the device list.
    /// </summary>
    private List<GameObject> m_DeviceItemList;
    private DataAdapter m_Adapter;
    private GameObject m_InfoPage, m_PropertyPage, m_DevicePage;
    private Toggle m_InfoToggle, m_PropertyToggle;
    private GameObject m_HelpWd, m_HelpBT;
    private Text m_DescText;
    private GameObject m_Skill1, m_Skill2, m_Skill3, m_Skill4, m_SkillWd;
    private Text m_SkillTitleText, m_SkillDescText;
    private Text m_LifeText, m_LifeGrowText, m_PAText, m_PAGrowText, m_MAText, m_MAGrowText, m_PDText, m_PDGrowText, m_MDText, m_MDGrowText;
    private GameObject m_HPItem, m_AttackItem, m_HPGrowItem, m_AttackGrowItem;
    
    /// <summary>
    /// The Init calls must finish here because Unity runs Awake before OnEnable on an active
    /// object, and OnEnable's refreshes use the texts and rows cached by InitPropertyPage and
    /// InitDevicePage.
    /// </summary>
    private void Awake()
    {
        m_DeviceItemList = new List<GameObject>();
        
        m_Adapter = GetComponent<DataAdapter>();
        m_InfoPage = m_Adapter.FindGameObject("InfoPage");
        m_PropertyPage = m_Adapter.FindGameObject("PropertyPage");
        m_DevicePage = m_Adapter.FindGameObject("DevicePage");
        m_InfoToggle = m_Adapter.FindComponent<Toggle>("InfoToggle");
        m_PropertyToggle = m_Adapter.FindComponent<Toggle>("PropertyToggle");
        m_HelpWd = m_Adapter.FindGameObject("HelpWd");
        m_HelpBT = m_Adapter.FindGameObject("HelpBT");
        m_HelpBT.GetComponent<Button>().onClick.AddListener(OnClickHelpBT);
        // The help window closes on pointer up over either its Mask or its CloseBT child; both
        // share one handler.
        EventTriggerListener.Get(m_HelpWd.GetComponent<DataAdapter>().FindGameObject("Mask")).onPointerUp.AddListener(OnCloseHelpWd);
        EventTriggerListener.Get(m_HelpWd.GetComponent<DataAdapter>().FindGameObject("CloseBT")).onPointerUp.AddListener(OnCloseHelpWd);
        InitInfoPage();
        InitPropertyPage();
        InitDevicePage();
    }
    /// <summary>
    /// Runs on every activation, so stats and device rows are rebuilt from current hero data
    /// whenever the window reopens.
    /// </summary>
    private void OnEnable()
    {
        RefreshProperty();
        RefreshDevice();
    }
    /// <summary>
    /// Skill texts and bindings are set once in Awake, so the description and skill slots stay as
    /// they were read at that time.
    /// </summary>
    private void InitInfoPage()
    {
        DataAdapter adpater = m_InfoPage.GetComponent<DataAdapter>();
        
        m_DescText = adpater.FindComponent<Text>("DescText");
        m_Skill1 = adpater.FindGameObject("Skill1");
        m_Skill2 = adpater.FindGameObject("Skill2");
        m_Skill3 = adpater.FindGameObject("Skill3");
        m_Skill4 = adpater.FindGameObject("Skill4");
        m_SkillWd = adpater.FindGameObject("SkillWd");
        m_SkillTitleText = adpater.FindComponent<Text>("SkillTitleText");
        m_SkillDescText = adpater.FindComponent<Text>("SkillDescText");
        
        m_DescText.text = HeroEntityMgr.hero.heroInfo.desc;
        // Resolves each skill ID to a SkillInfo in the same order as heroInfo.skillID.
        SkillInfo[] skillArray = new SkillInfo[HeroEntityMgr.hero.heroInfo.skillID.Length];
        for(int i = 0; i < HeroEntityMgr.hero.heroInfo.skillID.Length; i ++)
        {
            skillArray[i] = ConfigManager.GetSkill(HeroEntityMgr.hero.heroInfo.skillID[i]);
        }
        
        // The four slots read entries 1 through 4, so skillID needs at least five entries or this
        // indexing throws; entry 0 is bound to no slot. Each SkillInfo is copied to its own local
        // so each slot's delegate keeps its own skill.
        SkillInfo skill1 = skillArray[1];
        EventTriggerListener.Get(m_Skill1).onPointerDown.AddListener(delegate(PointerEventData eventData){OnClickDownSkill(eventData, skill1);});
        // Pressing a slot opens the skill popup and releasing it closes it, so the popup only
        // shows while held.
        EventTriggerListener.Get(m_Skill1).onPointerUp.AddListener(OnClickUpSkill);
        SkillInfo skill2 = skillArray[2];
        EventTriggerListener.Get(m_Skill2).onPointerDown.AddListener(delegate(PointerEventData eventData){OnClickDownSkill(eventData, skill2);});
        EventTriggerListener.Get(m_Skill2).onPointerUp.AddListener(OnClickUpSkill);
        SkillInfo skill3 = skillArray[3];
        EventTriggerListener.Get(m_Skill3).onPointerDown.AddListener(delegate(PointerEventData eventData){OnClickDownSkill(eventData, skill3);});
        EventTriggerListener.Get(m_Skill3).onPointerUp.AddListener(OnClickUpSkill);
        SkillInfo skill4 = skillArray[4];
        EventTriggerListener.Get(m_Skill4).onPointerDown.AddListener(delegate(PointerEventData eventData){OnClickDownSkill(eventData, skill4);});
        EventTriggerListener.Get(m_Skill4).onPointerUp.AddListener(OnClickUpSkill);
        
    }
    private void InitPropertyPage()
    {
        DataAdapter adpater = m_PropertyPage.GetComponent<DataAdapter>();
        m_LifeText = adpater.FindComponent<Text>("LifeText");
        m_LifeGrowText = adpater.FindComponent<Text>("LifeGrowText");
        m_PAText = adpater.FindComponent<Text>("PAText");
        m_PAGrowText = adpater.FindComponent<Text>("PAGrowText");
        m_MAText = adpater.FindComponent<Text>("MAText");
        m_MAGrowText = adpater.FindComponent<Text>("MAGrowText");
        m_PDText = adpater.FindComponent<Text>("PDText");
        m_PDGrowText = adpater.FindComponent<Text>("PDGrowText");
        m_MDText = adpater.FindComponent<Text>("MDText");
        m_MDGrowText = adpater.FindComponent<Text>("MDGrowText");
    }
    private void InitDevicePage()
    {
        DataAdapter adpater = m_DevicePage.GetComponent<DataAdapter>();
        m_HPItem = adpater.FindGameObject("HPItem");
        m_AttackItem = adpater.FindGameObject("AttackItem");
        m_HPGrowItem = adpater.FindGameObject("HPGrowItem");
        m_AttackGrowItem = adpater.FindGameObject("AttackGrowItem");
        m_DeviceItemList.Add(m_HPItem);
        m_DeviceItemList.Add(m_AttackItem);
        m_DeviceItemList.Add(m_HPGrowItem);
        m_DeviceItemList.Add(m_AttackGrowItem);
    }
    private void RefreshProperty()
    {
        m_LifeText.text = HeroEntityMgr.hero.heroInfo.combatInfo.life.ToString();
        m_LifeGrowText.text = HeroEntityMgr.hero.heroInfo.combatInfo.lifeGrow.ToString();
        m_PAText.text = HeroEntityMgr.hero.heroInfo.combatInfo.pAttack.ToString();
        m_PAGrowText.text = HeroEntityMgr.hero.heroInfo.combatInfo.pAttackGrow.ToString();
        m_MAText.text = HeroEntityMgr.hero.heroInfo.combatInfo.mAttack.ToString();
        m_MAGrowText.text = HeroEntityMgr.hero.heroInfo.combatInfo.mAttackGrow.ToString();
        m_PDText.text = HeroEntityMgr.hero.heroInfo.combatInfo.pDefence.ToString();
        m_PDGrowText.text = HeroEntityMgr.hero.heroInfo.combatInfo.pDefenceGrow.ToString();
        m_MDText.text = HeroEntityMgr.hero.heroInfo.combatInfo.mDefence.ToString();
        m_MDGrowText.text = HeroEntityMgr.hero.heroInfo.combatInfo.mDefenceGrow.ToString();
    }
    /// <summary>
    /// Rows whose device level is below 1 are skipped and keep their lock mask and text as set in
    /// the scene; the rest are filled and unlocked.
    /// </summary>
    private void RefreshDevice()
    {
        for(int i = 0; i < m_DeviceItemList.Count; i ++)
        {
            // Assumes deviceList has at least as many entries as there are rows (four).
            if(HeroEntityMgr.hero.deviceList[i].level < 1)
                continue;
            
            DataAdapter adpater = m_DeviceItemList[i].GetComponent<DataAdapter>();
            Text levelText = adpater.FindComponent<Text>("LevelText");
            Text titleText = adpater.FindComponent<Text>("TitleText");
            Text magicText = adpater.FindComponent<Text>("MagicText");
            Text effectText = adpater.FindComponent<Text>("EffectText");
            GameObject enhanceBT = adpater.FindGameObject("EnhanceBT");
            GameObject lockMask = adpater.FindGameObject("LockMask");
            GameObject lockText = adpater.FindGameObject("LockText");
            
            levelText.gameObject.SetActive(true);
            // Shows the current level plus the cap HeroEntityMgr.maxDeviceLevel in yellow.
            levelText.text = string.Format("Lv.{0} <color=yellow>(上限:Lv.{1})</color>", HeroEntityMgr.hero.deviceList[i].level, HeroEntityMgr.maxDeviceLevel);
            titleText.text = HeroEntityMgr.hero.deviceList[i].name;
            effectText.text = HeroEntityMgr.hero.deviceList[i].desc;
            // At level 15 or above the enhance button is hidden and the cost text is left
            // untouched.
            if(HeroEntityMgr.hero.deviceList[i].level >= 15)
            {
                enhanceBT.SetActive(false);
            }
            else
            {
                // The cost is looked up with level minus one: a device at level 3 uses
                // GetDeviceUpCost(2). The cost turns red when current magic is below it, matching
                // the check OnClickEnhanceBT makes before spending.
                if(CityResourceMgr.instance.magic < HeroEntityMgr.instance.GetDeviceUpCost(HeroEntityMgr.hero.deviceList[i].level - 1))
                    magicText.text = string.Format("<color=red>{0}</color>", HeroEntityMgr.instance.GetDeviceUpCost(HeroEntityMgr.hero.deviceList[i].level - 1));
                else
                    magicText.text = HeroEntityMgr.instance.GetDeviceUpCost(HeroEntityMgr.hero.deviceList[i].level - 1).ToString();
                
                enhanceBT.SetActive(true);
                // A C# for loop shares one i across iterations, so the delegate captures this
                // per-pass copy; capturing i itself would hand every button the final value, equal
                // to the row count.
                int _i = i;
                // This method runs on each enable and after each upgrade, so the button is bound
                // again every time; removal comes first so the new binding is not stacked on
                // earlier ones.
                EventTriggerListener.RemoveListener(enhanceBT);
                EventTriggerListener.Get(enhanceBT).onPointerUp.AddListener(delegate(PointerEventData eventData){OnClickEnhanceBT(eventData, _i);});
            }
            lockMask.SetActive(false);
            lockText.SetActive(false);
        }
    }
    /// <summary>
    /// The info toggle takes precedence over the property toggle, and when neither is on the device
    /// page is shown, so exactly one page is active after each call.
    /// </summary>
    public void ChangePage()
    {
        if(m_InfoToggle.isOn)
        {
            m_InfoPage.SetActive(true);
            m_PropertyPage.SetActive(false);
            m_DevicePage.SetActive(false);
        }
        else if(m_PropertyToggle.isOn)
        {
            m_InfoPage.SetActive(false);
            m_PropertyPage.SetActive(true);
            m_DevicePage.SetActive(false);
        }
        else
        {
            m_InfoPage.SetActive(false);
            m_PropertyPage.SetActive(false);
            m_DevicePage.SetActive(true);
        }
    }
    #region OnClickEvents
    private void OnClickHelpBT()
    {
        m_HelpWd.SetActive(true);
    }
    private void OnCloseHelpWd(PointerEventData arg0)
    {
        m_HelpWd.SetActive(false);
    }
    
    private void OnClickDownSkill(PointerEventData eventData, SkillInfo skillInfo)
    {
        m_SkillWd.SetActive(true);
        m_SkillTitleText.text = skillInfo.name;
        m_SkillDescText.text = SkillMgr.ShowSkillDesc(skillInfo.classID);
    }
    private void OnClickUpSkill(PointerEventData eventData)
    {
        m_SkillWd.SetActive(false);
    }
    /// <summary>
    /// deviceID is the row index captured in RefreshDevice, also used as the deviceList index.
    /// </summary>
    private void OnClickEnhanceBT(PointerEventData eventData, int deviceID)
    {
        // Affordability is checked before the level cap, so a capped device the player cannot
        // afford reports lack of magic.
        if(CityResourceMgr.instance.magic < HeroEntityMgr.instance.GetDeviceUpCost(HeroEntityMgr.hero.deviceList[deviceID].level - 1))
        {
            MessageMgr.SetTip("魔纹不足！");
            return;
        }
        if(HeroEntityMgr.hero.deviceList[deviceID].level >= HeroEntityMgr.maxDeviceLevel)
        {
            MessageMgr.SetTip("构装等级已达到上限！");
            return;
        }
        
        // Magic is taken before UpgradeDevice runs, and the cost is read again at the pre-upgrade
        // level, so the amount charged matches the one shown on the row.
        CityResourceMgr.instance.ChangeMagic(-HeroEntityMgr.instance.GetDeviceUpCost(HeroEntityMgr.hero.deviceList[deviceID].level - 1));
        HeroEntityMgr.instance.UpgradeDevice(deviceID);
        MessageMgr.SetTip("强化成功！");
        // The device rows are redrawn for the new level and cost, then the property page, and the
        // role data is saved only after a successful upgrade.
        RefreshDevice();
        RefreshProperty();
        RoleDataMgr.instance.SaveRoleData();
    }
    #endregion
}
