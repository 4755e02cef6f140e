/*
 * Binds one technology entry to its item in the technology window. The constructor caps the
 * entry's levels at the department's tech level and finds the item's Level, Name and Icon
 * children. It hides the item when the linked tower is not owned or the first level needs more
 * than the department allows; a hidden item gets no text and no listeners. A visible item shows
 * its level and lock colour, opens the detail window on click, and passes drags to the window's
 * content.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class TechnologyCrl{

    public TechnologyInfo technologyInfo;
    public DepartCrl departCrl;

    public Transform techItem;
    public Text levelText;
    public Text nameText;

    public Image icon;
    public Image iconBG;

    public int level;
    public int maxLevel;

    public TechnologyCrl(TechnologyInfo _technologyInfo, Transform _techItem, DepartCrl _departCrl) {
        departCrl = _departCrl;
        technologyInfo = _technologyInfo;
        techItem = _techItem;
        level = 0;
        // maxLevel is the smaller of the department cap and the entry's own maximum, so a cap of 5
        // and a maximum of 3 give 3.
        maxLevel = Mathf.Min(GetDepartMaxLevel(technologyInfo.depart), technologyInfo.maxLevel);
        levelText = techItem.Find("Level").GetComponent<Text>();
        nameText = techItem.Find("Name").GetComponent<Text>();
        icon = techItem.Find("Icon").GetComponent<Image>();
        iconBG = techItem.GetComponent<Image>();

        //根据解锁建筑隐藏
        if (isHideIcon()) {
            techItem.gameObject.SetActive(false);
            return;
        }

        //根据科技等级隐藏
        if (technologyInfo.condition[0] > GetDepartMaxLevel(technologyInfo.depart)) {
            techItem.gameObject.SetActive(false);
            return;
        }


        nameText.text = technologyInfo.name;
        RefreshNameColor();
        RefreshLevelText();

        // The lambda passes this controller so the click knows its entry; drag events are
        // forwarded to TechnologyWindow.m_ContentBG.
        EventTriggerListener.Get(techItem.gameObject).onPointerUp.AddListener((PointerEventData userData) => OnClickUp(userData, this));
        EventTriggerListener.Get(techItem.gameObject).onBeginDrag.AddListener(OnBeginDrag);
        EventTriggerListener.Get(techItem.gameObject).onDrag.AddListener(OnDrag);
        EventTriggerListener.Get(techItem.gameObject).onEndDrag.AddListener(OnEndDrag);
    }

    public void RefreshLevelText() {
        levelText.text = string.Format("{0}/{1}", level, maxLevel);
    }

    /// <summary>
    /// Colours stay as they are at max level. Otherwise condition[level] is the department level
    /// the next level needs, and the item turns gray below it and white at or above it.
    /// </summary>
    public void RefreshNameColor() {
        if (level == maxLevel) {
            return;
        }

        if (departCrl.level < technologyInfo.condition[level]) {
            nameText.color = Color.gray;
            levelText.color = Color.gray;
            icon.color = Color.gray;
            iconBG.color = Color.gray;
        } else {
            iconBG.color = Color.white;
            nameText.color = Color.white;
            levelText.color = Color.white;
            icon.color = Color.white;
        }
    }

    /// <summary>
    /// Any department name other than economy, tower or hero gives 0, and levels of 4 and above are
    /// raised to 5.
    /// </summary>
    private int GetDepartMaxLevel(string depart) {
        int result = 0;
        switch (depart) {
            case "economy":
                result = CityBuildingMgr.economyTechLevel;
                break;
            case "tower":
                result = CityBuildingMgr.towerTechLevel;
                break;
            case "hero":
                result = CityBuildingMgr.heroTechLevel;
                break;
        }

        if(result >= 4) {
            result = 5;
        }

        return result;
    }

    /// <summary>
    /// A combineTower of 0 means no tower link; otherwise the item is hidden unless an owned tower
    /// has that classID.
    /// </summary>
    private bool isHideIcon() {
        bool result = false;
        if (technologyInfo.combineTower != 0) {
            result = true;
            for (int i = 0;i< TowerEntityMgr.towerArray.Count;i++) {
                if(TowerEntityMgr.towerArray[i].buildingInfo.classID == technologyInfo.combineTower) {
                    result = false;
                    break;
                }
            }
        }

        return result;
    }

    void OnClickUp(PointerEventData eventData,TechnologyCrl technologyCrl) {

        //长按直接跳出
        if (EventTriggerListener.Get(techItem.gameObject).isLongTimePress){
            return;
        }

        TechnologyWindow.currTechnology = technologyCrl;
        TechnologyWindow.OpenDetailWd();
    }

    void OnBeginDrag(PointerEventData eventData)
    {
        TechnologyWindow.m_ContentBG.OnBeginDrag(eventData);
    }

    void OnDrag(PointerEventData eventData)
    {
        TechnologyWindow.m_ContentBG.OnDrag(eventData);
    }

    void OnEndDrag(PointerEventData eventData)
    {
        TechnologyWindow.m_ContentBG.OnEndDrag(eventData);
    }
}
