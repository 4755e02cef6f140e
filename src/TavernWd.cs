/*
 * Runs a tavern window with two parts: three purchasable entries and three paid event buttons. The
 * entries are drawn from the chapter's tavern pools when the CreateTavern event arrives. Each
 * event button opens one random battle, trial or adventure event on a single shared panel. Entries
 * are bought with gold at tavernDiscount, granted through ItemMgr and marked sold out, and holding
 * a row shows its tooltip. The event buttons spend research points as soon as the panel opens.
 * Confirming hands the event to EventMgr and shows LockBG, which stays up until the next
 * CreateTavern hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class TavernWd : MonoBehaviour
{
    private DataAdapter m_Adapter;
    private GameObject m_Mask;
    private Transform m_LayOutGroup;
    private GameObject m_Item;
    private GameObject m_EventSample;
    private GameObject m_EventBT1;
    private GameObject m_EventBT2;
    private GameObject m_EventBT3;
    /// <summary>
    /// Hidden by OnCreateTavern and shown after an event is confirmed.
    /// </summary>
    private GameObject m_LockBG;
    private Text m_CostText1;
    private Text m_CostText2;
    private Text m_CostText3;
    private List<ItemCrl> mercenaryList = new List<ItemCrl>();
    /// <summary>
    /// Research point prices of the three event buttons. Awake writes them into the cost labels, so
    /// the labels follow these field values.
    /// </summary>
    private int cost1 = 80;
    private int cost2 = 100;
    private int cost3 = 120;

    private void Awake()
    {
        m_Adapter = GetComponent<DataAdapter>();
        m_Mask = m_Adapter.FindGameObject("Mask");
        m_LayOutGroup = m_Adapter.FindGameObject("LayOutGroup").transform;
        m_Item = m_Adapter.FindGameObject("Item");
        m_EventSample = m_Adapter.FindGameObject("EventSample");
        m_EventBT1 = m_Adapter.FindGameObject("EventBT1");
        m_EventBT2 = m_Adapter.FindGameObject("EventBT2");
        m_EventBT3 = m_Adapter.FindGameObject("EventBT3");
        m_LockBG = m_Adapter.FindGameObject("LockBG");
        m_CostText1 = m_Adapter.FindComponent<Text>("CostText1");
        m_CostText2 = m_Adapter.FindComponent<Text>("CostText2");
        m_CostText3 = m_Adapter.FindComponent<Text>("CostText3");
        m_CostText1.text = cost1.ToString();
        m_CostText2.text = cost2.ToString();
        m_CostText3.text = cost3.ToString();
        EventTriggerListener.Get(m_Mask).onPointerUp.AddListener(OnClickMask);
        EventTriggerListener.Get(m_EventBT1).onPointerUp.AddListener(OnClickButton1);
        EventTriggerListener.Get(m_EventBT2).onPointerUp.AddListener(OnClickButton2);
        EventTriggerListener.Get(m_EventBT3).onPointerUp.AddListener(OnClickButton3);

        // As in the shop, the handler exists only after Awake, so the window must have been active
        // once before CreateTavern is raised.
        EventSystem.SubscribeToEvent(EventID.CreateTavern, OnCreateTavern);
    }

    private void OnDestroy()
    {
        EventSystem.UnsubscribeFromEvent(EventID.CreateTavern, OnCreateTavern);
    }

    private void OnCreateTavern(EventID eventType, params object[] cookies)
    {
        // GetTavernItems clears and refills mercenaryList before CreateItems reads it.
        GetTavernItems();
        CreateItems(mercenaryList);
        m_LockBG.SetActive(false);
    }

    /// <summary>
    /// Reuses one event panel for every event. Each call clears the confirm and give-up buttons'
    /// earlier listeners before adding its own.
    /// </summary>
    private void CreatEvent(EventInfo eventInfo)
    {
        m_EventSample.SetActive(true);
        DataAdapter adapter = m_EventSample.GetComponent<DataAdapter>();

        Text eventDesc = adapter.FindComponent<Text>("EventDesc");
        Text titleText = adapter.FindComponent<Text>("TitleText");
        GameObject comfirmBT = adapter.FindGameObject("ComfirmBT");
        GameObject giveUpBT = adapter.FindGameObject("GiveUpBT");
        Text typeText = adapter.FindComponent<Text>("TypeText");
        Text dropDesc = adapter.FindComponent<Text>("DropDesc");

        titleText.text = eventInfo.name;
        typeText.text = EventWd.ShowEventType(eventInfo.type);
        // EventDesc is switched on on every call, so its state from any earlier use of the panel
        // does not carry over.
        eventDesc.gameObject.SetActive(true);
        eventDesc.text = eventInfo.desc;
        dropDesc.text = eventInfo.dropDesc;
        EventTriggerListener.RemoveListener(comfirmBT);
        EventTriggerListener.RemoveListener(giveUpBT);
        // The lambda captures this call's eventInfo, so confirming applies the event currently
        // shown on the reused panel.
        EventTriggerListener.Get(comfirmBT).onPointerUp.AddListener(
                (PointerEventData eventData) => { OnClickConfirmBT(eventData, eventInfo); });
        EventTriggerListener.Get(giveUpBT).onPointerUp.AddListener(
                (PointerEventData eventData) => { OnClickGiveUpBT(eventData); });
    }

    private void CreateItems(List<ItemCrl> itemList)
    {
        // Clears the previous rows first. Unlike the shop rows, these have no tech icon handling
        // and every price is in gold.
        PublicFuction.DeleteChildrens(m_LayOutGroup);
        for (int i = 0; i < itemList.Count; i++)
        {
            GameObject go = Instantiate(m_Item, m_LayOutGroup);
            go.SetActive(true);
            DataAdapter adapter = go.GetComponent<DataAdapter>();

            Image icon = adapter.FindComponent<Image>("Icon");
            Image frame = adapter.FindComponent<Image>("Frame");
            Text count = adapter.FindComponent<Text>("CountText");
            GameObject buyBT = adapter.FindGameObject("BuyBT");
            Text goldText = adapter.FindComponent<Text>("GoldText");
            GameObject soldout = adapter.FindGameObject("Soldout");

            ItemCrl itemCrl = itemList[i];
            // Same six-digit padded sprite name as the shop, e.g. icon 45 gives "000045".
            icon.sprite = UIMgr.ItemSprite.GetSprite(itemCrl.itemInfo.icon.ToString().PadLeft(6, '0'));
            // System.Enum.Parse throws if the quality string is not an ItemQuality name, and the
            // remaining rows are not built.
            ItemQuality quality = (ItemQuality)System.Enum.Parse(typeof(ItemQuality), itemCrl.itemInfo.quality);
            frame.color = ItemWd.GetQualityColor(quality);
            count.text = itemCrl.count.ToString();
            // Shows price times tavernDiscount, the same product that BuyItems checks.
            goldText.text = string.Format("{0}", itemCrl.itemInfo.price * TechEffects.tavernDiscount);
            EventTriggerListener.Get(buyBT).onPointerUp.AddListener(
                (PointerEventData eventData) => { OnClickBuyBT(eventData, itemCrl, soldout, buyBT); });
            EventTriggerListener.Get(go).onPointerDown.AddListener(
                (PointerEventData eventData) => { OnClickEquipDown(eventData, itemCrl); });
            EventTriggerListener.Get(go).onPointerUp.AddListener(
                (PointerEventData eventData) => { OnClickEquipUp(eventData); });
        }
    }

    /// <summary>
    /// 从配置中随机取物品放入商店物品列表中
    /// </summary>
    private void GetTavernItems()
    {
        mercenaryList.Clear();
        // Three draws from the level's tavern pool; nothing stops the same ID appearing twice.
        int mercenaryCount = 3;

        ChapterInfo currChapter = Global.instance.currChapterEntity.chapterInfo;

        for (int i = 0; i < mercenaryCount; i++)
        {
            int itemID = 0;
            // A game level outside the three cases leaves itemID at 0.
            switch (GameMgr.currGameLevel)
            {
                case GameLevel.Low:
                    itemID = currChapter.tavern_low[Global.random.Range(0, currChapter.tavern_low.Length)];
                    break;
                case GameLevel.Middle:
                    itemID = currChapter.tavern_middle[Global.random.Range(0, currChapter.tavern_middle.Length)];
                    break;
                case GameLevel.High:
                    itemID = currChapter.tavern_high[Global.random.Range(0, currChapter.tavern_high.Length)];
                    break;
            }
            ItemInfo itemInfo = ConfigManager.GetItem(itemID);
            // Each entry is a stack of one.
            ItemCrl itemCrl = new ItemCrl(itemInfo, 1);
            mercenaryList.Add(itemCrl);
        }
    }

    private void BuyItems(ItemCrl item, GameObject soldout, GameObject buyBT)
    {
        // Only gold is checked here, and the < test lets an exact balance pay.
        if (MineralMgr.gold < item.itemInfo.price * TechEffects.tavernDiscount)
        {
            MessageMgr.SetTip("源石不足！");
            return;
        }
        // The (int) cast truncates toward zero, so a fractional discounted price is charged
        // rounded down, e.g. 119.5 costs 119.
        MineralMgr.ChangeGold((int)(-item.itemInfo.price * TechEffects.tavernDiscount));
        ItemMgr.GetItem(item.itemInfo.classID, 1);
        MessageMgr.SetTip("购买成功！");
        // The sold-out mark and hidden button keep the row from being bought again until the next
        // CreateTavern rebuilds the rows.
        soldout.SetActive(true);
        buyBT.SetActive(false);
    }


    /// <summary>
    /// 从事件池中随机取出一个ID号
    /// </summary>
    private int GetRandomInt(int[] itemArray)
    {
        // Picks one ID using a Global.random index over the array's full length; GetAdventure,
        // GetBattle and GetTrial all pass their pools through here.
        return itemArray[Global.random.Range(0, itemArray.Length)];
    }

    public void OpenWd()
    {
        gameObject.SetActive(true);
    }

    public void CloseWd()
    {
        gameObject.SetActive(false);
    }

    private void OnClickBuyBT(PointerEventData eventData, ItemCrl itemCrl, GameObject soldout, GameObject buyBT)
    {
        BuyItems(itemCrl, soldout, buyBT);
    }

    private void OnClickMask(PointerEventData eventData)
    {
        CloseWd();
    }

    private EventInfo GetAdventure()
    {
        // Looks the chapter up again through ConfigManager by the current chapter's classID, then
        // takes the adventure pool for the game level.
        ChapterInfo currChapter = ConfigManager.GetChapter(Global.instance.currChapterEntity.chapterInfo.classID);
        int[] adventurePool = null;
        switch (GameMgr.currGameLevel)
        {
            case GameLevel.Low:
                adventurePool = currChapter.adventure_low;
                break;
            case GameLevel.Middle:
                adventurePool = currChapter.adventure_middle;
                break;
            case GameLevel.High:
                adventurePool = currChapter.adventure_high;
                break;
        }
        return ConfigManager.GetEvent(GetRandomInt(adventurePool));
    }

    private EventInfo GetBattle()
    {
        // Same lookup as GetAdventure, but uses the battle pools.
        ChapterInfo currChapter = ConfigManager.GetChapter(Global.instance.currChapterEntity.chapterInfo.classID);
        int[] battlePool = null;
        switch (GameMgr.currGameLevel)
        {
            case GameLevel.Low:
                battlePool = currChapter.battle_low;
                break;
            case GameLevel.Middle:
                battlePool = currChapter.battle_middle;
                break;
            case GameLevel.High:
                battlePool = currChapter.battle_high;
                break;
        }
        return ConfigManager.GetEvent(GetRandomInt(battlePool));
    }

    private EventInfo GetTrial()
    {
        // Same lookup again, using the trial pools.
        ChapterInfo currChapter = ConfigManager.GetChapter(Global.instance.currChapterEntity.chapterInfo.classID);
        int[] trialPool = null;
        switch (GameMgr.currGameLevel)
        {
            case GameLevel.Low:
                trialPool = currChapter.trial_low;
                break;
            case GameLevel.Middle:
                trialPool = currChapter.trial_middle;
                break;
            case GameLevel.High:
                trialPool = currChapter.trial_high;
                break;
        }
        return ConfigManager.GetEvent(GetRandomInt(trialPool));
    }

    /// <summary>
    /// Button 1 costs cost1 and opens a battle event; button 2 opens a trial for cost2, and button
    /// 3 opens an adventure for cost3.
    /// </summary>
    private void OnClickButton1(PointerEventData eventData)
    {
        if (MineralMgr.tech < cost1)
        {
            MessageMgr.SetTip("研究点数不足！");
            return;
        }
        // The panel is built before the points are taken, and the charge is not returned if the
        // player gives up.
        CreatEvent(GetBattle());
        MineralMgr.ChangeTech(-cost1);
    }

    private void OnClickButton2(PointerEventData eventData)
    {
        if (MineralMgr.tech < cost2)
        {
            MessageMgr.SetTip("研究点数不足！");
            return;
        }
        CreatEvent(GetTrial());
        MineralMgr.ChangeTech(-cost2);
    }

    private void OnClickButton3(PointerEventData eventData)
    {
        if(MineralMgr.tech < cost3)
        {
            MessageMgr.SetTip("研究点数不足！");
            return;
        }
        CreatEvent(GetAdventure());
        MineralMgr.ChangeTech(-cost3);
    }
    private void OnClickEquipDown(PointerEventData eventData, ItemCrl itemCrl)
    {
        UIMgr.ShowItemInfo(itemCrl);
    }

    private void OnClickEquipUp(PointerEventData eventData)
    {
        UIMgr.HideItemInfo();
    }

    private void OnClickConfirmBT(PointerEventData eventData, EventInfo eventInfo)
    {
        // The event takes effect only here; the panel is then hidden and LockBG shown until the
        // next CreateTavern.
        EventMgr.EventTakeEffect(eventInfo);
        m_EventSample.SetActive(false);
        m_LockBG.SetActive(true);
    }

    private void OnClickGiveUpBT(PointerEventData eventData)
    {
        // Giving up only hides the panel, so the research points spent to open it stay spent.
        m_EventSample.SetActive(false);
    }
}
