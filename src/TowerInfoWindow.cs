/*
 * Shows a popup describing a tower's hero and building data on two toggled pages: info and
 * properties. Awake caches the widgets through DataAdapters on the window and on each page. Each
 * OnEnable reloads the data for the tower entity matching BuildingWindow.selectTower's classID.
 * The check button redisplays the same entity using its upgraded hero and building info, and the
 * back button redisplays its base info. Those buttons and the skill buttons are rebound on every
 * display, and the skill buttons show a tooltip while pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TowerInfoWindow : MonoBehaviour
{
    /// <summary>
    /// The window is its own root object, and closing it deactivates this GameObject.
    /// </summary>
    GameObject m_TowerInfoWd;
    GameObject m_Mask;
    Text m_NameText;
    Text m_LevelText;
    GameObject m_UpInfo;
    GameObject m_FinalText;
    Image m_UpIcon;
    GameObject m_CheckBT;
    GameObject m_BackBT;
    GameObject m_CloseBT;
    GameObject m_InfoPage;
    GameObject m_PropertyPage;
    Toggle m_InfoToggle;

    //信息介绍
    //图片
    Image m_Icon;
    GameObject m_Skill1;
    GameObject m_Skill2;
    GameObject m_NoskillText;
    GameObject m_SkillWd;
    Text m_SkillTitleText;
    Text m_SkillDescText;
    Text m_RealNameText;
    Text m_DescText;
    Text m_CostText;
    Text m_SpaceText;
    Text m_PopText;
    Text m_EnergyText;

    //属性
    Text m_DutyText;
    Text m_LifeText;
    Text m_PAText;
    Text m_MAText;
    Text m_PDText;
    Text m_MDText;
    Text m_ARText;
    Text m_ASText;
    Text m_RSText;

    void Awake()
    {
        m_TowerInfoWd = gameObject;
        InitTowerInfoWd();
        InitInfoPage();
        InitPropertyPage();
    }

    void OnEnable() {
        // Reads the current selection each time the window opens, so selectTower must be set
        // before activation. Awake has already run by the first enable, so the widgets are cached.
        ShowTowerInfo(HeroMgr.GetTowerEntity(BuildingWindow.selectTower.classID));
    }

    void InitTowerInfoWd()
    {
        DataAdapter dataAdapter = m_TowerInfoWd.GetComponent<DataAdapter>();
        m_Mask = dataAdapter.FindGameObject("Mask");
        m_NameText = dataAdapter.FindComponent<Text>("NameText");
        m_LevelText = dataAdapter.FindComponent<Text>("LevelText");
        m_UpIcon = dataAdapter.FindComponent<Image>("UpIcon");
        m_UpInfo = dataAdapter.FindGameObject("UpInfo");
        m_FinalText = dataAdapter.FindGameObject("FinalText");
        m_CheckBT = dataAdapter.FindGameObject("CheckBT");
        m_BackBT = dataAdapter.FindGameObject("BackBT");
        m_CloseBT = dataAdapter.FindGameObject("CloseBT");
        m_InfoPage = dataAdapter.FindGameObject("InfoPage");
        m_PropertyPage = dataAdapter.FindGameObject("PropertyPage");
        m_InfoToggle = dataAdapter.FindComponent<Toggle>("InfoToggle");

        // The background mask and the close button both close the window.
        EventTriggerListener.Get(m_Mask).onPointerUp.AddListener(OnClickMask);
        EventTriggerListener.Get(m_CloseBT).onPointerUp.AddListener(OnClickMask);
    }

    void InitInfoPage()
    {
        DataAdapter dataAdapter = m_InfoPage.GetComponent<DataAdapter>();
        m_Icon = dataAdapter.FindComponent<Image>("Icon");
        m_DescText = dataAdapter.FindComponent<Text>("DescText");
        m_Skill1 = dataAdapter.FindGameObject("Skill1");
        m_Skill2 = dataAdapter.FindGameObject("Skill2");
        m_NoskillText = dataAdapter.FindGameObject("NoskillText");
        m_SkillWd = dataAdapter.FindGameObject("SkillWd");
        m_SkillTitleText = dataAdapter.FindComponent<Text>("SkillTitleText");
        m_SkillDescText = dataAdapter.FindComponent<Text>("SkillDescText");
        m_RealNameText = dataAdapter.FindComponent<Text>("RealNameText");
        m_CostText = dataAdapter.FindComponent<Text>("CostText");
        m_SpaceText = dataAdapter.FindComponent<Text>("SpaceText");
        m_PopText = dataAdapter.FindComponent<Text>("PopText");
        m_EnergyText = dataAdapter.FindComponent<Text>("EnergyText");
    }

    void InitPropertyPage()
    {
        DataAdapter dataAdapter = m_PropertyPage.GetComponent<DataAdapter>();
        m_DutyText = dataAdapter.FindComponent<Text>("DutyText");
        m_LifeText = dataAdapter.FindComponent<Text>("LifeText");
        m_PAText = dataAdapter.FindComponent<Text>("PAText");
        m_PDText = dataAdapter.FindComponent<Text>("PDText");
        m_MAText = dataAdapter.FindComponent<Text>("MAText");
        m_MDText = dataAdapter.FindComponent<Text>("MDText");
        m_ARText = dataAdapter.FindComponent<Text>("ARText");
        m_ASText = dataAdapter.FindComponent<Text>("ASText");
        m_RSText = dataAdapter.FindComponent<Text>("RSText");
    }

    void ShowTowerInfo(TowerEntity towerEntity, bool isUpgraded=false)
    {
        // isUpgraded picks the upgraded hero and building pair instead of the base pair; the rest
        // of the method is the same for both.
        HeroInfo heroInfo;
        BuildingInfo buildingInfo;
        if (isUpgraded)
        {
            heroInfo = towerEntity.upHeroInfo;
            buildingInfo = towerEntity.upBuildingInfo;
        }
        else
        {
            heroInfo = towerEntity.heroInfo;
            buildingInfo = towerEntity.buildingInfo;
        }

        //技能
        SkillInfo[] skillInfo = new SkillInfo[heroInfo.skillID.Length];
        // Every skill ID is resolved from config. Entry 0 supplies attack range and attack speed
        // below, and entries 1 and 2 feed the skill buttons.
        for (int i = 0; i < heroInfo.skillID.Length; i++)
        {
            skillInfo[i] = ConfigManager.GetSkill(heroInfo.skillID[i]);
        }

        m_NameText.text = heroInfo.name;
        m_LevelText.text = string.Format("Lv.{0}", towerEntity.level);
        m_RealNameText.text = heroInfo.realName;
        m_DescText.text = heroInfo.desc;
        m_Icon.sprite = CityExploreWd.TowerSprite.GetSprite(buildingInfo.icon.ToString());
        m_CostText.text = buildingInfo.gold.ToString();
        m_SpaceText.text = buildingInfo.space.ToString();
        m_PopText.text = buildingInfo.pop.ToString();
        m_EnergyText.text = buildingInfo.energy.ToString();
        // With two skill IDs only the first button shows, bound to skillInfo[1]; with three, both
        // show; any other count shows the no-skill text.
        if (heroInfo.skillID.Length == 2)
        {
            m_Skill1.SetActive(true);
            m_Skill2.SetActive(false);
            m_NoskillText.SetActive(false);
            // The new delegate captures this call's skillInfo array. Listeners from earlier
            // displays are removed first so a press opens only the current tower's skill.
            EventTriggerListener.RemoveListener(m_Skill1);
            EventTriggerListener.Get(m_Skill1).onPointerDown.AddListener(delegate (PointerEventData eventData) { OnClickDownSkill(eventData, skillInfo[1]); });
            EventTriggerListener.Get(m_Skill1).onPointerUp.AddListener(OnClickUpSkill);
        }
        else if (heroInfo.skillID.Length == 3)
        {
            m_Skill1.SetActive(true);
            m_NoskillText.SetActive(false);
            EventTriggerListener.RemoveListener(m_Skill1);
            EventTriggerListener.Get(m_Skill1).onPointerDown.AddListener(delegate (PointerEventData eventData) { OnClickDownSkill(eventData, skillInfo[1]); });
            EventTriggerListener.Get(m_Skill1).onPointerUp.AddListener(OnClickUpSkill);
            m_Skill2.SetActive(true);
            EventTriggerListener.RemoveListener(m_Skill2);
            EventTriggerListener.Get(m_Skill2).onPointerDown.AddListener(delegate (PointerEventData eventData) { OnClickDownSkill(eventData, skillInfo[2]); });
            EventTriggerListener.Get(m_Skill2).onPointerUp.AddListener(OnClickUpSkill);
        }
        else
        {
            m_Skill1.SetActive(false);
            m_Skill2.SetActive(false);
            m_NoskillText.SetActive(true);
        }

        // If an upgrade exists, its icon is previewed and the check button opens it. Otherwise a
        // form with a lowerID shows the final-form text and a back button, and a form with neither
        // shows only the final-form text.
        if (buildingInfo.upgradeID != 0)
        {
            m_FinalText.SetActive(false);
            m_BackBT.SetActive(false);
            m_UpInfo.SetActive(true);
            BuildingInfo info = ConfigManager.GetBuilding(buildingInfo.upgradeID);
            m_UpIcon.sprite = CityExploreWd.TowerSprite.GetSprite(info.icon.ToString());

            EventTriggerListener.RemoveListener(m_CheckBT);
            // The delegate captures towerEntity, so the check button reshows this same entity with
            // isUpgraded set.
            EventTriggerListener.Get(m_CheckBT).onPointerUp.AddListener(delegate (PointerEventData eventData) { OnClickCheckButton(eventData, towerEntity); });
        }
        else if (buildingInfo.lowerID != 0)
        {
            m_FinalText.SetActive(true);
            m_BackBT.SetActive(true);
            m_UpInfo.SetActive(false);
            EventTriggerListener.RemoveListener(m_BackBT);
            EventTriggerListener.Get(m_BackBT).onPointerUp.AddListener(delegate (PointerEventData eventData) { OnClickBackButton(eventData, towerEntity); });
        }
        else
        {
            m_FinalText.SetActive(true);
            m_BackBT.SetActive(false);
            m_UpInfo.SetActive(false);
        }
        //属性
        m_DutyText.text = heroInfo.duty;
        m_ARText.text = skillInfo[0].skillRange.ToString();
        // Attack speed is shown as attacks per second, 1 over cool time, to two decimals; a cool
        // time of 0.8 shows 1.25.
        m_ASText.text = string.Format("{0:N2}", 1 / skillInfo[0].coolTime);
        m_RSText.text = heroInfo.combatInfo.runSpeed.ToString();
        RefreshTowerProperty(towerEntity, isUpgraded);
    }

    public void RefreshTowerProperty(TowerEntity towerEntity, bool isUpgraded)
    {
        // Public and separate from ShowTowerInfo so combat stats can be refreshed alone, using the
        // same base or upgraded choice.
        HeroInfo heroInfo;
        if (isUpgraded)
        {
            heroInfo = towerEntity.upHeroInfo;
        }
        else
        {
            heroInfo = towerEntity.heroInfo;
        }
        //属性
        m_LifeText.text = heroInfo.combatInfo.life.ToString();
        m_PAText.text = heroInfo.combatInfo.pAttack.ToString();
        m_MAText.text = heroInfo.combatInfo.mAttack.ToString();
        m_PDText.text = heroInfo.combatInfo.pDefence.ToString();
        m_MDText.text = heroInfo.combatInfo.mDefence.ToString();
    }

    public void ChangePage()
    {
        // The info toggle decides which of the two pages is shown; the other is hidden.
        if (m_InfoToggle.isOn)
        {
            m_InfoPage.SetActive(true);
            m_PropertyPage.SetActive(false);
        }
        else
        {
            m_InfoPage.SetActive(false);
            m_PropertyPage.SetActive(true);
        }
    }

    void CloseInfoWindow()
    {
        m_TowerInfoWd.SetActive(false);
    }

    void OnClickMask(PointerEventData eventData)
    {
        CloseInfoWindow();
    }

    //技能
    void OnClickDownSkill(PointerEventData eventData, SkillInfo skillInfo)
    {
        // The tooltip is shown on pointer down and hidden on pointer up, so it stays up only while
        // the skill is pressed.
        m_SkillWd.SetActive(true);
        m_SkillTitleText.text = skillInfo.name;
        m_SkillDescText.text = SkillMgr.ShowSkillDesc(skillInfo.classID);
    }
    //技能
    void OnClickUpSkill(PointerEventData eventData)
    {
        m_SkillWd.SetActive(false);
    }

    void OnClickCheckButton(PointerEventData eventData, TowerEntity towerEntity)
    {
        // Reshows the same entity with its upgraded data; that view's back button, when present,
        // returns here through ShowTowerInfo with isUpgraded false.
        ShowTowerInfo(towerEntity, true);
    }

    void OnClickBackButton(PointerEventData eventData, TowerEntity towerEntity)
    {
        ShowTowerInfo(towerEntity);
    }
}
