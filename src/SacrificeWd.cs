/*
 * Runs the sacrifice altar window: the player fills three altar slots from a bag list, sacrifices
 * them for a result item, then claims it. SacrificeMgr.instance holds the state (sacrificeItemList
 * for the bag, putInItemList for the altar, resultItem after a sacrifice); each action here calls
 * into it first and then redraws the slots with ShowItemGridList and the bag with
 * CreateSacrificeItem. Clicking any slot toggles the bag, and pressing an item shows its details
 * until release. Sacrificing shows the result, removes the offered items through ItemMgr and
 * empties the altar list; the reward button then adds the result through ItemMgr.GetItem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SacrificeWd : MonoBehaviour
{

    /// <summary>
    /// The three altar slots in display order; ShowItemGridList indexes into it, so slot i is
    /// gridObjList[i].
    /// </summary>
    private List<GameObject> gridObjList;
    private DataAdapter m_Adapter;
    private GameObject m_Mask;
    private GameObject m_CloseBT;
    private GameObject m_SacrificeBT;

    private GameObject m_Grid1;
    private GameObject m_Grid2;
    private GameObject m_Grid3;

    private GameObject m_ResultWd;
    private GameObject m_ResultItem;
    private GameObject m_GetRewardBT;

    private GameObject m_ItemBag;
    private GameObject m_BagMask;
    private Transform m_LayOutGroup;
    private GameObject m_Item;

    private ScrollRect m_ItemBagBG;

    void Awake()
    {
        gridObjList = new List<GameObject>();

        m_Adapter = GetComponent<DataAdapter>();
        m_Mask = m_Adapter.FindGameObject("Mask");
        m_CloseBT = m_Adapter.FindGameObject("CloseBT");
        m_SacrificeBT = m_Adapter.FindGameObject("SacrificeBT");
        m_Grid1 = m_Adapter.FindGameObject("Grid1");
        m_Grid2 = m_Adapter.FindGameObject("Grid2");
        m_Grid3 = m_Adapter.FindGameObject("Grid3");
        m_ResultWd = m_Adapter.FindGameObject("ResultWd");
        m_ResultItem = m_Adapter.FindGameObject("ResultItem");
        m_GetRewardBT = m_Adapter.FindGameObject("GetRewardBT");
        m_ItemBag = m_Adapter.FindGameObject("ItemBag");
        m_BagMask = m_Adapter.FindGameObject("BagMask");
        m_LayOutGroup = m_Adapter.FindGameObject("LayOutGroup").transform;
        m_Item = m_Adapter.FindGameObject("Item");
        m_ItemBagBG = m_Adapter.FindComponent<ScrollRect>("ItemBagBG");

        EventTriggerListener.Get(m_Mask).onPointerUp.AddListener(OnClickCloseBT);
        EventTriggerListener.Get(m_CloseBT).onPointerUp.AddListener(OnClickCloseBT);
        EventTriggerListener.Get(m_BagMask).onPointerUp.AddListener(OnClickBagMask);
        // All three slots share one handler, so clicking any of them toggles the bag regardless of
        // which slot it was.
        EventTriggerListener.Get(m_Grid1).onPointerUp.AddListener(OnClickGrid);
        EventTriggerListener.Get(m_Grid2).onPointerUp.AddListener(OnClickGrid);
        EventTriggerListener.Get(m_Grid3).onPointerUp.AddListener(OnClickGrid);
        EventTriggerListener.Get(m_SacrificeBT).onPointerUp.AddListener(OnClickSacrificeBT);

        gridObjList.Add(m_Grid1);
        gridObjList.Add(m_Grid2);
        gridObjList.Add(m_Grid3);
    }

    private void OnEnable()
    {
        RefreshItemGrid();
        // Each time the window is shown, the slots are blanked and SacrificeMgr is asked to
        // prepare the bag list.
        SacrificeMgr.instance.GetSacrificeItemList();
    }

    private void OpenItemBag()
    {
        // Acts as a toggle; the bag is rebuilt only when opening, from the manager's current
        // sacrificeItemList.
        if (m_ItemBag.activeSelf)
        {
            m_ItemBag.SetActive(false);
        }
        else
        {
            m_ItemBag.SetActive(true);
            CreateSacrificeItem(SacrificeMgr.instance.sacrificeItemList);
        }
    }

    private void CreateSacrificeItem(List<ItemCrl> itemList)
    {
        PublicFuction.DeleteChildrens(m_LayOutGroup);

        for (int i = 0; i < itemList.Count; i++)
        {

            GameObject item = GameObject.Instantiate(m_Item, m_LayOutGroup);
            item.SetActive(true);

            DataAdapter uIAdapter = item.GetComponent<DataAdapter>();
            Image icon = uIAdapter.FindComponent<Image>("Icon");
            Image frame = uIAdapter.FindComponent<Image>("Frame");
            Text countText = uIAdapter.FindComponent<Text>("CountText");
            GameObject putIn = uIAdapter.FindGameObject("PutInBT");

            ItemCrl itemCrl = itemList[i];
            icon.sprite = UIMgr.ItemSprite.GetSprite(itemCrl.itemInfo.icon.ToString().PadLeft(6, '0'));
            ItemQuality itemQuality = (ItemQuality)Enum.Parse(typeof(ItemQuality), itemCrl.itemInfo.quality);
            frame.color = ItemWd.GetQualityColor(itemQuality);
            countText.text = itemCrl.count.ToString();

            // Each bag cell's PutInBT puts that cell's item on the altar; itemCrl is a
            // per-iteration local, so each closure keeps its own item.
            EventTriggerListener.Get(putIn).onPointerUp.AddListener(
                (eventData) => 
                {
                    OnClickPutInBT(eventData, itemCrl);
                } 
                );

            // As in the reward list, drags on a cell are handed to the bag's ScrollRect so
            // scrolling still works over cells.
            EventTriggerListener.Get(item).onBeginDrag.AddListener(OnBeginDrag);
            EventTriggerListener.Get(item).onDrag.AddListener(OnDrag);
            EventTriggerListener.Get(item).onEndDrag.AddListener(OnEndDrag);

            EventTriggerListener.Get(item).onPointerDown.AddListener(
                (eventData) => 
                {
                    OnClickEquipDown(eventData, itemCrl);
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


    private void ShowItemGridList() 
    {
        // All slots are blanked first and then filled again from putInItemList, so removed items
        // disappear.
        RefreshItemGrid();

        List<ItemCrl> itemList = SacrificeMgr.instance.putInItemList;
        int sacrificeItemCount = SacrificeMgr.instance.GetSacrificeItemCount();

        // One entry can fill several slots by its count. Traces: one entry of count 3 fills slots
        // 0 to 2; counts [2,1], with a reported total other than 2, fill slots 0 and 1 with the
        // first entry and slot 2 with the second, then stop; [1,2] fills slot 0, then slots 1 and
        // 2 with the second entry; [1,1,1] fills one slot each; a count-2 entry when the reported
        // total is 2 fills slots i and i+1 and stops.
        for (int i = 0; i < itemList.Count; i++)
        {
            ShowItemGrid(gridObjList[i], itemList[i]);

            if (itemList[i].count==3)
            {
                ShowItemGrid(gridObjList[i + 1], itemList[i]);
                ShowItemGrid(gridObjList[i + 2], itemList[i]);
                break;
            }
            else if (itemList[i].count==2)
            {
                if (sacrificeItemCount==2)
                {
                    ShowItemGrid(gridObjList[i + 1], itemList[i]);
                    break;
                }
                else
                {
                    if (i==0)
                    {
                        ShowItemGrid(gridObjList[i + 1], itemList[i]);
                        ShowItemGrid(gridObjList[i + 2], itemList[i+1]);
                        break;
                    }
                    else if (i==1)
                    {
                        ShowItemGrid(gridObjList[i + 1], itemList[i]);
                    }
                }
            }
        }

    }

    private void ShowItemGrid(GameObject gridObj,ItemCrl itemCrl) 
    {
        // Shows the slot's icon and put-out button, which RefreshItemGrid hides.
        Image icon = gridObj.transform.Find("Icon").GetComponent<Image>();
        GameObject putOut = gridObj.transform.Find("PutOutBT").gameObject;
        icon.gameObject.SetActive(true);
        putOut.SetActive(true);
        icon.sprite = UIMgr.ItemSprite.GetSprite(itemCrl.itemInfo.icon.ToString().PadLeft(6, '0'));

        // The slot's put-out button is reused on every redraw, so its listeners are removed before
        // the closure for the current item is attached.
        EventTriggerListener.RemoveListener(putOut);
        EventTriggerListener.Get(putOut).onPointerUp.AddListener((eventData) => { OnClickPutOutBT(eventData, itemCrl); });
    }

    private void RefreshItemGrid() 
    {
        for (int i = 0; i < gridObjList.Count; i++)
        {
            gridObjList[i].transform.Find("Icon").gameObject.SetActive(false);
            gridObjList[i].transform.Find("PutOutBT").gameObject.SetActive(false);

        }
    }


    private void PutInItem(ItemCrl item)
    {
        // At most three items fit on the altar; a further one is refused with a tip and nothing
        // changes.
        if (SacrificeMgr.instance.GetSacrificeItemCount() >= 3)
        {
            MessageMgr.SetTip("祭坛位置已满！");
            return;
        }

        // The manager is updated first so both redraws read the new lists.
        SacrificeMgr.instance.PutInItem(item);
        ShowItemGridList();

        // The bag cells are rebuilt whether or not the bag is open, so it reflects the item just
        // moved.
        CreateSacrificeItem(SacrificeMgr.instance.sacrificeItemList);

    }

    private void PutOutItem(ItemCrl item) 
    {
        SacrificeMgr.instance.PutOutItem(item);
        ShowItemGridList();
        CreateSacrificeItem(SacrificeMgr.instance.sacrificeItemList);
    }

    private void SacrificeItem() 
    {
        // An empty altar gives a tip and no sacrifice happens.
        if (SacrificeMgr.instance.putInItemList.Count<=0)
        {
            MessageMgr.SetTip("请先放入合适的祭品！");
            return;
        }

        // Must precede OpenResultWd, which reads resultItem and then empties putInItemList.
        SacrificeMgr.instance.SacrificeItem();
        OpenResultWd();
    }

    private void OpenResultWd() 
    {
        m_ResultWd.SetActive(true);
        // The bag is closed and the slots blanked because the altar contents are being consumed.
        m_ItemBag.SetActive(false);

        RefreshItemGrid();

        ItemCrl itemCrl = SacrificeMgr.instance.resultItem;

        DataAdapter uIAdapter = m_ResultItem.GetComponent<DataAdapter>();
        Image icon = uIAdapter.FindComponent<Image>("Icon");
        Image frame = uIAdapter.FindComponent<Image>("Frame");
        Text countText = uIAdapter.FindComponent<Text>("CountText");
        icon.sprite = UIMgr.ItemSprite.GetSprite(itemCrl.itemInfo.icon.ToString().PadLeft(6, '0'));
        ItemQuality itemQuality = (ItemQuality)Enum.Parse(typeof(ItemQuality), itemCrl.itemInfo.quality);
        frame.color = ItemWd.GetQualityColor(itemQuality);
        countText.text = itemCrl.count.ToString();

        // The result widgets are rebound on each sacrifice, so earlier listeners are removed to
        // keep one claim handler and one detail handler each.
        EventTriggerListener.RemoveListener(m_GetRewardBT);
        EventTriggerListener.RemoveListener(m_ResultItem);

        EventTriggerListener.Get(m_GetRewardBT).onPointerUp.AddListener((eventData) => { OnClickResultBT(eventData); });

        EventTriggerListener.Get(m_ResultItem).onPointerDown.AddListener(
            (eventData) => 
            {
                OnClickEquipDown(eventData, itemCrl);
            }
            );

        EventTriggerListener.Get(m_ResultItem).onPointerUp.AddListener(
            (eventData) => 
            {
                OnClickEquipUp(eventData);
            }
            );



        // The offered items are removed through ItemMgr only after the result is shown, and the
        // altar list is cleared afterwards so the next ShowItemGridList shows empty slots.
        for (int i = 0; i < SacrificeMgr.instance.putInItemList.Count; i++)
        {
            ItemMgr.RemoveItem(SacrificeMgr.instance.putInItemList[i]);
        }

        SacrificeMgr.instance.putInItemList.Clear();


    }

    private void GetResultItem() 
    {
        // Adds the result by class id and count; the result window closes only after the item is
        // added.
        ItemMgr.GetItem(SacrificeMgr.instance.resultItem.itemInfo.classID, SacrificeMgr.instance.resultItem.count);
        m_ResultWd.SetActive(false);
        MessageMgr.SetTip("奖励已领取至包裹!");
    }

    //===============================================================//

    public void OpenSacrificeWd() 
    {
        gameObject.SetActive(true);
    }

    private void CloseWd() 
    {
        gameObject.SetActive(false);
    }

    private void OnClickCloseBT(PointerEventData arg0)
    {
        CloseWd();
    }

    private void OnClickGrid(PointerEventData eventData)
    {
        OpenItemBag();
    }

    private void OnClickBagMask(PointerEventData eventData)
    {
        // Tapping outside the bag closes it without changing the altar.
        m_ItemBag.SetActive(false);
    }

    private void OnBeginDrag(PointerEventData eventData)
    {
        m_ItemBagBG.OnBeginDrag(eventData);
    }

    private void OnDrag(PointerEventData eventData)
    {
        m_ItemBagBG.OnDrag(eventData);
    }

    private void OnEndDrag(PointerEventData eventData)
    {
        m_ItemBagBG.OnEndDrag(eventData);
    }

    private void OnClickEquipDown(PointerEventData eventData,ItemCrl itemCrl) 
    {
        UIMgr.ShowItemInfo(itemCrl);
    }

    private void OnClickEquipUp(PointerEventData eventData)
    {
        UIMgr.HideItemInfo();
    }

    private void OnClickPutInBT(PointerEventData eventData,ItemCrl itemCrl) 
    {
        PutInItem(itemCrl);
    }

    private void OnClickPutOutBT(PointerEventData eventData,ItemCrl itemCrl) 
    {
        PutOutItem(itemCrl);
    }

    private void OnClickSacrificeBT(PointerEventData eventData)
    {
        SacrificeItem();
    }

    private void OnClickResultBT(PointerEventData eventData)
    {
        GetResultItem();
    }
}
