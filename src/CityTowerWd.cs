/*
 * Runs the tower (hero) roster page: tagged list icons and grid slots are collected once in Awake,
 * then refreshed from TowerEntityMgr each time the object is enabled and after every join or
 * leave. Tapping a list icon or a filled slot goes through ChooseTower, which shows a centred icon
 * with join and info buttons. Join adds the entity to or removes it from TowerEntityMgr's array;
 * info opens the detail window through ShowTowerInfo. ShowTowerInfo fills the info page and
 * rebinds the skill, check/back and enhance buttons, then calls RefreshTowerProperty, which the
 * enhance handler also calls after spending crystal. Handlers are closures rebuilt on each
 * refresh, so each rebind first removes the target's old listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class CityTowerWd : MonoBehaviour {
    /// <summary>
    /// Slot at index i shows TowerEntityMgr.towerArray[i], so this list needs at least as many
    /// entries as the array can hold.
    /// </summary>
    private List<GameObject> m_GridObjList;         //所有塔格子的列表
    /// <summary>
    /// Icons are matched to entities by name: an object named "1001" stands for the entity whose
    /// buildingInfo.classID is 1001.
    /// </summary>
    private List<GameObject> m_TowerObjList;        //所有塔图标的列表

    private DataAdapter m_DataAdapter;

    private Transform m_ListLayout;             //塔列表
    private GameObject m_TowerInfoWd;           //塔介绍窗口
    private GameObject m_ChooseIcon;            //选择后的图标
    private GameObject m_JoinBT;                //加入队列按钮
    private GameObject m_InfoBT;                //详细信息按钮
    private Image m_CenterIcon;
    private GameObject m_ChooseMask;            //图标遮罩


    /// <summary>
    /// Fed by BeginDragIcon, OnDragIcon and EndDragIcon, which the list icons call.
    /// </summary>
    private ScrollRect m_Scrollrect;            //由于iconobj覆盖在scrollrect上，所以要传递scrollrect的拖拽事件来滑动

    //帮助页面
    private GameObject m_HelpWd;
    private GameObject m_HelpBT;

    //详细信息
    private GameObject m_Mask;              //窗口遮罩
    private Text m_NameText;                //名字
    private Text m_LevelText;          //等级
    private GameObject m_UpInfo;            //附表信息
    private GameObject m_FinalText;         //不显示附表信息时的提示
    private Image m_UpIcon;                 //进阶后图标
    private GameObject m_CheckBT;           //查看按钮
    private GameObject m_BackBT;            //返回按钮
    private GameObject m_CloseBT;           //关闭按钮

    private GameObject m_InfoPage;
    private GameObject m_PropertyPage;
    private Toggle m_InfoToggle;

    //上排信息具体内容
    private GameObject m_Skill1;            //魔法
    private GameObject m_Skill2;
    private GameObject m_NoskillText;            //无魔法提示
    private GameObject m_SkillWd;           //魔法介绍窗口
    private Text m_SkillTitleText;
    private Text m_SkillDescText;

    //下排属性显示 - 信息
    private Text m_RealNameText;
    private Text m_DescText;
    private Image m_Icon;                   //类型图标
    private Text m_CostText;                //能量消耗
    private Text m_SpaceText;
    private Text m_PopText;
    private Text m_EnergyText;


    //属性页  
    private Text m_DutyText;            //职责
    private Text m_LifeText;        //生命
    private Text m_PAText;                  //物理攻击力
    private Text m_PDText;                  //物理防御力
    private Text m_MAText;                  //法术攻击力
    private Text m_MDText;                  //法术防御力
    private Text m_ARText;             //攻击范围
    private Text m_ASText;             //攻击速度
    private Text m_RSText;             //移动速度
    private GameObject m_EnhanceBT;         //进阶按钮
    private Text m_CrystalText;         //进阶消耗

    private Text m_LevelText1;           //进阶提示的等级
    private Text m_LevelText2;          //属性中的等级

    /// <summary>
    /// Both object lists must be built before RefreshGridList, which reads them. Tower icons start
    /// hidden and only owned ones are shown by RefreshTowerList in OnEnable.
    /// </summary>
    private void Awake() {
        m_DataAdapter = GetComponent<DataAdapter>();

        m_ListLayout = m_DataAdapter.FindGameObject("ListLayout").transform;
        m_TowerInfoWd = m_DataAdapter.FindGameObject("TowerInfoWd");
        m_ChooseIcon = m_DataAdapter.FindGameObject("ChooseIcon");
        m_JoinBT = m_DataAdapter.FindGameObject("JoinBT");
        m_InfoBT = m_DataAdapter.FindGameObject("InfoBT");
        m_CenterIcon = m_DataAdapter.FindComponent<Image>("CenterIcon");
        m_ChooseMask = m_DataAdapter.FindGameObject("ChooseMask");

        m_Scrollrect = m_DataAdapter.FindComponent<ScrollRect>("Scrollrect");

        m_HelpWd = m_DataAdapter.FindGameObject("HelpWd");
        m_HelpBT = m_DataAdapter.FindGameObject("HelpBT");
        m_HelpBT.GetComponent<Button>().onClick.AddListener(OnClickHelpBT);
        // The help window's Mask and CloseBT both close it on pointer up.
        EventTriggerListener.Get(m_HelpWd.GetComponent<DataAdapter>().FindGameObject("Mask")).onPointerUp.AddListener(OnCloseHelpWd);
        EventTriggerListener.Get(m_HelpWd.GetComponent<DataAdapter>().FindGameObject("CloseBT")).onPointerUp.AddListener(OnCloseHelpWd);


        InitTowerObjList();
        InitGridObjList();
        RefreshGridList();

        InitTowerInfoWd();
        InitInfoPage();
        InitPropertyPage();
        
        // Tapping the mask behind the chosen icon goes back to the list view.
        EventTriggerListener.Get(m_ChooseMask).onPointerUp.AddListener(OnClickChooseMask);

    }

    /// <summary>
    /// Runs each time the page is shown, so levels, deployed marks and slots pick up changes made
    /// elsewhere.
    /// </summary>
    private void OnEnable() {
        RefreshTowerList();
        RefreshGridList();
    }

    //刷新塔的等级与上阵状态
    private void RefreshTowerList() {

        // For each owned entity, the first icon whose name matches is updated and the inner loop
        // breaks. Icons with no owned entity keep the hidden state from InitTowerObjList.
        for (int i = 0; i < TowerEntityMgr.towerEntityList.Count; i++) {
            for (int j = 0; j < m_TowerObjList.Count; j++) {
                if (m_TowerObjList[j].name == TowerEntityMgr.towerEntityList[i].buildingInfo.classID.ToString()) {
                    //更换等級

                    m_TowerObjList[j].transform.Find("Level").Find("Text").GetComponent<Text>().text = string.Format("{0}级", TowerEntityMgr.towerEntityList[i].level);


                    // Owned towers become visible in the list.
                    m_TowerObjList[j].SetActive(true);
                    GameObject mask = m_TowerObjList[j].transform.Find("IsInArray").gameObject;
                    // Overlay marks towers that are already in the deployed array.
                    mask.SetActive(TowerEntityMgr.instance.IsInArray(TowerEntityMgr.towerEntityList[i].buildingInfo.classID));

                    //注冊事件
                    Image icon = m_TowerObjList[j].transform.Find("Icon").GetComponent<Image>();
                    // Copies for the closure; a lambda that captured the loop variables would
                    // share them across iterations.
                    GameObject obj = m_TowerObjList[j];
                    TowerEntity tower = TowerEntityMgr.towerEntityList[i];

                    // Old listeners are cleared first, because this method runs on every enable
                    // and every array change.
                    EventTriggerListener.RemoveListener(obj);
                    EventTriggerListener.Get(obj).onPointerUp.AddListener(delegate (PointerEventData eventData) { OnClickTowerIcon(eventData, icon, tower, obj); });
                    // Drag events are forwarded so the list still scrolls when a drag starts on an
                    // icon.
                    EventTriggerListener.Get(obj).onBeginDrag.AddListener(BeginDragIcon);
                    EventTriggerListener.Get(obj).onDrag.AddListener(OnDragIcon);
                    EventTriggerListener.Get(obj).onEndDrag.AddListener(EndDragIcon);
                    break;
                }
            }
        }

    }



    #region 加载塔图标

    //初始化存储塔图标物体的列表
    private void InitTowerObjList() {
        // Collects every object tagged TowerObj and hides each one until RefreshTowerList shows
        // it.
        GameObject[] objs = GameObject.FindGameObjectsWithTag("TowerObj");
        m_TowerObjList = new List<GameObject>();

        for (int i = 0; i < objs.Length; i++) {
            m_TowerObjList.Add(objs[i]);
            objs[i].SetActive(false);
        }
    }


    //刷新塔格子里的图片
    private void RefreshGridList() {
        //把所有的格子图片设置为隐藏
        for (int i = 0; i < m_GridObjList.Count; i++) {
            // First pass empties every slot and clears its listeners, so slots past the current
            // array size end up blank and do nothing on tap.
            Image icon = m_GridObjList[i].transform.Find("Icon").GetComponent<Image>();
            icon.enabled = false;
            EventTriggerListener.RemoveListener(m_GridObjList[i]);
        }

        // Second pass fills slot i from towerArray[i].
        for (int i = 0; i < TowerEntityMgr.towerArray.Count; i++) {
            Image icon = m_GridObjList[i].transform.Find("Icon").GetComponent<Image>();
            icon.enabled = true;

            // Sprite is looked up in CityExploreWd.TowerSprite by the building's icon id as a
            // string.
            icon.sprite = CityExploreWd.TowerSprite.GetSprite(TowerEntityMgr.towerArray[i].buildingInfo.icon.ToString());

            //找到对应的列表显示
            for (int j = 0; j < m_TowerObjList.Count; j++) {

                // No break here, so the last matching list icon wins. When one matches, the tap on
                // the slot passes the list icon, not the slot's own image, to ChooseTower. With no
                // match the slot image is kept.
                if (m_TowerObjList[j].name == TowerEntityMgr.towerArray[i].buildingInfo.classID.ToString()) {
                    icon = m_TowerObjList[j].transform.Find("Icon").GetComponent<Image>();
                }
            }

            GameObject obj = m_GridObjList[i];
            TowerEntity tower = TowerEntityMgr.towerArray[i];
            EventTriggerListener.RemoveListener(obj);
            // Slots only get a tap handler; unlike list icons, they do not forward drags.
            EventTriggerListener.Get(obj).onPointerUp.AddListener(delegate (PointerEventData eventData) { OnClickTowerIcon(eventData, icon, tower, obj); });
        }

        // Lock overlays are updated last, after all slots are filled.
        UnlockTowerArray();
    }

    //加载塔格子
    private void InitGridObjList() {
        // Grid slots stay active, unlike tower icons, which are hidden on collection.
        GameObject[] objs = GameObject.FindGameObjectsWithTag("GridObj");
        m_GridObjList = new List<GameObject>();

        for (int i = 0; i < objs.Length; i++) {
            m_GridObjList.Add(objs[i]);
        }
    }
    #endregion


    #region 初始化英灵信息窗口


    /// <summary>
    /// Detail-window widgets are found through that window's own DataAdapter. Mask and CloseBT both
    /// close the window.
    /// </summary>
    private void InitTowerInfoWd() {
        DataAdapter adapter = m_TowerInfoWd.GetComponent<DataAdapter>();

        m_Mask = adapter.FindGameObject("Mask");
        m_NameText = adapter.FindComponent<Text>("NameText");
        m_LevelText = adapter.FindComponent<Text>("LevelText");
        m_UpIcon = adapter.FindComponent<Image>("UpIcon");
        m_UpInfo = adapter.FindGameObject("UpInfo");
        m_FinalText = adapter.FindGameObject("FinalText");
        m_CheckBT = adapter.FindGameObject("CheckBT");
        m_BackBT = adapter.FindGameObject("BackBT");
        m_CloseBT = adapter.FindGameObject("CloseBT");

        m_InfoPage = adapter.FindGameObject("InfoPage");
        m_PropertyPage = adapter.FindGameObject("PropertyPage");
        // Read by ChangePage to pick which of the two pages is visible.
        m_InfoToggle = adapter.FindComponent<Toggle>("InfoToggle");

        EventTriggerListener.Get(m_Mask).onPointerUp.AddListener(OnClickMask);
        EventTriggerListener.Get(m_CloseBT).onPointerUp.AddListener(OnClickMask);
    }

    /// <summary>
    /// The skill popup and its texts sit under the info page, so they are found through its
    /// adapter.
    /// </summary>
    private void InitInfoPage() {
        DataAdapter adapter = m_InfoPage.GetComponent<DataAdapter>();

        m_Icon = adapter.FindComponent<Image>("Icon");
        m_DescText = adapter.FindComponent<Text>("DescText");
        m_Skill1 = adapter.FindGameObject("Skill1");
        m_Skill2 = adapter.FindGameObject("Skill2");
        m_NoskillText = adapter.FindGameObject("NoskillText");

        m_SkillWd = adapter.FindGameObject("SkillWd");
        m_SkillTitleText = adapter.FindComponent<Text>("SkillTitleText");
        m_SkillDescText = adapter.FindComponent<Text>("SkillDescText");
        m_RealNameText = adapter.FindComponent<Text>("RealNameText");

        m_CostText = adapter.FindComponent<Text>("CostText");
        m_SpaceText = adapter.FindComponent<Text>("SpaceText");
        m_PopText = adapter.FindComponent<Text>("PopText");
        m_EnergyText = adapter.FindComponent<Text>("EnergyText");

    }

    private void InitPropertyPage() {
        DataAdapter adapter = m_PropertyPage.GetComponent<DataAdapter>();

        m_DutyText = adapter.FindComponent<Text>("DutyText");
        m_LifeText = adapter.FindComponent<Text>("LifeText");
        m_PAText = adapter.FindComponent<Text>("PAText");
        m_PDText = adapter.FindComponent<Text>("PDText");
        m_MAText = adapter.FindComponent<Text>("MAText");
        m_MDText = adapter.FindComponent<Text>("MDText");
        m_ARText = adapter.FindComponent<Text>("ARText");
        m_ASText = adapter.FindComponent<Text>("ASText");
        m_RSText = adapter.FindComponent<Text>("RSText");
        m_EnhanceBT = adapter.FindGameObject("EnhanceBT");
        m_CrystalText = adapter.FindComponent<Text>("CrystalText");
        m_LevelText1 = adapter.FindComponent<Text>("LevelText1");
        m_LevelText2 = adapter.FindComponent<Text>("LevelText2");
    }

    //显示英灵信息
    private void ShowTowerInfo(TowerEntity towerEntity, bool isUpgraded) {

        // isUpgraded picks the upgraded or base hero and building data, which lets the Check
        // button preview the advanced form. The level shown always comes from the entity itself.
        HeroInfo heroInfo;
        BuildingInfo buildingInfo;

        if (isUpgraded) {
            heroInfo = towerEntity.upHeroInfo;
            buildingInfo = towerEntity.upBuildingInfo;
        }
        else {
            heroInfo = towerEntity.heroInfo;
            buildingInfo = towerEntity.buildingInfo;
        }

        //技能
        SkillInfo[] skillInfo = new SkillInfo[heroInfo.skillID.Length];
        // skillID[0] is used as the basic attack: its range and cooldown fill the attack fields
        // below, and only entries 1 and 2 get skill buttons.
        for (int i = 0; i < heroInfo.skillID.Length; i++) {
            skillInfo[i] = ConfigManager.GetSkill(heroInfo.skillID[i]);
        }

        //显示信息
        {
            m_NameText.text = heroInfo.name;
            m_LevelText.text = string.Format("Lv.{0}", towerEntity.level);
            m_RealNameText.text = heroInfo.realName;
            m_DescText.text = heroInfo.desc;


            m_Icon.sprite = CityExploreWd.TowerSprite.GetSprite(buildingInfo.icon.ToString());
            m_CostText.text = buildingInfo.gold.ToString();
            m_SpaceText.text = buildingInfo.space.ToString();
            m_PopText.text = buildingInfo.pop.ToString();
            m_EnergyText.text = buildingInfo.energy.ToString();

            // Two IDs give one button bound to skillInfo[1]; three give two buttons bound to [1]
            // and [2]. Any other count, including one, hides both buttons and shows the no-skill
            // text.
            if (heroInfo.skillID.Length == 2) {
                m_Skill1.SetActive(true);
                m_Skill2.SetActive(false);
                m_NoskillText.SetActive(false);
                EventTriggerListener.RemoveListener(m_Skill1);
                // Pointer down opens the skill popup and pointer up closes it, so the text shows
                // only while the button is held.
                EventTriggerListener.Get(m_Skill1).onPointerDown.AddListener(delegate (PointerEventData eventData) { OnClickDownSkill(eventData, skillInfo[1]); });
                EventTriggerListener.Get(m_Skill1).onPointerUp.AddListener(OnClickUpSkill);
            }
            else if (heroInfo.skillID.Length == 3) {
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
            else {
                m_Skill1.SetActive(false);
                m_Skill2.SetActive(false);
                m_NoskillText.SetActive(true);
            }


            // Three cases. A nonzero upgradeID shows the upgrade preview and binds Check to the
            // upgraded view. Otherwise a nonzero lowerID shows the final text and binds Back to
            // the base view. With neither, only the final text shows.
            if (buildingInfo.upgradeID != 0) {
                //可进阶到更高级别
                m_FinalText.SetActive(false);
                m_BackBT.SetActive(false);
                m_UpInfo.SetActive(true);

                // Preview icon comes from the config building for upgradeID, not from
                // towerEntity.upBuildingInfo.
                BuildingInfo upBuildingInfo = ConfigManager.GetBuilding(buildingInfo.upgradeID);
                m_UpIcon.sprite = CityExploreWd.TowerSprite.GetSprite(upBuildingInfo.icon.ToString());

                //按钮绑定
                EventTriggerListener.RemoveListener(m_CheckBT);
                EventTriggerListener.Get(m_CheckBT).onPointerUp.AddListener(delegate (PointerEventData eventData) { OnClickCheckButton(eventData, towerEntity); });
            }
            else if (buildingInfo.lowerID != 0) {
                //无法进阶，仅可查看低级英灵
                m_FinalText.SetActive(true);
                m_BackBT.SetActive(true);
                m_UpInfo.SetActive(false);

                //按钮绑定
                EventTriggerListener.RemoveListener(m_BackBT);
                EventTriggerListener.Get(m_BackBT).onPointerUp.AddListener(delegate (PointerEventData eventData) { OnClickBackButton(eventData, towerEntity); });
            }
            else {
                //无法进阶和查看，最低级英灵
                m_FinalText.SetActive(true);
                m_BackBT.SetActive(false);
                m_UpInfo.SetActive(false);
            }



            m_DutyText.text = heroInfo.duty;

            // Reads skillInfo[0], so the hero needs at least one skill ID here.
            m_ARText.text = skillInfo[0].skillRange.ToString();
            // Attack speed is attacks per second, 1 / coolTime, with two decimals: a coolTime of
            // 0.8 shows "1.25".
            m_ASText.text = string.Format("{0:N2}", 1f / skillInfo[0].coolTime);
            m_RSText.text = heroInfo.combatInfo.runSpeed.ToString();


            EventTriggerListener.RemoveListener(m_EnhanceBT);
            // The closure keeps isUpgraded, so the refresh after an upgrade redraws the same form
            // being viewed.
            EventTriggerListener.Get(m_EnhanceBT).onPointerUp.AddListener(delegate (PointerEventData eventData) { OnClickEnhanceButton(eventData, towerEntity, isUpgraded); });

        }



        // Stat fields are filled separately so the enhance handler can refresh them without
        // rebinding every button.
        RefreshTowerProperty(towerEntity, isUpgraded);


    }


    //刷新英灵属性
    public void RefreshTowerProperty(TowerEntity towerEntity, bool isUpgraded) {


        // Only the hero data is switched here; cost and levels depend on the entity alone.
        HeroInfo heroInfo;

        if (isUpgraded) {
            heroInfo = towerEntity.upHeroInfo;
        }
        else {
            heroInfo = towerEntity.heroInfo;
        }

      
        //属性
        {
            // The header level is also set here so it updates after an upgrade, not only when the
            // window opens.
            m_LevelText.text = string.Format("Lv.{0}", towerEntity.level);
            m_LifeText.text = heroInfo.combatInfo.life.ToString();
            m_PAText.text = heroInfo.combatInfo.pAttack.ToString();
            m_MAText.text = heroInfo.combatInfo.mAttack.ToString();
            m_PDText.text = heroInfo.combatInfo.pDefence.ToString();
            m_MDText.text = heroInfo.combatInfo.mDefence.ToString();


            // Below level 20 the enhance button shows with the next upgrade's cost; from 20 up it
            // is hidden.
            if (towerEntity.level < 20) {
                m_EnhanceBT.SetActive(true);

                //原晶不足
                if (CityResourceMgr.instance.crystal < TowerEntityMgr.instance.GetUpgradeCost(towerEntity.level - 1)) {
                    // Cost is indexed by level - 1, so a level-1 tower uses entry 0. The price is
                    // wrapped in red rich text when the player's crystal is below it.
                    m_CrystalText.text = string.Format("<color=red>{0}</color>", TowerEntityMgr.instance.GetUpgradeCost(towerEntity.level - 1));
                }
                else {
                    m_CrystalText.text = TowerEntityMgr.instance.GetUpgradeCost(towerEntity.level - 1).ToString();
                }
            }
            else {
                //达到等级上限
                m_EnhanceBT.SetActive(false);
            }

            m_LevelText2.text = string.Format("Lv.{0}", towerEntity.level);
            // Shows the level after the next upgrade plus the cap: at level 5 it reads "Lv.6"
            // followed by the yellow "上限Lv." and maxTowerLevel.
            m_LevelText1.text = string.Format("Lv.{0} <color=yellow>(上限Lv.{1})</color>", towerEntity.level + 1, TowerEntityMgr.maxTowerLevel);
        }
    }






    //选择英灵后
    private void ChooseTower(Image icon, TowerEntity towerEntity) {
        // The deployed state read here is captured in the join closure; that is why OnClickJoinBT
        // calls ChooseTower again after toggling, to rebuild the label and the captured flag.
        bool isInArray = TowerEntityMgr.instance.IsInArray(towerEntity.buildingInfo.classID);
        m_ChooseIcon.SetActive(true);
        m_ListLayout.gameObject.SetActive(false);

        // The centred icon copies whatever sprite the caller's image shows, which for a slot tap
        // is the matching list icon.
        m_CenterIcon.sprite = icon.sprite;


        Text text = m_JoinBT.transform.Find("Text").GetComponent<Text>();

        if (isInArray) {
            text.text = "下阵";
        }
        else {
            text.text = "上阵";
        }

        EventTriggerListener.RemoveListener(m_InfoBT);
        EventTriggerListener.RemoveListener(m_JoinBT);
        EventTriggerListener.Get(m_InfoBT).onPointerUp.AddListener(delegate (PointerEventData eventData) { OnClickInfoBT(eventData, towerEntity); });
        EventTriggerListener.Get(m_JoinBT).onPointerUp.AddListener(delegate (PointerEventData eventData) { OnClickJoinBT(eventData, icon, towerEntity, isInArray); });



    }

    //英灵上阵
    private void AddTowerArray(TowerEntity towerEntity) {
        // Two checks, each of which shows a tip and leaves the array unchanged: the array is full,
        // or the tower's energy is above CityBuildingMgr.towerTechLevel. On success, slots and
        // list marks are both rebuilt.
        if(TowerEntityMgr.instance.IsArrayFull()) {
            MessageMgr.SetTip("队列已满，无法上阵！");
            return;
        }

        if (towerEntity.buildingInfo.energy > CityBuildingMgr.towerTechLevel) {
            MessageMgr.SetTip("英灵能量过于强大，请先升级能量法阵！");
            return;
        }

        TowerEntityMgr.instance.AddTowerArray(towerEntity);
        RefreshGridList();
        RefreshTowerList();
        MessageMgr.SetTip("英灵上阵成功！");
    }

    //英灵下阵
    private void RemoveTowerArray(TowerEntity towerEntity) {
        // Removal has no checks; slots and list marks are rebuilt afterwards.
        TowerEntityMgr.instance.RemoveTowerArray(towerEntity);
        RefreshGridList();
        RefreshTowerList();
        MessageMgr.SetTip("英灵下阵成功！");
    }

    //取消选择英灵，回到列表页面
    private void CancelChooseTower() {
        m_ChooseIcon.SetActive(false);
        m_ListLayout.gameObject.SetActive(true);
    }

    /// <summary>
    /// Public and not called in this class. With the info toggle on it shows the info page,
    /// otherwise the property page.
    /// </summary>
    public void ChangePage() {
        if (m_InfoToggle.isOn) {
            m_InfoPage.SetActive(true);
            m_PropertyPage.SetActive(false);
        }
        else {
            m_InfoPage.SetActive(false);
            m_PropertyPage.SetActive(true);
        }
    }

    /// <summary>
    /// Only hides the window; its fields and bindings stay until the next ShowTowerInfo.
    /// </summary>
    private void CloseInfoWindow() {
        m_TowerInfoWd.SetActive(false);
    }




    #endregion

    //解锁取决於剩下的英灵数
    private void UnlockTowerArray() {

        //英灵数量不超过2人时，不可激活解锁图片
        if (TowerEntityMgr.towerArrCount <= 2) {
            // The first two slots are treated as always open, so nothing changes when
            // towerArrCount is 2 or less.
            return;
        }

        // Hides the Lock child of slots 2 up to towerArrCount - 1: a count of 4 unlocks slots 2
        // and 3. Locks are only ever hidden here, never shown again.
        for (int i = 2; i < TowerEntityMgr.towerArrCount; i++) {
            GameObject lockMask = m_GridObjList[i].transform.Find("Lock").gameObject;
            if (lockMask != null) {
                lockMask.SetActive(false);
            }

        }
    }

    /// <summary>
    /// Help window stays open until its Mask or CloseBT is released.
    /// </summary>
    private void OnClickHelpBT() {
        m_HelpWd.SetActive(true);
    }

    private void OnCloseHelpWd(PointerEventData arg0) {
        m_HelpWd.SetActive(false);
    }

    #region 事件
    //遮罩
    private void OnClickMask(PointerEventData eventData) {
        // Bound to both the detail window's mask and its close button.
        CloseInfoWindow();
    }

    //移动图标
    private void BeginDragIcon(PointerEventData eventData) {
        // Hands the drag to the ScrollRect so dragging across an icon scrolls the list instead of
        // being swallowed.
        m_Scrollrect.OnBeginDrag(eventData);
    }

    private void OnDragIcon(PointerEventData eventData) {
        m_Scrollrect.OnDrag(eventData);
    }

    private void EndDragIcon(PointerEventData eventData) {
        m_Scrollrect.OnEndDrag(eventData);
    }



    //点击塔图标
    private void OnClickTowerIcon(PointerEventData eventData, Image icon, TowerEntity towerEntity, GameObject obj) {
        // A pointer-up that the listener reports as a long press is ignored, so it does not select
        // the tower.
        if (EventTriggerListener.Get(obj).isLongTimePress) {
            return;
        }

        ChooseTower(icon, towerEntity);
    }

    //点击选中按钮遮罩
    private void OnClickChooseMask(PointerEventData eventData) {
        CancelChooseTower();
    }

    //点击出击按钮
    private void OnClickJoinBT(PointerEventData eventData, Image icon, TowerEntity towerEntity, bool isInArray) {
        // Toggles membership using the flag captured when the tower was chosen.
        if (isInArray) {
            RemoveTowerArray(towerEntity);
        }
        else {
            AddTowerArray(towerEntity);
        }

        // Re-choosing refreshes the label and rebinds the buttons with the new deployed state,
        // whether or not the add succeeded.
        ChooseTower(icon, towerEntity);
    }


    //点击详细信息按钮
    private void OnClickInfoBT(PointerEventData eventData, TowerEntity towerEntity) {
        // The choose view is closed first, then the window opens on the base, not the upgraded,
        // form.
        CancelChooseTower();
        m_TowerInfoWd.SetActive(true);
        ShowTowerInfo(towerEntity, false);
    }

    //点击魔法信息
    private void OnClickDownSkill(PointerEventData eventData, SkillInfo skillInfo) {
        m_SkillWd.SetActive(true);
        m_SkillTitleText.text = skillInfo.name;
        // The description comes from SkillMgr by the skill's classID, not from a text field on
        // skillInfo.
        m_SkillDescText.text = SkillMgr.ShowSkillDesc(skillInfo.classID);
    }


    //关闭魔法信息
    private void OnClickUpSkill(PointerEventData eventData) {
        m_SkillWd.SetActive(false);
    }

    //点击查看
    private void OnClickCheckButton(PointerEventData eventData, TowerEntity towerEntity) {
        ShowTowerInfo(towerEntity, true);
    }

    //点击进阶
    private void OnClickEnhanceButton(PointerEventData eventData, TowerEntity towerEntity, bool isUpgraded) {
        // Crystal is checked before the level cap, so a capped tower with too little crystal
        // reports the crystal tip.
        if (CityResourceMgr.instance.crystal < TowerEntityMgr.instance.GetUpgradeCost(towerEntity.level - 1)) {
            MessageMgr.SetTip("原晶不足！");
            return;
        }

        if (towerEntity.level >= TowerEntityMgr.maxTowerLevel) {
            MessageMgr.SetTip("英灵等级已达到上限！");
            return;
        }

        // The cost is taken at the pre-upgrade level, matching the price shown, before
        // TowerUpgrade raises the level.
        CityResourceMgr.instance.ChangeCrystal(-TowerEntityMgr.instance.GetUpgradeCost(towerEntity.level - 1));
        TowerEntityMgr.instance.TowerUpgrade(towerEntity);
        // The open panel and the list level labels are both refreshed, then the role data is
        // saved.
        RefreshTowerProperty(towerEntity, isUpgraded);
        RefreshTowerList();
        MessageMgr.SetTip("升级成功，英灵属性得到增强!");
        RoleDataMgr.instance.SaveRoleData();
    }


    //点击后退到进阶前的属性
    private void OnClickBackButton(PointerEventData eventData, TowerEntity towerEntity) {
        // Returns from the upgraded preview to the base form of the same entity.
        ShowTowerInfo(towerEntity, false);
    }



    #endregion
}
