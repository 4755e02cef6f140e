/*
 * Drives the panel for a selected building on the build grid: it shows the building's hero stats
 * and prices, runs upgrade and sell, and turns presses and drags on a full-screen mask into
 * select, deselect and move actions. Awake fills the static widget fields, so the static Show/Hide
 * and cost helpers only work after this component has woken. ShowButtons caches the upgrade price
 * that UpgradeBuilding later charges, and OpenSellRemind computes the refund that SellBuilding
 * pays, so each pair must run in that order. OnBeginDrag sets m_IsDragging, OnDrag moves the
 * sprite, and OnClickUp either commits the drop or snaps the sprite back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BuildingInfoTips : MonoBehaviour {

    /// <summary>
    /// These are static so the static methods below can reach the widgets. Each Awake overwrites
    /// them, so only the UI of the most recently woken instance is driven.
    /// </summary>
    static GameObject m_BuildingInfo;
    DataAdapter m_Adapter;
    static GameObject m_UpgradeBT;
    static GameObject m_CancelBT;
    static GameObject m_Mask;
    bool m_IsDragging = false;
    static Image m_Sprite;
    static Text m_Name;
    static Text m_Duty;
    static Text m_AttackRange;
    static Text m_Speed;
    static Text m_GoldText;
    static Text m_PopText;
    /// <summary>
    /// Upgrade cost cached by ShowButtons for the building on display. UpgradeBuilding charges
    /// exactly these values without recomputing them.
    /// </summary>
    static int m_UpgradeGold;
    static int m_UpgradePop;
    static GameObject m_TextBG;

    /// <summary>
    /// Refund set by OpenSellRemind as gold times m_SellRate, truncated. SellBuilding pays this
    /// stored value.
    /// </summary>
    int m_SellGold;
    float m_SellRate = 0.5f;
    GameObject m_RemindWd;
    DataAdapter m_RemindAdapter;
    GameObject m_RemindMask;
    Text m_RemindText;
    
    private void Awake() {
        m_Adapter = GetComponent<DataAdapter>();
        m_BuildingInfo = m_Adapter.FindGameObject("BuildingInfo");
        m_UpgradeBT = m_Adapter.FindGameObject("UpgradeBT");
        m_CancelBT = m_Adapter.FindGameObject("CancelBT");
        m_Mask = m_Adapter.FindGameObject("Mask");
        m_Sprite = m_Adapter.FindComponent<Image>("Icon");
        m_Name = m_Adapter.FindComponent<Text>("Name");
        m_Duty = m_Adapter.FindComponent<Text>("Duty");
        m_AttackRange = m_Adapter.FindComponent<Text>("AttackRange");
        m_Speed = m_Adapter.FindComponent<Text>("Speed");
        m_GoldText = m_Adapter.FindComponent<Text>("GoldText");
        m_PopText = m_Adapter.FindComponent<Text>("PopText");
        m_TextBG = m_Adapter.FindGameObject("TextBG");

        // A pointer-up after a real drag is handled as a drop; any other pointer-up is handled as
        // a tap.
        EventTriggerListener.Get(m_Mask).onPointerUp.AddListener(OnClickUp);
        EventTriggerListener.Get(m_Mask).onBeginDrag.AddListener((eventData) => { OnBeginDrag(eventData); });
        EventTriggerListener.Get(m_Mask).onDrag.AddListener((eventData) => { OnDrag(eventData); });

        m_RemindWd = m_Adapter.FindGameObject("RemindWd");
        m_RemindAdapter = m_RemindWd.GetComponent<DataAdapter>();
        m_RemindMask = m_RemindAdapter.FindGameObject("RemindMask");
        m_RemindText = m_RemindAdapter.FindComponent<Text>("RemindText");

        // Pointer-up on the confirm dialog's mask closes it without selling.
        EventTriggerListener.Get(m_RemindMask).onPointerUp.AddListener(OnSellClickUP);
    }
    public void UpgradeBuilding() {
        BuildingInfo upgradeInfo = ConfigManager.GetBuilding(BuildingWindow.currBuildingCrl.buildingInfo.upgradeID);
        // Gold is checked first, then population. On either failure a tip is shown and nothing is
        // spent. The costs come from the fields filled by ShowButtons, e.g. 300 gold for a next
        // tier costing 400 over a current 100.
        if(m_UpgradeGold > MineralMgr.gold) {
            MessageMgr.SetTip("源石不足！");
            return;
        }
        if (MineralMgr.IsOverMaxPop(m_UpgradePop)) {
            MessageMgr.SetTip("人口编制不足！");
            return;
        }

        MineralMgr.ChangeGold(-m_UpgradeGold);
        // Population rises by the difference between tiers, so the upgraded unit's total pop
        // equals its old pop plus m_UpgradePop.
        MineralMgr.ChangePop(m_UpgradePop);

        // Swapping the config in place keeps the same unit, position and grid cell. The panel and
        // buttons are then redrawn, so the cached costs move on to the next tier.
        BuildingWindow.currBuildingCrl.buildingInfo = upgradeInfo;
        BuildingWindow.currBuildingCrl.sprite.GetComponent<Image>().sprite = BuildingWindow.BuildingSprite.GetSprite(upgradeInfo.icon.ToString());
        ShowBuildingInfo(upgradeInfo);
        ShowButtons(BuildingWindow.currBuildingCrl);
        RemindTips.RefreshHeroPowerText();
    }
    public void SellBuilding() {
        // Pays the refund from OpenSellRemind and frees the full population of the building's
        // current tier.
        MineralMgr.ChangeGold(m_SellGold);
        MineralMgr.ChangePop(-BuildingWindow.currBuildingCrl.buildingInfo.pop);

        // Selection state and both selectors are cleared first, so the window holds no cell or
        // point of the removed unit.
        BuildingWindow.currBuildPoint = null;
        BuildingWindow.currBuildMesh = null;
        BuildingWindow.meshSelector2.SetActive(false);
        BuildingWindow.meshSelector.SetActive(false);

        // Every mesh and build point that holds the unit drops it before the sprite is destroyed,
        // so no grid cell keeps pointing at the removed building, also after a move.
        BuildMeshMgr.RemoveBuildingCrl(BuildingWindow.currBuildingCrl);
        Destroy(BuildingWindow.currBuildingCrl.sprite.gameObject);
        BuildingWindow.BuildingList.Remove(BuildingWindow.currBuildingCrl);

        // Cleared last, since the steps above still read it.
        BuildingWindow.currBuildingCrl = null;

        RemindTips.RefreshHeroPowerText();
        CloseSellRemind();
        HideBuildingInfo();
        HideButtons();
    }
    public void OpenSellRemind() {
        m_RemindWd.SetActive(true);
        // The refund is computed when the dialog opens, e.g. gold 151 times 0.5 gives 75.5, which
        // is cast down to 75.
        m_SellGold = (int)(BuildingWindow.currBuildingCrl.buildingInfo.gold * m_SellRate);
        m_RemindText.text = string.Format("遣散英灵仅可得到50%消耗（{0}），确定吗？", m_SellGold);
    }
    public void CloseSellRemind() {
        m_RemindWd.SetActive(false);
    }
    private void OnSellClickUP(PointerEventData eventData) {
        CloseSellRemind();
    }
    private void OnBeginDrag(PointerEventData eventData) {
        // A drag starts only when the pointer is over a build mesh and a unit occupies the cell at
        // the mesh selector's position; that unit becomes current. Otherwise m_IsDragging stays
        // false and the release is handled as a tap.
        BuildingWindow.currBuildMesh = BuildingWindow.GetBuildMesh(eventData.position);
        if (BuildingWindow.currBuildMesh != null && BuildingWindow.IsBuildingInMesh(BuildingWindow.meshSelector.transform.position) != null) {
            BuildingWindow.currBuildingCrl = BuildingWindow.IsBuildingInMesh(BuildingWindow.meshSelector.transform.position);
            m_IsDragging = true;
        }
        else { return; }
    }
    private void OnDrag(PointerEventData eventData) {
        if (m_IsDragging) {
            // Space-4 units follow build points tracked by meshSelector2, and other units follow
            // mesh cells tracked by meshSelector. The sprite is placed at the selector's position
            // rather than at the raw pointer.
            if(BuildingWindow.currBuildingCrl.buildingInfo.space == 4) {    //堡垒
                BuildingWindow.meshSelector.SetActive(false);
                BuildingWindow.currBuildPoint = BuildingWindow.GetBuildPoint(eventData.position);
                BuildingWindow.currBuildingCrl.sprite.transform.position = BuildingWindow.meshSelector2.transform.position;
            }
            else {
                BuildingWindow.currBuildMesh = BuildingWindow.GetBuildMesh(eventData.position);
                BuildingWindow.currBuildingCrl.sprite.transform.position = BuildingWindow.meshSelector.transform.position;
            }
        }
    }

    private void OnClickUp(PointerEventData eventData) {
        // A tap on an occupied cell selects it and a tap on an empty cell deselects. A tap off
        // every mesh also hides both selectors and clears the current mesh and point.
        if (!m_IsDragging) {
            BuildingWindow.currBuildMesh = BuildingWindow.GetBuildMesh(eventData.position);
            if (BuildingWindow.currBuildMesh != null) {
                if(BuildingWindow.IsBuildingInMesh(BuildingWindow.meshSelector.transform.position) != null) {
                    BuildingWindow.SelectBuilding(eventData.position);
                }
                else {
                    HideBuildingInfo();
                    HideButtons();
                    BuildingWindow.CancelSelect();
                }
            }
            else {
                HideBuildingInfo();
                HideButtons();
                BuildingWindow.CancelSelect();
                BuildingWindow.meshSelector.SetActive(false);
                BuildingWindow.meshSelector2.SetActive(false);
                BuildingWindow.currBuildMesh = null;
                BuildingWindow.currBuildPoint = null;
            }
        }
        else {

            // A space-4 drop counts as overlapping if any unit other than itself is listed at the
            // point under its sprite. A list holding only itself is a legal drop back in place.
            if (BuildingWindow.currBuildingCrl.buildingInfo.space == 4) {
                if (BuildingWindow.IsBuildingInPoint(BuildingWindow.currBuildingCrl.sprite.transform.position) != null) {
                    List<BuildingCrl> buildingsAtPoint = BuildingWindow.IsBuildingInPoint(BuildingWindow.currBuildingCrl.sprite.transform.position);
                    bool isOverlapping = false;
                    for(int i=0;i< buildingsAtPoint.Count; i++) {
                        if(buildingsAtPoint[i] != BuildingWindow.currBuildingCrl) {
                            isOverlapping = true;
                        }
                    }

                    if (isOverlapping) {  //重叠
                        MessageMgr.SetTip("不能重叠放置！");
                        // Snap back: x and z come from the last committed position and y from the
                        // selector, since position is only updated on a legal drop.
                        BuildingWindow.currBuildingCrl.sprite.transform.position = new Vector3(BuildingWindow.currBuildingCrl.position.x, BuildingWindow.meshSelector2.transform.position.y, BuildingWindow.currBuildingCrl.position.z);
                    }
                    else if (BuildingWindow.currBuildPoint == null) {  //不在块内
                        BuildingWindow.currBuildingCrl.sprite.transform.position = new Vector3(BuildingWindow.currBuildingCrl.position.x, BuildingWindow.meshSelector2.transform.position.y, BuildingWindow.currBuildingCrl.position.z);
                    }
                    else {  //可放置
                        // The old point is reset before the new one is assigned. Done the other
                        // way round, Reset would clear the new point; in this order, dropping on
                        // the same point still ends with the unit re-added.
                        BuildingWindow.currBuildingCrl.position = BuildingWindow.currBuildingCrl.sprite.transform.position;
                        BuildingWindow.currBuildingCrl.buildPoint.Reset();  //重置放置点
                        BuildingWindow.currBuildingCrl.buildPoint = BuildingWindow.currBuildPoint;
                        BuildingWindow.currBuildPoint.AddBuildingCrl(BuildingWindow.currBuildingCrl);
                    }
                }
                else if (BuildingWindow.currBuildPoint == null) {  //不在块内
                    BuildingWindow.currBuildingCrl.sprite.transform.position = new Vector3(BuildingWindow.currBuildingCrl.position.x, BuildingWindow.meshSelector2.transform.position.y, BuildingWindow.currBuildingCrl.position.z);
                }
                else {  //可放置
                    BuildingWindow.currBuildingCrl.position = BuildingWindow.currBuildingCrl.sprite.transform.position;
                    BuildingWindow.currBuildingCrl.buildPoint.Reset();  //重置放置点
                    BuildingWindow.currBuildingCrl.buildPoint = BuildingWindow.currBuildPoint;
                    BuildingWindow.currBuildPoint.AddBuildingCrl(BuildingWindow.currBuildingCrl);
                }
            }
            else {
                // For non-space-4 units, overlap means the cell under the sprite holds a different
                // unit; the unit's own cell is fine.
                if (BuildingWindow.IsBuildingInMesh(BuildingWindow.currBuildingCrl.sprite.transform.position) != null                              //重合
                    && BuildingWindow.IsBuildingInMesh(BuildingWindow.currBuildingCrl.sprite.transform.position) != BuildingWindow.currBuildingCrl) {   
                    MessageMgr.SetTip("不能重叠放置！");
                    BuildingWindow.currBuildingCrl.sprite.transform.position = new Vector3(BuildingWindow.currBuildingCrl.position.x, BuildingWindow.meshSelector.transform.position.y, BuildingWindow.currBuildingCrl.position.z);
                }
                else if (BuildingWindow.currBuildMesh == null) {  //不在区块内
                    BuildingWindow.currBuildingCrl.sprite.transform.position = new Vector3(BuildingWindow.currBuildingCrl.position.x, BuildingWindow.meshSelector.transform.position.y, BuildingWindow.currBuildingCrl.position.z);
                }
                else {  //可放置
                    BuildingWindow.currBuildingCrl.position = BuildingWindow.currBuildingCrl.sprite.transform.position;
                    // The old cell is cleared before the new one is set, so a drop onto the same
                    // cell still leaves that cell holding the unit.
                    BuildingWindow.currBuildingCrl.buildMesh.buildingCrl = null;
                    BuildingWindow.currBuildingCrl.buildMesh = BuildingWindow.currBuildMesh;
                    BuildingWindow.currBuildingCrl.buildMesh.buildingCrl = BuildingWindow.currBuildingCrl;
                }
            }

            // Drag state and both selectors are reset after every drop, legal or not.
            m_IsDragging = false;
            BuildingWindow.meshSelector.SetActive(false);
            BuildingWindow.meshSelector2.SetActive(false);
            BuildingWindow.currBuildMesh = null;
            BuildingWindow.currBuildPoint = null;
        }
    }
    public static void ShowBuildingInfo(BuildingInfo buildingInfo) {
        // Class 10001 takes its icon from the commander tips panel instead of the building atlas.
        if(buildingInfo.classID == 10001) {
            m_Sprite.sprite = CommanderTips.m_Icon.sprite;
        }else {
            m_Sprite.sprite = BuildingWindow.BuildingSprite.GetSprite(buildingInfo.icon.ToString());
        }
        m_Name.text = buildingInfo.name;
        HeroInfo heroInfo = ConfigManager.GetHero(buildingInfo.heroID);
        // Range text comes from the hero's first skill, so skillID needs at least one entry.
        SkillInfo skillInfo = ConfigManager.GetSkill(heroInfo.skillID[0]);
        m_Duty.text = heroInfo.duty;
        m_AttackRange.text = AttackRangeDesc(skillInfo.skillRange);
        m_Speed.text = RunSpeedDesc(heroInfo.combatInfo.runSpeed);
        m_BuildingInfo.SetActive(true);
    }
    public static void HideBuildingInfo() {
        m_BuildingInfo.SetActive(false);
    }
    public static void ShowButtons(BuildingCrl buildingCrl) {
        // The upgrade button only appears when there is a next tier. The cached costs are
        // refreshed only in that case and keep their earlier values otherwise.
        if(buildingCrl.buildingInfo.upgradeID != 0) {
            m_UpgradeGold = CaculateUpgradeGold(buildingCrl.buildingInfo);
            m_UpgradePop = CaculateUpgradePop(buildingCrl.buildingInfo);
            m_GoldText.text = m_UpgradeGold.ToString();
            m_PopText.text = m_UpgradePop.ToString();
            m_UpgradeBT.SetActive(true);
        }
        else {
            m_UpgradeBT.SetActive(false);
        }

        // Sell is shown by default, then hidden for units with a commander attached and for class
        // 1006.
        m_CancelBT.SetActive(true);
        if (buildingCrl.commanderCrl != null) {
            m_CancelBT.SetActive(false);
        }
        if (buildingCrl.buildingInfo.classID == 1006) {
            m_CancelBT.SetActive(false);
        }

        // Showing the building buttons hides the main buttons and windows, and HideButtons
        // restores them.
        UIMgr.m_Buttons.SetActive(false);
        UIMgr.m_Windows.SetActive(false);
        m_TextBG.SetActive(true);
    }
    public static void HideButtons() {
        m_UpgradeBT.SetActive(false);
        m_CancelBT.SetActive(false);
        UIMgr.m_Buttons.SetActive(true);
        UIMgr.m_Windows.SetActive(true);
        m_TextBG.SetActive(false);
    }

    /// <summary>
    /// Returns the extra gold needed to reach the next tier, e.g. next 400 minus current 100 gives
    /// 200. With no next tier it returns the building's full gold.
    /// </summary>
    public static int CaculateUpgradeGold(BuildingInfo buildingInfo) {
        if (buildingInfo.upgradeID == 0) {
            return buildingInfo.gold;
        }
        else {
            BuildingInfo upgradeInfo = ConfigManager.GetBuilding(buildingInfo.upgradeID);
            return upgradeInfo.gold - buildingInfo.gold;
        }
    } 
    /// <summary>
    /// Same rule as gold, applied to population: next-tier pop minus current pop, or the full pop
    /// when upgradeID is 0.
    /// </summary>
    public static int CaculateUpgradePop(BuildingInfo buildingInfo) {
        if (buildingInfo.upgradeID == 0) {
            return buildingInfo.pop;
        }
        else {
            BuildingInfo upgradeInfo = ConfigManager.GetBuilding(buildingInfo.upgradeID);
            return upgradeInfo.pop - buildingInfo.pop;
        }
    }

    /// <summary>
    /// Bands: up to 200 inclusive gives the near label, above 200 and below 500 the middle label,
    /// and 500 or more the far label. For example, 200 gives near and 500 gives far.
    /// </summary>
    public static string AttackRangeDesc(float attackRange) {
        float near = 200;   //近战
        float middle = 500; //中程
        if(attackRange <= near) {
            return ("近战");
        }else if(attackRange< middle) {
            return ("中程");
        }
        else {
            return ("远程");
        }
    }
    /// <summary>
    /// Bands: below 160 gives the slow label, 160 up to below 250 the middle label, and 250 or more
    /// the fast label. For example, 160 gives middle and 250 gives fast.
    /// </summary>
    public static string RunSpeedDesc(float runSpeed) {
        float slow = 160;
        float middle = 250;
        if (runSpeed < slow) {
            return ("慢速");
        }
        else if (runSpeed < middle) {
            return ("中速");
        }
        else return ("快速");
    }
}
