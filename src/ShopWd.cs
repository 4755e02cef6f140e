/*
 * Builds a shop window that refreshes when the CreateShopItems event arrives. On each refresh it
 * draws two items, two pieces of equipment and two tech items from the current chapter's pools for
 * the current game level, then builds one row per entry under the layout group. The three Get
 * methods fill the shared shopList in order, and only the first one clears it. Buying charges gold
 * or research points at the shop discount, grants the item through ItemMgr and marks the row sold
 * out. Holding a row shows the item tooltip, and clicking the mask closes the window.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ShopWd : MonoBehaviour
{
    private DataAdapter m_Adapter;
    private GameObject m_Mask;
    private Transform m_LayOutGroup;
    /// <summary>
    /// Row template that is cloned once per shop entry and never filled itself.
    /// </summary>
    private GameObject m_Item;
    private List<ItemCrl> shopList = new List<ItemCrl>();

    private void Awake()
    {
        m_Adapter = GetComponent<DataAdapter>();
        m_Mask = m_Adapter.FindGameObject("Mask");
        m_LayOutGroup = m_Adapter.FindGameObject("LayOutGroup").transform;
        m_Item = m_Adapter.FindGameObject("Item");

        EventTriggerListener.Get(m_Mask).onPointerUp.AddListener(OnClickMask);

        // The handler is registered only once Awake has run, so the window must have been active
        // once before CreateShopItems is raised, or no rows are built.
        EventSystem.SubscribeToEvent(EventID.CreateShopItems, OnCreateShopItems);
    }

    private void OnDestroy()
    {
        // Pairs with the subscription in Awake, so a destroyed window is not called back.
        EventSystem.UnsubscribeFromEvent(EventID.CreateShopItems, OnCreateShopItems);
    }

    private void OnCreateShopItems(EventID eventType, params object[] cookies)
    {
        // Order matters: GetShopItems clears shopList and the next two calls append to it, so a
        // full refresh holds six entries; reordering these calls leaves stale entries in the list.
        GetShopItems();
        GetShopEquip();
        GetTechItem();
        CreateItems(shopList);
    }

    private void CreateItems(List<ItemCrl> itemList)
    {
        // Removes the previous refresh's rows, which also drops their listeners and resets any
        // sold-out marks.
        PublicFuction.DeleteChildrens(m_LayOutGroup);
        for (int i = 0; i < itemList.Count; i++)
        {
            GameObject go = Instantiate(m_Item, m_LayOutGroup);
            // A clone takes the template's active state, so it is switched on here.
            go.SetActive(true);
            DataAdapter adapter = go.GetComponent<DataAdapter>();

            Image icon = adapter.FindComponent<Image>("Icon");
            Image frame = adapter.FindComponent<Image>("Frame");
            Text count = adapter.FindComponent<Text>("CountText");
            GameObject buyBT = adapter.FindGameObject("BuyBT");
            Text goldText = adapter.FindComponent<Text>("GoldText");
            GameObject soldout = adapter.FindGameObject("Soldout");
            GameObject goldIcon = adapter.FindGameObject("GoldIcon");
            GameObject techIcon = adapter.FindGameObject("TechIcon");

            ItemCrl itemCrl = itemList[i];
            // Sprite names are the icon number left-padded to six digits, e.g. icon 123 looks up
            // "000123".
            icon.sprite = UIMgr.ItemSprite.GetSprite(itemCrl.itemInfo.icon.ToString().PadLeft(6, '0'));
            // The quality string must match an ItemQuality name exactly, because System.Enum.Parse
            // throws otherwise and the remaining rows are not built.
            ItemQuality quality = (ItemQuality)System.Enum.Parse(typeof(ItemQuality), itemCrl.itemInfo.quality);
            frame.color = ItemWd.GetQualityColor(quality);
            // There is no else branch, so non-tech rows keep the gold and tech icon states of the
            // m_Item template.
            if (itemCrl.itemInfo.isTech)
            {
                goldIcon.SetActive(false);
                techIcon.SetActive(true);
            }
            count.text = itemCrl.count.ToString();
            // Shows the raw product of price and shopDiscount, the same value BuyItems compares
            // against.
            goldText.text = string.Format("{0}", itemCrl.itemInfo.price * TechEffects.shopDiscount);
            // itemCrl, soldout and buyBT are declared inside the loop, so each lambda captures
            // its own row's values.
            EventTriggerListener.Get(buyBT).onPointerUp.AddListener(
                (PointerEventData eventData) => { OnClickBuyBT(eventData, itemCrl, soldout, buyBT); });
            // Pointer down shows the tooltip and pointer up hides it, so the info is visible only
            // while the row is held.
            EventTriggerListener.Get(go).onPointerDown.AddListener(
                (PointerEventData eventData) => { OnClickEquipDown(eventData, itemCrl); });
            EventTriggerListener.Get(go).onPointerUp.AddListener(
                (PointerEventData eventData) => { OnClickEquipUp(eventData); });
        }
    }

    private void GetShopItems()
    {
        shopList.Clear();
        // Two draws per call, each index taken from Global.random over the whole pool; nothing
        // here stops the same ID being drawn twice.
        int count = 2;
        ChapterInfo currChapter = Global.instance.currChapterEntity.chapterInfo;
        for (int i = 0; i < count; i++)
        {
            int itemID = 0;
            // If currGameLevel matches none of the three cases, itemID stays 0 and item 0 is
            // looked up.
            switch (GameMgr.currGameLevel)
            {
                case GameLevel.Low:
                    itemID = currChapter.shopItem_low[Global.random.Range(0, currChapter.shopItem_low.Length)];
                    break;
                case GameLevel.Middle:
                    itemID = currChapter.shopItem_middle[Global.random.Range(0, currChapter.shopItem_middle.Length)];
                    break;
                case GameLevel.High:
                    itemID = currChapter.shopItem_high[Global.random.Range(0, currChapter.shopItem_high.Length)];
                    break;
            }
            ItemInfo itemInfo = ConfigManager.GetItem(itemID);
            // Every shop entry is offered as a stack of one.
            ItemCrl itemCrl = new ItemCrl(itemInfo, 1);
            shopList.Add(itemCrl);
        }
    }

    private void GetShopEquip()
    {
        int count = 2;
        ChapterInfo currChapter = Global.instance.currChapterEntity.chapterInfo;
        for (int i = 0; i < count; i++)
        {
            int equipmentID = 0;
            switch (GameMgr.currGameLevel)
            {
                case GameLevel.Low:
                    equipmentID = currChapter.equipment_low[Global.random.Range(0, currChapter.equipment_low.Length)];
                    break;
                case GameLevel.Middle:
                    equipmentID = currChapter.equipment_middle[Global.random.Range(0, currChapter.equipment_middle.Length)];
                    break;
                case GameLevel.High:
                    equipmentID = currChapter.equipment_high[Global.random.Range(0, currChapter.equipment_high.Length)];
                    break;
            }
            ItemInfo equipInfo = ConfigManager.GetItem(equipmentID);
            ItemCrl equipCrl = new ItemCrl(equipInfo, 1);
            shopList.Add(equipCrl);
        }
    }

    private void GetTechItem()
    {
        // Appends the last two entries from the chapter's tech item pools without clearing the
        // list.
        int count = 2;
        ChapterInfo currChapter = Global.instance.currChapterEntity.chapterInfo;
        for (int i = 0; i < count; i++)
        {
            int techItemID = 0;
            switch (GameMgr.currGameLevel)
            {
                case GameLevel.Low:
                    techItemID = currChapter.techItem_low[Global.random.Range(0, currChapter.techItem_low.Length)];
                    break;
                case GameLevel.Middle:
                    techItemID = currChapter.techItem_middle[Global.random.Range(0, currChapter.techItem_middle.Length)];
                    break;
                case GameLevel.High:
                    techItemID = currChapter.techItem_high[Global.random.Range(0, currChapter.techItem_high.Length)];
                    break;
            }
            ItemInfo techItemInfo = ConfigManager.GetItem(techItemID);
            ItemCrl techItemCrl = new ItemCrl(techItemInfo, 1);
            shopList.Add(techItemCrl);
        }
    }

    private void BuyItems(ItemCrl item, GameObject soldout, GameObject buyBT)
    {
        // Tech items are paid in research points and everything else in gold, both at
        // shopDiscount.
        if (item.itemInfo.isTech)
        {
            // The check uses <, so holding exactly the price is enough; on failure a tip is shown
            // and nothing is charged or granted.
            if (MineralMgr.tech < item.itemInfo.price * TechEffects.shopDiscount)
            {
                MessageMgr.SetTip("研究点数不足！");
                return;
            }
            // The (int) cast truncates toward zero, so if the discounted price has a fraction,
            // e.g. 89.1, the charge is 89 while the check above compared against 89.1.
            MineralMgr.ChangeTech((int)(-item.itemInfo.price * TechEffects.shopDiscount));
        }
        else
        {
            if (MineralMgr.gold < item.itemInfo.price * TechEffects.shopDiscount)
            {
                MessageMgr.SetTip("源石不足！");
                return;
            }
            MineralMgr.ChangeGold((int)(-item.itemInfo.price * TechEffects.shopDiscount));
        }
        ItemMgr.GetItem(item.itemInfo.classID, 1);
        MessageMgr.SetTip("购买成功！");
        // Hiding the buy button stops a second purchase of this row until CreateItems rebuilds the
        // rows.
        soldout.SetActive(true);
        buyBT.SetActive(false);
    }

    public void OpenWd()
    {
        gameObject.SetActive(true);
    }

    private void OnClickBuyBT(PointerEventData eventData, ItemCrl itemCrl, GameObject soldout, GameObject buyBT)
    {
        BuyItems(itemCrl, soldout, buyBT);
    }

    private void OnClickMask(PointerEventData eventData)
    {
        CloseWd();
    }

    private void OnClickEquipDown(PointerEventData eventData, ItemCrl itemCrl)
    {
        UIMgr.ShowItemInfo(itemCrl);
    }

    private void OnClickEquipUp(PointerEventData eventData)
    {
        UIMgr.HideItemInfo();
    }

    public void CloseWd()
    {
        gameObject.SetActive(false);
    }
}
