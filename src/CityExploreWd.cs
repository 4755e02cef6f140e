/*
 * Drives the city's explore screen: three theme buttons open an explore window for chapter 0, 1 or
 * 2, whose entry buttons open a depart window, and the explore window also leads to an achievement
 * window with five milestone rewards. The chosen chapter and difficulty are passed between windows
 * through Global.instance.currChapterEntity and currDetailEntity, so the achievement and depart
 * windows expect the explore window to have been opened first. UI references are resolved once in
 * Awake through DataAdapter lookups. Vitality is shown as a current/maximum label, and departing
 * spends vitality and saves role data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CityExploreWd : MonoBehaviour
{
    /// <summary>
    /// Shared static atlases: TowerSprite comes from this object and supplies tower and building
    /// icons; ExploreIconSprite comes from the explore window and supplies chapter icons.
    /// </summary>
    public static SpriteAtlas TowerSprite;
    public static SpriteAtlas ExploreIconSprite;
    private DataAdapter m_Adapter;
    private GameObject m_ExploreWd;
    private GameObject m_DepartWd;
    private GameObject m_AchievementWd;

    private Text m_VitalityText;//体力
    private GameObject m_PracticeBT;
    private GameObject m_HammerBT;
    private GameObject m_SacrificeBT;
    private GameObject m_HelpWd;//tips
    private GameObject m_GameExplainWd;//explain
    private GameObject m_HelpBT;
    private GameObject m_ExplainBT;

    GameObject m_Enter1;
    GameObject m_Enter2;
    GameObject m_Enter3;
    GameObject m_Enter4;
    GameObject m_AchievementBT;
    Text m_AchievementBTText;
    GameObject m_ExploreCloseBT;
    GameObject m_ExploreMask;
    Text m_ExploreTitleText;
    Image m_Icon;
    GameObject m_LockBG;
    Text m_LockText;
    Text m_InfoText;

    GameObject m_DepartMask;
    GameObject m_DepartCloseBT;
    GameObject m_DepartBT;
    GameObject m_ArrayBT;
    Transform m_ArrayLayout;
    GameObject m_IconSample;
    Text m_StrengthText;
    Text m_DepartTitleText;

    GameObject m_AchievementMask;
    GameObject m_AchievementCloseBT;
    Text m_AchievementTitleText;
    Text m_ExploreProgrssText;
    Slider m_ExploreProgress;

    GameObject m_CrystalReward;
    GameObject m_StrengthReward;
    GameObject m_StoneReward;
    GameObject m_MagicReward;
    GameObject m_QuestionReward;
    GameObject m_AchievementItem;
    Transform m_LayoutGroup;

    void Awake()
    {
        // Every lookup below goes through m_Adapter or a child window's own DataAdapter, so these
        // component fetches must run before anything else in Awake.
        TowerSprite = GetComponent<SpriteAtlas>();
        m_Adapter = GetComponent<DataAdapter>();
        m_ExploreWd = m_Adapter.FindGameObject("ExploreWd");
        m_DepartWd = m_Adapter.FindGameObject("DepartWd");
        m_AchievementWd = m_Adapter.FindGameObject("AchievementWd");

        m_VitalityText = m_Adapter.FindComponent<Text>("VitalityText");
        m_PracticeBT = m_Adapter.FindGameObject("PracticeBT");
        m_HammerBT = m_Adapter.FindGameObject("HammerBT");
        m_SacrificeBT = m_Adapter.FindGameObject("SacrificeBT");
        m_HelpWd = m_Adapter.FindGameObject("HelpWd");
        m_GameExplainWd = m_Adapter.FindGameObject("GameExplainWd");
        m_HelpBT = m_Adapter.FindGameObject("HelpBT");
        m_ExplainBT = m_Adapter.FindGameObject("ExplainBT");

        m_HelpBT.GetComponent<Button>().onClick.AddListener(OnClickHelpBT);
        m_ExplainBT.GetComponent<Button>().onClick.AddListener(OnClickExplainBT);

        EventTriggerListener.Get(m_HelpWd.GetComponent<DataAdapter>().FindGameObject("Mask")).onPointerUp.AddListener(OnCloseHelpWd);
        EventTriggerListener.Get(m_HelpWd.GetComponent<DataAdapter>().FindGameObject("CloseBT")).onPointerUp.AddListener(OnCloseHelpWd);

        EventTriggerListener.Get(m_GameExplainWd.GetComponent<DataAdapter>().FindGameObject("Mask")).onPointerUp.AddListener(OnCloseExplainWd);
        EventTriggerListener.Get(m_GameExplainWd.GetComponent<DataAdapter>().FindGameObject("CloseBT")).onPointerUp.AddListener(OnCloseExplainWd);

        // Assigned before InitExploreWd and before any theme button can be clicked, because
        // OpenExploreWd reads it without a null check.
        ExploreIconSprite = m_ExploreWd.GetComponent<SpriteAtlas>();

        // The three Init calls cache each child window's controls; the theme listeners are added
        // after them so no click can reach OpenExploreWd before its fields exist.
        InitExploreWd();
        InitDepartWd();
        InitAchievementWd();
        // The second argument is the chapterList index, so theme buttons map to chapters 0, 1 and
        // 2 in that order.
        EventTriggerListener.Get(m_PracticeBT).onPointerUp.AddListener((eventData) => { OnClickThemeBT(eventData, 0); });
        EventTriggerListener.Get(m_HammerBT).onPointerUp.AddListener((eventData) => { OnClickThemeBT(eventData, 1); });
        EventTriggerListener.Get(m_SacrificeBT).onPointerUp.AddListener((eventData) => { OnClickThemeBT(eventData, 2); });
    }

    void OnEnable()
    {
        // chapterList may still be null early on; the refresh and the button restyle only run once
        // it exists, because RefreshExploreBT indexes chapters 1 and 2 directly.
        if (ChapterMgr.instance.chapterList != null)
        {
            ChapterMgr.instance.RefreshChapterList();
            RefreshExploreBT();
        }
        // If the depart window was left open while this object was disabled, it is rebuilt from
        // the stored detail so the cost colour and the formation icons match the current vitality
        // and towers.
        if (m_DepartWd.activeInHierarchy)
        {
            OpenDepartWd(Global.instance.currDetailEntity);
        }
        RefreshVitalityText();
    }
    /// <summary>
    /// On first activation Unity runs OnEnable before Start, so this repeats the same refresh once
    /// more.
    /// </summary>
    void Start()
    {
        if (ChapterMgr.instance.chapterList != null)
        {
            ChapterMgr.instance.RefreshChapterList();
            RefreshExploreBT();
        }
        RefreshVitalityText();
    }

    void Update()
    {
        // The label is rewritten only on frames where VitalityGrow returns true, not every frame.
        if (CityResourceMgr.instance.VitalityGrow())
        {
            RefreshVitalityText();
        }
    }

    void InitExploreWd()
    {
        DataAdapter dataAdapter = m_ExploreWd.GetComponent<DataAdapter>();
        m_Enter1 = dataAdapter.FindGameObject("Enter1");
        m_Enter2 = dataAdapter.FindGameObject("Enter2");
        m_Enter3 = dataAdapter.FindGameObject("Enter3");
        m_Enter4 = dataAdapter.FindGameObject("Enter4");
        m_AchievementBT = dataAdapter.FindGameObject("AchievementBT");
        m_AchievementBTText = dataAdapter.FindComponent<Text>("AchievementBTText");
        m_ExploreCloseBT = dataAdapter.FindGameObject("ExploreCloseBT");
        m_ExploreMask = dataAdapter.FindGameObject("ExploreMask");
        m_ExploreTitleText = dataAdapter.FindComponent<Text>("ExploreTitleText");
        m_Icon = dataAdapter.FindComponent<Image>("Icon");
        m_LockBG = dataAdapter.FindGameObject("LockBG");
        m_LockText = dataAdapter.FindComponent<Text>("LockText");
        m_InfoText = dataAdapter.FindComponent<Text>("InfoText");

        // The close button and the dimmed mask behind the window share one handler, so a tap
        // outside the window also closes it.
        EventTriggerListener.Get(m_ExploreCloseBT).onPointerUp.AddListener(OnClickExploreCloseBT);
        EventTriggerListener.Get(m_ExploreMask).onPointerUp.AddListener(OnClickExploreCloseBT);

    }
    void InitDepartWd()
    {
        DataAdapter dataAdapter = m_DepartWd.GetComponent<DataAdapter>();
        m_DepartMask = dataAdapter.FindGameObject("DepartMask");
        m_DepartCloseBT = dataAdapter.FindGameObject("DepartCloseBT");
        m_DepartBT = dataAdapter.FindGameObject("DepartBT");
        m_ArrayBT = dataAdapter.FindGameObject("ArrayBT");
        m_ArrayLayout = dataAdapter.FindGameObject("ArrayLayout").transform;
        m_IconSample = dataAdapter.FindGameObject("IconSample");
        m_StrengthText = dataAdapter.FindComponent<Text>("StrengthText");
        m_DepartTitleText = dataAdapter.FindComponent<Text>("DepartTitleText");

        EventTriggerListener.Get(m_DepartMask).onPointerUp.AddListener(OnClickDepartCloseBT);
        EventTriggerListener.Get(m_DepartCloseBT).onPointerUp.AddListener(OnClickDepartCloseBT);


    }
    void InitAchievementWd()
    {
        DataAdapter dataAdapter = m_AchievementWd.GetComponent<DataAdapter>();
        m_AchievementMask = dataAdapter.FindGameObject("AchievementMask");
        m_AchievementCloseBT = dataAdapter.FindGameObject("AchievementCloseBT");
        m_AchievementTitleText = dataAdapter.FindComponent<Text>("AchievementTitleText");
        m_ExploreProgrssText = dataAdapter.FindComponent<Text>("ExploreProgrssText");
        m_ExploreProgress = dataAdapter.FindComponent<Slider>("ExploreProgress");

        m_CrystalReward = dataAdapter.FindGameObject("CrystalReward");
        m_StrengthReward = dataAdapter.FindGameObject("StrengthReward");
        m_StoneReward = dataAdapter.FindGameObject("StoneReward");
        m_MagicReward = dataAdapter.FindGameObject("MagicReward");
        m_QuestionReward = dataAdapter.FindGameObject("QuestionReward");
        m_AchievementItem = dataAdapter.FindGameObject("AchievementItem");
        m_LayoutGroup = dataAdapter.FindGameObject("LayoutGroup").transform;

        EventTriggerListener.Get(m_AchievementMask).onPointerUp.AddListener(OnClickAchievementCloseBT);
        EventTriggerListener.Get(m_AchievementCloseBT).onPointerUp.AddListener(OnClickAchievementCloseBT);
    }

    /// <summary>
    /// Restyles the chapter 2 and chapter 3 theme buttons once the first difficulty of that chapter
    /// is unlocked. Nothing here resets the colours or text if a chapter is locked, so the locked
    /// look has to come from the buttons' own default state.
    /// </summary>
    void RefreshExploreBT()
    {
        // chapterList[1] and chapterList[2] must exist and each must have at least one detail, or
        // this indexing throws.
        if (!ChapterMgr.instance.chapterList[1].chapterDetailList[0].isLock)
        {
            #region 修改主题按钮文案
            m_HammerBT.transform.Find("Icon").GetComponent<Image>().color = Color.white;
            m_HammerBT.transform.Find("Text").GetComponent<Text>().color = new Color(239f / 255, 1f, 165f / 255);
            m_HammerBT.transform.Find("OrderText").GetComponent<Text>().color = new Color(165f / 255, 218f / 255, 1f);
            m_HammerBT.transform.Find("OrderText").GetComponent<Text>().text = "第二章";
            #endregion
        }
        if (!ChapterMgr.instance.chapterList[2].chapterDetailList[0].isLock)
        {
            #region 修改主题按钮文案
            m_SacrificeBT.transform.Find("Icon").GetComponent<Image>().color = Color.white;
            m_SacrificeBT.transform.Find("Text").GetComponent<Text>().color = new Color(239f / 255, 1f, 165f / 255);
            m_SacrificeBT.transform.Find("OrderText").GetComponent<Text>().color = new Color(165f / 255, 218f / 255, 1f);
            m_SacrificeBT.transform.Find("OrderText").GetComponent<Text>().text = "第三章";
            #endregion
        }
    }
    /// <summary>
    /// Fills the explore window for one chapter and records that chapter in
    /// Global.instance.currChapterEntity for the achievement and depart windows. Each of the four
    /// Enter buttons stands for detailArr at the same index.
    /// </summary>
    void OpenExploreWd(int chapterIndex)
    {
        m_ExploreWd.SetActive(true);
        var chapterEntity = ChapterMgr.instance.chapterList[chapterIndex];
        var detailArr = chapterEntity.chapterDetailList;

        var BTList = new List<GameObject> { m_Enter1, m_Enter2, m_Enter3, m_Enter4 };
        m_ExploreTitleText.text = chapterEntity.chapterInfo.name;
        m_Icon.sprite = ExploreIconSprite.GetSprite(chapterEntity.chapterInfo.icon.ToString());
        m_AchievementBTText.text = string.Format("探索度:{0}", chapterEntity.achievementPoint);
        Global.instance.currChapterEntity = chapterEntity;

        // Hidden by default and shown again only when the loop below finds the chapter itself
        // still locked.
        m_LockBG.SetActive(false);
        for (var i = 0; i < detailArr.Count; i++)
        {
            // A chapter with classID above 1 whose first difficulty is locked counts as locked as
            // a whole. The message names the previous chapter and its third difficulty
            // (chapterDetailList[2]), so chapterIndex must be at least 1 here and the previous
            // chapter needs at least three details. For example, opening chapterIndex 1 with
            // classID 2 reads chapterList[0] and sets the classID 2 info text.
            if (chapterEntity.chapterInfo.classID > 1 && i == 0 && detailArr[i].isLock)
            {
                var prevChapter = ChapterMgr.instance.chapterList[chapterIndex - 1];

                #region 显示未解锁文本
                m_LockBG.SetActive(true);
                m_LockText.text = string.Format("通过<color=yellow>{0}{1}模式</color>后解锁",
                    prevChapter.chapterInfo.name,
                    prevChapter.chapterDetailList[2].chapterDetailInfo.name);

                #region 搞个展示UI
                string txtStr;
                if (chapterEntity.chapterInfo.classID == 2)
                {
                    txtStr = "新增主题：蛮锤\n新增怪物类型\n新增突发事件";
                }
                else
                {
                    txtStr = "新增主题：献祭\n新增怪物类型\n新增突发事件";
                }
                m_InfoText.text = txtStr;
                #endregion

                #endregion

                // Leaving the loop here means none of the Enter buttons are relabelled or
                // recoloured for a locked chapter.
                break;
            }
            // A maxRound of 0 marks a difficulty without a wave limit, which gets the fixed
            // endless label instead of the name plus wave count.
            if (detailArr[i].chapterDetailInfo.maxRound != 0)
            {
                BTList[i].transform.Find("NameText").GetComponent<Text>().text
                    = string.Format("{0}({1}波)", detailArr[i].chapterDetailInfo.name, detailArr[i].chapterDetailInfo.maxRound);
            }
            else
            {
                BTList[i].transform.Find("NameText").GetComponent<Text>().text = string.Format("无尽模式");
            }
            BTList[i].transform.Find("DescText").GetComponent<Text>().text = detailArr[i].lockDesc;

            // Locked difficulties are only tinted black; what keeps them from being entered is
            // that they get no click handler further down.
            if (detailArr[i].isLock)
            {
                BTList[i].GetComponent<Image>().color = Color.black;
            }
            else
            {
                BTList[i].GetComponent<Image>().color = Color.white;
            }
        }

        // The achievement button is reset and given its handler again on every opening, in the
        // same way as the Enter buttons.
        EventTriggerListener.RemoveListener(m_AchievementBT);
        EventTriggerListener.Get(m_AchievementBT).onPointerUp.AddListener(OnClickAchievementBT);

        // Each opening re-registers the Enter handlers with lambdas that capture this chapter's
        // detailArr, so the RemoveListener calls have to come first. Indices 0 to 3 are read
        // without a count check, so every chapter needs at least four details; a fifth detail
        // would make BTList[4] throw in the loop above.
        EventTriggerListener.RemoveListener(m_Enter1);
        EventTriggerListener.RemoveListener(m_Enter2);
        EventTriggerListener.RemoveListener(m_Enter3);
        EventTriggerListener.RemoveListener(m_Enter4);
        if (!detailArr[0].isLock)
        {
            EventTriggerListener.Get(m_Enter1).onPointerUp.AddListener((eventData) => { OnClickExploreEnterBT(eventData, detailArr[0]); });
        }
        if (!detailArr[1].isLock)
        {
            EventTriggerListener.Get(m_Enter2).onPointerUp.AddListener((eventData) => { OnClickExploreEnterBT(eventData, detailArr[1]); });
        }
        if (!detailArr[2].isLock)
        {
            EventTriggerListener.Get(m_Enter3).onPointerUp.AddListener((eventData) => { OnClickExploreEnterBT(eventData, detailArr[2]); });
        }
        if (!detailArr[3].isLock)
        {
            EventTriggerListener.Get(m_Enter4).onPointerUp.AddListener((eventData) => { OnClickExploreEnterBT(eventData, detailArr[3]); });
        }
    }
    /// <summary>
    /// Builds the achievement window for the chapter last opened in the explore window. Progress is
    /// out of 100: an achievementPoint of 40 shows 40/100 and sets the slider to 0.4.
    /// </summary>
    void OpenAchievementWd()
    {
        m_AchievementWd.SetActive(true);
        var currChapter = Global.instance.currChapterEntity;
        m_AchievementTitleText.text = currChapter.chapterInfo.name;
        m_ExploreProgrssText.text = string.Format("探索度:{0}/100", currChapter.achievementPoint);
        m_ExploreProgress.value = (float)currChapter.achievementPoint / 100;

        // Old rows are deleted before new clones are made, so opening the window again does not
        // stack a second copy of the list.
        PublicFuction.DeleteChildrens(m_LayoutGroup);
        for (var i = 0; i < currChapter.achievementList.Count; i++)
        {
            var achievementEntity = currChapter.achievementList[i];
            // m_AchievementItem acts as a template. Each clone is activated explicitly, so the
            // template itself can stay hidden.
            GameObject go = GameObject.Instantiate(m_AchievementItem, m_LayoutGroup);
            go.SetActive(true);

            var descText = go.transform.Find("DescText").GetComponent<Text>();
            var progressText = go.transform.Find("ProgressText").GetComponent<Text>();
            descText.text = string.Format("{0}(<color=green>+{1}探索度</color>)",
                achievementEntity.achievementInfo.desc,
                achievementEntity.achievementInfo.point);
            if (achievementEntity.isComplete)
            {
                progressText.text = "已完成";
                progressText.color = Color.yellow;
            }
            else
            {
                progressText.text = string.Format("{0}/{1}", achievementEntity.currProgress, achievementEntity.achievementInfo.maxCount);
                progressText.color = new Color(150f / 255, 1f, 238f / 255);
            }
        }


        // Chooses which building icon is shown on the fifth reward slot. classID 1, 2 and 3 map to
        // building IDs 9, 11 and 15, and any other classID keeps the default of 9.
        var buildingID = 9;
        switch (currChapter.chapterInfo.classID)
        {
            case 1:
                buildingID = 9;
                break;
            case 2:
                buildingID = 11;
                break;
            case 3:
                buildingID = 15;
                break;
        }
        m_QuestionReward.transform.Find("Icon").GetComponent<Image>().sprite = TowerSprite.GetSprite(ConfigManager.GetBuilding(buildingID).icon.ToString());

        RefreshRewardBT();
    }
    /// <summary>
    /// The list order here, the reward IDs 1 to 5 passed below, and the index into rewardList must
    /// all stay aligned. Reward ID n is rewardList[n - 1] and rewardBTList[n - 1].
    /// </summary>
    void RefreshRewardBT()
    {
        var rewardBTList = new List<GameObject>()
        {
            m_CrystalReward,
            m_StrengthReward,
            m_StoneReward,
            m_MagicReward,
            m_QuestionReward
        };
        // The reward handlers are cleared and added again each time this runs, which includes
        // after every successful claim in OnClickRewardBT.
        EventTriggerListener.RemoveListener(m_CrystalReward);
        EventTriggerListener.RemoveListener(m_StrengthReward);
        EventTriggerListener.RemoveListener(m_StoneReward);
        EventTriggerListener.RemoveListener(m_MagicReward);
        EventTriggerListener.RemoveListener(m_QuestionReward);

        EventTriggerListener.Get(m_CrystalReward).onPointerUp.AddListener((eventdata) => { OnClickRewardBT(eventdata, 1); });
        EventTriggerListener.Get(m_StrengthReward).onPointerUp.AddListener((eventdata) => { OnClickRewardBT(eventdata, 2); });
        EventTriggerListener.Get(m_StoneReward).onPointerUp.AddListener((eventdata) => { OnClickRewardBT(eventdata, 3); });
        EventTriggerListener.Get(m_MagicReward).onPointerUp.AddListener((eventdata) => { OnClickRewardBT(eventdata, 4); });
        EventTriggerListener.Get(m_QuestionReward).onPointerUp.AddListener((eventdata) => { OnClickRewardBT(eventdata, 5); });

        for (var i = 0; i < rewardBTList.Count; i++)
        {
            // A true entry means the reward has been claimed, and its icon is faded to alpha
            // 50/255. Unclaimed rewards stay fully white even when the point threshold has not
            // been reached yet.
            if (Global.instance.currChapterEntity.rewardList[i])
            {
                rewardBTList[i].transform.Find("Icon").GetComponent<Image>().color = new Color(1f, 1f, 1f, 50f / 255);
            }
            else
            {
                rewardBTList[i].transform.Find("Icon").GetComponent<Image>().color = Color.white;
            }
        }
    }
    /// <summary>
    /// Shows the cost and the current tower formation for one difficulty. It stores the difficulty
    /// in Global.instance.currDetailEntity, which OnEnable uses to rebuild this window and
    /// OnClickDepartBT uses for the analytics id.
    /// </summary>
    void OpenDepartWd(ChapterDetailEntity chapterDetailEntity)
    {
        m_DepartWd.SetActive(true);
        Global.instance.currDetailEntity = chapterDetailEntity;
        m_StrengthText.text = chapterDetailEntity.chapterDetailInfo.vitalityCost.ToString();
        // The red cost only warns the player; the real check is repeated in OnClickDepartBT,
        // because vitality can grow while the window is open.
        if (CityResourceMgr.instance.vitality < chapterDetailEntity.chapterDetailInfo.vitalityCost)
        {
            m_StrengthText.color = Color.red;
        }
        else
        {
            m_StrengthText.color = Color.white;
        }
        m_DepartTitleText.text = string.Format("{0}({1})", Global.instance.currChapterEntity.chapterInfo.name, chapterDetailEntity.chapterDetailInfo.name);
        PublicFuction.DeleteChildrens(m_ArrayLayout);
        // One icon is created for each entry in TowerEntityMgr.towerArray. The layout is emptied
        // first, so reopening the window shows the current formation and not an added-on copy.
        for (var i = 0; i < TowerEntityMgr.towerArray.Count; i++)
        {
            var go = GameObject.Instantiate(m_IconSample, m_ArrayLayout);
            go.SetActive(true);
            go.GetComponent<Image>().sprite = TowerSprite.GetSprite(TowerEntityMgr.towerArray[i].buildingInfo.icon.ToString());
        }
        EventTriggerListener.RemoveListener(m_ArrayBT);
        EventTriggerListener.RemoveListener(m_DepartBT);
        // The depart lambda captures this call's chapterDetailEntity, so both buttons are cleared
        // first to make sure only the latest difficulty's handler is attached.
        EventTriggerListener.Get(m_ArrayBT).onPointerUp.AddListener((eventData) => { OnClickArrayBT(eventData); });
        EventTriggerListener.Get(m_DepartBT).onPointerUp.AddListener((eventData) => { OnClickDepartBT(eventData, chapterDetailEntity); });
    }

    void CloseExploreWd()
    {
        m_ExploreWd.SetActive(false);
    }
    void CloseDepartWd()
    {
        m_DepartWd.SetActive(false);
    }
    void CloseAchievementWd()
    {
        m_AchievementWd.SetActive(false);
    }
    void OnClickExplainBT()
    {
        m_GameExplainWd.SetActive(true);
    }
    void OnClickHelpBT()
    {
        m_HelpWd.SetActive(true);
    }
    void OnCloseHelpWd(PointerEventData arg0)
    {
        m_HelpWd.SetActive(false);
    }
    void OnCloseExplainWd(PointerEventData arg0)
    {
        m_GameExplainWd.SetActive(false);
    }
    void OnClickExploreCloseBT(PointerEventData eventData)
    {
        CloseExploreWd();
    }
    void OnClickAchievementCloseBT(PointerEventData eventData)
    {
        CloseAchievementWd();
    }
    void OnClickThemeBT(PointerEventData eventData, int chapterIndex)
    {
        OpenExploreWd(chapterIndex);
    }
    void OnClickExploreEnterBT(PointerEventData eventData, ChapterDetailEntity chapterDetailEntity)
    {
        OpenDepartWd(chapterDetailEntity);
    }
    void OnClickAchievementBT(PointerEventData eventData)
    {
        OpenAchievementWd();
    }
    /// <summary>
    /// rewardID runs from 1 to 5 and selects a point threshold from rewardArr. For example,
    /// rewardID 3 checks rewardList[2], then requires achievementPoint of at least rewardArr[2] =
    /// 60. A claimed reward is rejected before the points check, so the claimed message wins when
    /// both apply.
    /// </summary>
    void OnClickRewardBT(PointerEventData eventData, int rewardID)
    {
        var rewardArr = new int[] { 25, 40, 60, 80, 100 };
        if (Global.instance.currChapterEntity.rewardList[rewardID - 1])
        {
            MessageMgr.SetTip("奖励已经获得，不可重复领取！");
            return;
        }
        if (Global.instance.currChapterEntity.achievementPoint < rewardArr[rewardID - 1])
        {
            MessageMgr.SetTip("探索进度未达到要求！");
            return;
        }
        // After the reward is granted, the vitality label and the reward icons are redrawn in case
        // either one changed, and role data is saved last so the claimed state is stored.
        AchievementMgr.instance.GetAchievementReward(rewardID);
        RefreshVitalityText();
        RefreshRewardBT();
        RoleDataMgr.instance.SaveRoleData();
    }
    void OnClickDepartCloseBT(PointerEventData eventData)
    {
        CloseDepartWd();
    }
    /// <summary>
    /// Sends the event that switches to the tower page, where the formation shown in the depart
    /// window is edited.
    /// </summary>
    void OnClickArrayBT(PointerEventData eventData)
    {
        EventSystem.Send(EventID.ToTowerPage);
    }
    void OnClickDepartBT(PointerEventData arg0, ChapterDetailEntity chapterDetailEntity)
    {
        // Checks vitality again at the moment of departure, using the cost of the difficulty
        // captured when the handler was attached.
        if (CityResourceMgr.instance.vitality < chapterDetailEntity.chapterDetailInfo.vitalityCost)
        {
            MessageMgr.SetTip("体力不足！");
            return;
        }
        // The analytics level id is the classID of Global.instance.currDetailEntity; OpenDepartWd
        // sets this to the same entity it passes to this handler.
        string id =
            string.Format("{0}", Global.instance.currDetailEntity.chapterDetailInfo.classID);
        Umeng.GA.StartLevel(id);
        // Vitality is spent before the combat scene is entered, and role data is saved after both
        // steps so the saved vitality already includes the cost.
        CityResourceMgr.instance.ChangeVitality(-chapterDetailEntity.chapterDetailInfo.vitalityCost);
        Global.instance.EnterCombatScene();
        RoleDataMgr.instance.SaveRoleData();
    }
    void RefreshVitalityText()
    {
        // Shows the vitality as current/maximum, for example 30/100, using CityResourceMgr's
        // static max_vitality.
        m_VitalityText.text = string.Format("{0}/{1}", CityResourceMgr.instance.vitality, CityResourceMgr.max_vitality);
    }
}
