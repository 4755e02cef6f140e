/*
 * Runs the hammer panel, which has a repair stage and then a strengthen stage, with all hammer
 * state kept in HammerMgr. Awake looks up the widgets by name through the DataAdapter, fills in
 * costs, texts and progress, and registers pointer-up handlers and the BuildHammer subscription.
 * Each repair click spends 20 parts and adds 20 to HammerMgr.repair. Once repair reaches
 * maxRepair, a reward is granted and the repair panel is replaced by the strengthen panel. There,
 * the two buttons turn 20 or 100 parts into experience. After every change the affected labels and
 * sliders are redrawn from HammerMgr.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 蛮锤界面
/// </summary>
public class HammerWd : MonoBehaviour
{
  
    private DataAdapter m_Adapter;

    private GameObject m_Mask;
    //修复界面
    private GameObject m_RepairWd;
    //强化界面
    private GameObject m_StrengthenWd;
    //修复界面
    private Slider m_RepairProgress;
    private GameObject m_RepairBT;
    private Text m_RepairBTText;
    private Text m_RepairDescText;
    //强化界面
    private Slider m_StrengthenProgress;
    private Text m_RepairProgrssText;
    private Text m_StrengthenProgrssText;
    private Text m_LevelText;
    private Text m_StrengthenDescText;
    private GameObject m_DetailBT;
    private GameObject m_UpgradeBT1;
    private Text m_UpgradeBTText1;
    private GameObject m_UpgradeBT2;
    private Text m_UpgradeBTText2;

    /// <summary>
    /// This field is static so that the static ChangeParts can update the label for outside
    /// callers. Awake must have run before ChangeParts is called, because Awake is what assigns it.
    /// </summary>
    private static Text m_PartText;
    private GameObject m_LockBG;
    private Text m_TitleText;

    /// <summary>
    /// These are the part costs per click: 20 for repair, and 20 and 100 for the two strengthen
    /// buttons. Awake writes the same fields onto the button labels, so the shown price and the
    /// amount charged stay in step.
    /// </summary>
    int m_RepairCount = 20;
    int m_UpgradeCount1 = 20;
    int m_UpgradeCount2 = 100;

    // Use this for initialization
    void Awake()
    {
        m_Adapter = GetComponent<DataAdapter>();

        m_Mask = m_Adapter.FindGameObject("Mask");
        m_RepairWd = m_Adapter.FindGameObject("RepairWd");
        m_StrengthenWd = m_Adapter.FindGameObject("StrengthenWd");
        m_RepairProgress = m_Adapter.FindComponent<Slider>("RepairProgress");
        m_RepairBT = m_Adapter.FindGameObject("RepairBT");
        m_RepairBTText = m_Adapter.FindComponent<Text>("RepairBTText");
        m_RepairDescText = m_Adapter.FindComponent<Text>("RepairDescText");
        m_StrengthenProgress = m_Adapter.FindComponent<Slider>("StrengthenProgress");
        m_RepairProgrssText = m_Adapter.FindComponent<Text>("RepairProgrssText");
        m_StrengthenProgrssText = m_Adapter.FindComponent<Text>("StrengthenProgrssText");
        m_LevelText = m_Adapter.FindComponent<Text>("LevelText");
        m_StrengthenDescText = m_Adapter.FindComponent<Text>("StrengthenDescText");
        m_DetailBT = m_Adapter.FindGameObject("DetailBT");
        m_UpgradeBT1 = m_Adapter.FindGameObject("UpgradeBT1");
        m_UpgradeBTText1 = m_Adapter.FindComponent<Text>("UpgradeBTText1");
        m_UpgradeBT2 = m_Adapter.FindGameObject("UpgradeBT2");
        m_UpgradeBTText2 = m_Adapter.FindComponent<Text>("UpgradeBTText2");
        m_PartText = m_Adapter.FindComponent<Text>("PartText");
        m_LockBG = m_Adapter.FindGameObject("LockBG");
        m_TitleText=m_Adapter.FindComponent<Text>("TitleText");

        m_RepairBTText.text = m_RepairCount.ToString();
        m_UpgradeBTText1.text = m_UpgradeCount1.ToString();
        m_UpgradeBTText2.text = m_UpgradeCount2.ToString();
        RefreshRepairProgress();
        RefreshStrengthenProgress();
        RefreshLevel();
        // The part count is also rewritten in OnEnable, because parts can change while the window
        // is hidden.
        m_PartText.text = HammerMgr.parts.ToString();
        m_RepairDescText.text = "眼前出现一个凄惨的身影，是一个即将报废的人形机械，通过他微弱的声音得知，可以通过收集秘境中的零件尝试修复他，可能会对冒险带来意想不到的帮助";
        m_StrengthenDescText.text = "虽然勉强修好了蛮锤，但是从他展现的潜力判断，他的身上还有很多可以开发的空间，继续投入零件似乎可以加强他的基础能力";

        EventTriggerListener.Get(m_Mask).onPointerUp.AddListener(OnClickMask);
        EventTriggerListener.Get(m_RepairBT).onPointerUp.AddListener(OnClickRepairBT);
        EventTriggerListener.Get(m_DetailBT).onPointerUp.AddListener(OnClickDetailBT);
        EventTriggerListener.Get(m_UpgradeBT1).onPointerUp.AddListener(OnClickUpgradeBT1);
        EventTriggerListener.Get(m_UpgradeBT2).onPointerUp.AddListener(OnClickUpgradeBT2);

        // This subscription is paired with the unsubscribe in OnDestroy.
        EventSystem.SubscribeToEvent(EventID.BuildHammer, OnBuildHammer);
    }
  
    void OnDestroy()
    {
        EventSystem.UnsubscribeFromEvent(EventID.BuildHammer, OnBuildHammer);
    }

    void OnEnable()
    {
        m_PartText.text = HammerMgr.parts.ToString();
    }
        

    /// <summary>
    /// Callers check the part count before calling this. The cost is deducted and the same amount
    /// is added to repair progress. For example, with repair 80 of 100, one click makes it 100,
    /// which triggers completion.
    /// </summary>
    private void AddRepair()
    {
        ChangeParts(-m_RepairCount);
        HammerMgr.repair += m_RepairCount;
        RefreshRepairProgress();
        // The check uses >=, so completion fires whether progress reaches maxRepair exactly or
        // passes it. Completion grants event reward 104 once through EventMgr, shows the reward
        // window and swaps the repair panel for the strengthen panel.
        if (HammerMgr.repair >= HammerMgr.maxRepair)
        {
            EventMgr.AddEventReward(104, 1);
            UIMgr.m_RewardWd.SetActive(true);
            m_RepairWd.SetActive(false);
            m_StrengthenWd.SetActive(true);
        }
       
    }

    /// <summary>
    /// HammerMgr.AddExp may change the level as well as exp, so both the progress bar and the level
    /// text are redrawn afterwards.
    /// </summary>
    private void AddExp(int count)
    {
        HammerMgr.AddExp(count);
        ChangeParts(-count);
        RefreshStrengthenProgress();
        RefreshLevel();
    }

    public static void ChangeParts(int _parts)
    {
        HammerMgr.ChangeParts(_parts);
        m_PartText.text = HammerMgr.parts.ToString();
    }

    private void RefreshLevel()
    {
        // Level 10 or above shows the ultimate title, and levels 5 to 9 show the enhanced title.
        // For example, level 7 shows 加强版蛮锤. At level 4 or below the title text is left as it was.
        if (HammerMgr.level > 9)
        {
            m_TitleText.text = "终极蛮锤";
        }
        else if (HammerMgr.level > 4)
        {
            m_TitleText.text = "加强版蛮锤";
        }

        m_LevelText.text = string.Format("Lv.{0}",HammerMgr.level);
    }

    private void RefreshRepairProgress()
    {
        
        // The float casts prevent integer division. For example, 40/100 would give 0, while the
        // float division gives 0.4 for the slider.
        m_RepairProgress.value = (float)HammerMgr.repair/ (float)HammerMgr.maxRepair;
        m_RepairProgrssText.text = string.Format("修复进度：{0}/{1}", HammerMgr.repair, HammerMgr.maxRepair);
    }

    private void RefreshStrengthenProgress()
    {
        m_StrengthenProgress.value = (float)HammerMgr.exp / (float)HammerMgr.maxExp;
        m_StrengthenProgrssText.text = string.Format("升级进度：{0}/{1}", HammerMgr.exp, HammerMgr.maxExp);
    }

    public  void OpenWd()
    {
        gameObject.SetActive(true);
    }

    public void CloseWd ()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The event arguments are ignored. Any BuildHammer event simply hides the lock overlay.
    /// </summary>
    void OnBuildHammer(EventID eventType, params System.Object[] cookies)
    {
      
        m_LockBG.SetActive(false);
    }

    void OnClickMask(PointerEventData eventData)
    {
        CloseWd();
    }

    void OnClickRepairBT(PointerEventData eventData)
    {
        // If there are too few parts, a tip is shown and nothing is spent.
        if (HammerMgr.parts < m_RepairCount)
        {
            MessageMgr.SetTip("零件数量不足！");
            return;
        }
        AddRepair();
    }

    void OnClickDetailBT(PointerEventData eventData)
    {
        // The selected tower is set before the info window is activated, so the window is shown
        // with the hammer's building already selected.
        BuildingWindow.selectTower = HammerMgr.hammerCrl.buildingCrl.buildingInfo;
        BuildingWindow.m_TowerInfoWd.SetActive(true);
    }

    void OnClickUpgradeBT1(PointerEventData eventData)
    {
        if (HammerMgr.parts < m_UpgradeCount1)
        {
            MessageMgr.SetTip("零件数量不足！");
            return;
        }
        AddExp(m_UpgradeCount1);
    }

    void OnClickUpgradeBT2(PointerEventData eventData)
    {
        if (HammerMgr.parts < m_UpgradeCount2)
        {
            MessageMgr.SetTip("零件数量不足！");
            return;
        }
        AddExp(m_UpgradeCount2);
    }
}
