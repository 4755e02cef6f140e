/*
 * Shows the pending rewards in EventMgr.RewardList as a scrollable grid. Each time the window is
 * enabled it rebuilds one cell per list entry from a template; closing it hides the window and
 * empties that list. Pressing a cell shows the item's details through UIMgr until release, and
 * drags that start on a cell are passed to the ScrollRect so the list still scrolls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RewardWd : MonoBehaviour
{

    private DataAdapter m_Adapter;
    private ScrollRect m_ItemBG;
    private Transform m_LayOutGroup;
    private GameObject m_Item;


    void Awake()
    {
        m_Adapter = GetComponent<DataAdapter>();
        m_ItemBG = m_Adapter.FindComponent<ScrollRect>("ItemBG");
        m_LayOutGroup = m_Adapter.FindGameObject("LayOutGroup").transform;
        m_Item = m_Adapter.FindGameObject("Item");
    }

    void OnEnable()
    {
        // Rebuilt on every enable, so the cells always match the list's current contents.
        CreateItems(EventMgr.RewardList);
    }

    void CreateItems(List<ItemCrl> itemList)
    {
        // Old cells are removed first so repeated openings do not stack duplicate cells.
        PublicFuction.DeleteChildrens(m_LayOutGroup);

        for (int i = 0; i < itemList.Count; i++)
        {

            GameObject item = GameObject.Instantiate(m_Item, m_LayOutGroup);
            // The clone takes the template's active state, so it is switched on explicitly.
            item.SetActive(true);
    
            DataAdapter uIAdapter = item.GetComponent<DataAdapter>();
            Image icon = uIAdapter.FindComponent<Image>("Icon");
            Image frame = uIAdapter.FindComponent<Image>("Frame");
            Text countText = uIAdapter.FindComponent<Text>("CountText");

            ItemCrl itemCrl = itemList[i];
            // The sprite is looked up by the icon id padded with zeros to six characters, e.g. 123
            // becomes "000123".
            icon.sprite = UIMgr.ItemSprite.GetSprite(itemCrl.itemInfo.icon.ToString().PadLeft(6, '0'));
            // Enum.Parse matches the quality string against ItemQuality names and throws if no
            // name matches.
            ItemQuality itemQuality = (ItemQuality)Enum.Parse(typeof(ItemQuality), itemCrl.itemInfo.quality);
            frame.color = ItemWd.GetQualityColor(itemQuality);
            countText.text = itemCrl.count.ToString();

            // The cell's event trigger receives the drag, so each drag stage is forwarded to the
            // ScrollRect to keep the list draggable from any cell.
            EventTriggerListener.Get(item).onBeginDrag.AddListener(OnBeginDrag);
            EventTriggerListener.Get(item).onDrag.AddListener(OnDrag);
            EventTriggerListener.Get(item).onEndDrag.AddListener(OnEndDrag);

            EventTriggerListener.Get(item).onPointerDown.AddListener(
                (eventData) =>
                {
                    // itemCrl is declared inside the loop, so each closure captures its own item.
                    OnClickEquipDown(eventData,itemCrl);
                }
                );

            EventTriggerListener.Get(item).onPointerUp.AddListener(
                (eventData) =>
                {
                    OnClickEquipUp(eventData);
                }
                );
        }

    }

    public void CloseWindow()
    {
        gameObject.SetActive(false);
        // Hidden first, then cleared, so the next enable builds from whatever rewards are added
        // later.
        EventMgr.RewardList.Clear();
        MessageMgr.SetTip("战利品已加入背包！");
    }

    private void OnBeginDrag(PointerEventData eventData)
    {
        m_ItemBG.OnBeginDrag(eventData);
    }

    private void OnDrag(PointerEventData eventData)
    {
        m_ItemBG.OnDrag(eventData);
    }

    private void OnEndDrag(PointerEventData eventData)
    {
        m_ItemBG.OnEndDrag(eventData);
    }

    private void OnClickEquipDown(PointerEventData eventData, ItemCrl itemCrl)
    {
        UIMgr.ShowItemInfo(itemCrl);
    }

    private void OnClickEquipUp(PointerEventData eventData)
    {
        UIMgr.HideItemInfo();
    }

}
