/*
 * Runs two card-picking windows, one for events and one for graces. Awake looks up every window,
 * layout and template object through the DataAdapter on the same GameObject. Start subscribes the
 * two open handlers to the EventSystem and at once sends OpenGraceWd, so the grace check runs as
 * the scene starts. Opening a window clones a sample card for each EventInfo into its layout. A
 * card's confirm button applies that entry through EventMgr or GraceEffects, hides the window and
 * deletes the cloned cards. Reward items on cards show an info popup while pressed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class EventWd : MonoBehaviour
{
    private DataAdapter m_Adapter;
    /// <summary>
    /// Static so that OpenShopWd and OpenTavernWd work without an instance; they stay null until an
    /// EventWd has run Awake, and each later Awake overwrites them.
    /// </summary>
    private static GameObject m_ShopWd;
    private static GameObject m_TavernWd;
    private GameObject m_SelectEventWd;
    private Transform m_EventLayout;
    private GameObject m_EventSample;
    private GameObject m_GraceWd;
    private Transform m_GraceLayout;
    private GameObject m_GraceSample;

    void Awake()
    {
        m_Adapter = GetComponent<DataAdapter>();
        m_ShopWd = m_Adapter.FindGameObject("ShopWd");
        m_TavernWd = m_Adapter.FindGameObject("TavernWd");
        m_SelectEventWd = m_Adapter.FindGameObject("SelectEventWd");
        m_EventLayout = m_Adapter.FindGameObject("EventLayout").transform;
        m_EventSample = m_Adapter.FindGameObject("EventSample");
        m_GraceWd = m_Adapter.FindGameObject("GraceWd");
        m_GraceLayout = m_Adapter.FindGameObject("GraceLayout").transform;
        m_GraceSample = m_Adapter.FindGameObject("GraceSample");
    }

    void Start()
    {
        EventSystem.SubscribeToEvent(EventID.OpenEventWd, OpenEventWd);
        EventSystem.SubscribeToEvent(EventID.OpenGraceWd, OpenGraceWd);
        // Sent only after the subscription above, so this instance's own handler is registered
        // when the event is raised.
        EventSystem.Send(EventID.OpenGraceWd);
    }

    void OnDestroy()
    {
        // Removes the handlers so later sends do not reach this destroyed component.
        EventSystem.UnsubscribeFromEvent(EventID.OpenEventWd, OpenEventWd);
        EventSystem.UnsubscribeFromEvent(EventID.OpenGraceWd, OpenGraceWd);
    }

    private void OpenEventWd(EventID type, params object[] cookies)
    {
        m_SelectEventWd.SetActive(true);
        // Cards are only added here; the layout is emptied when a card is confirmed in
        // OnClickConfirmBT.
        for (int i = 0; i < EventMgr.EventList.Count; i++)
        {
            CreateEvent(EventMgr.EventList[i]);
        }
    }

    private void OpenGraceWd(EventID type, params object[] cookies)
    {
        // Only rounds ending in 1 or 6 pass this check. Round 11 gives (11-1)%10 = 0, round 16
        // gives (16-6)%10 = 0, and round 3 gives 2 and 7, so it returns. Round 0 gives -1 and -6,
        // so it also returns.
        if ((GameMgr.roundCounts - 1) % 10 != 0 && (GameMgr.roundCounts - 6) % 10 != 0)
        {
            return;
        }
        // Buffs are reset on each qualifying round before the new list is fetched. If the list
        // comes back empty, the window stays active with no cards.
        GraceEffects.ResetBuff();
        m_GraceWd.SetActive(true);
        List<EventInfo> graceEventList = new List<EventInfo>();
        // A round ending in 1 passes false to AddGrace and a round ending in 6 passes true.
        if ((GameMgr.roundCounts - 1) % 10 == 0)
        {
            graceEventList = EventMgr.AddGrace(false);
        }
        else if ((GameMgr.roundCounts - 6) % 10 == 0)
        {
            graceEventList = EventMgr.AddGrace(true);
        }
        if (graceEventList.Count < 1)
        {
            return;
        }
        for (int i = 0; i < graceEventList.Count; i++)
        {
            CreateGrace(graceEventList[i]);
        }
    }

    private void CreateEvent(EventInfo eventInfo)
    {
        // The clone copies the sample's active state, so it is switched on explicitly.
        GameObject eventObj = Instantiate(m_EventSample, m_EventLayout);
        eventObj.SetActive(true);
        DataAdapter eventAdapter = eventObj.GetComponent<DataAdapter>();
        Transform itemLayout = eventAdapter.FindGameObject("LayOutGroup").transform;
        Text eventDesc = eventAdapter.FindComponent<Text>("EventDesc");
        Text titleText = eventAdapter.FindComponent<Text>("TitleText");
        GameObject confirmBT = eventAdapter.FindGameObject("ComfirmBT");
        GameObject itemObj = eventAdapter.FindGameObject("Item");
        Text typeText = eventAdapter.FindComponent<Text>("TypeText");
        Text dropDesc = eventAdapter.FindComponent<Text>("DropDesc");

        titleText.text = eventInfo.name;
        typeText.text = ShowEventType(eventInfo.type);
        // A "reward" card shows one icon per reward id in place of text. Every other type shows
        // its description and drop description.
        if (eventInfo.type == "reward")
        {
            eventDesc.gameObject.SetActive(false);
            itemLayout.gameObject.SetActive(true);
            dropDesc.gameObject.SetActive(false);
            for (int i = 0; i < eventInfo.reward.Length; i++)
            {
                CreateItem(eventInfo.reward[i], itemObj, itemLayout);
            }
        }
        else
        {
            eventDesc.gameObject.SetActive(true);
            itemLayout.gameObject.SetActive(false);
            dropDesc.gameObject.SetActive(true);
            eventDesc.text = eventInfo.desc;
            dropDesc.text = eventInfo.dropDesc;
        }

        // The lambda captures this card's eventInfo, so each button confirms its own entry.
        EventTriggerListener.Get(confirmBT).onPointerUp.AddListener((PointerEventData eventData) =>
        {
            OnClickConfirmBT(eventData, eventInfo);
        });
    }

    private void CreateGrace(EventInfo eventInfo)
    {
        GameObject eventObj = Instantiate(m_GraceSample, m_GraceLayout);
        eventObj.SetActive(true);
        DataAdapter eventAdapter = eventObj.GetComponent<DataAdapter>();
        Transform itemLayout = eventAdapter.FindGameObject("LayOutGroup").transform;
        Text eventDesc = eventAdapter.FindComponent<Text>("EventDesc");
        Text titleText = eventAdapter.FindComponent<Text>("TitleText");
        GameObject confirmBT = eventAdapter.FindGameObject("ComfirmBT");
        GameObject itemObj = eventAdapter.FindGameObject("Item");

        titleText.text = eventInfo.name;
        // An "itemGrace" card shows item icons. Any other grace shows its description in green.
        if (eventInfo.type == "itemGrace")
        {
            eventDesc.gameObject.SetActive(false);
            itemLayout.gameObject.SetActive(true);
            for (int i = 0; i < eventInfo.reward.Length; i++)
            {
                CreateItem(eventInfo.reward[i], itemObj, itemLayout);
            }
        }
        else
        {
            eventDesc.gameObject.SetActive(true);
            itemLayout.gameObject.SetActive(false);
            eventDesc.text = eventInfo.desc;
            eventDesc.color = Color.green;
        }

        EventTriggerListener.Get(confirmBT).onPointerUp.AddListener((PointerEventData eventData) =>
        {
            OnClickGraceBT(eventData, eventInfo);
        });
    }

    /// <summary>
    /// Maps an event type to a colour-tagged rich-text label for the type field. An unlisted type
    /// returns an empty string.
    /// </summary>
    public static string ShowEventType(string type)
    {
        string typeStr = string.Empty;
        switch (type)
        {
            case "reward":
                typeStr = "<color=yellow>奖励</color>";
                break;
            case "adventure":
                typeStr = "<color=green>奇遇</color>";
                break;
            case "battle":
                typeStr = "<color=red>战役</color>";
                break;
            case "trial":
                typeStr = "<color=blue>试炼</color>";
                break;
        }
        return typeStr;
    }

    private void CreateItem(int key, GameObject itemSample, Transform parent)
    {
        // The key is looked up in ConfigManager, and the shown count is always 1.
        ItemInfo itemInfo = ConfigManager.GetItem(key);
        ItemCrl item = new ItemCrl(itemInfo, 1);
        GameObject go = Instantiate(itemSample, parent);
        go.SetActive(true);
        DataAdapter adapter = go.GetComponent<DataAdapter>();
        Image icon = adapter.FindComponent<Image>("Icon");
        Image frame = adapter.FindComponent<Image>("Frame");
        Text countText = adapter.FindComponent<Text>("CountText");
        // The sprite name is the icon number padded to six digits with leading zeros, so icon 123
        // becomes "000123".
        icon.sprite = UIMgr.ItemSprite.GetSprite(item.itemInfo.icon.ToString().PadLeft(6, '0'));
        // Enum.Parse is case-sensitive and throws if the quality string matches no ItemQuality
        // name.
        ItemQuality qulity = (ItemQuality)Enum.Parse(typeof(ItemQuality), item.itemInfo.quality);
        frame.color = ItemWd.GetQualityColor(qulity);
        countText.text = item.count.ToString();

        // The item info stays shown while the pointer is held down on the icon and is hidden on
        // release.
        EventTriggerListener.Get(go).onPointerDown.AddListener((PointerEventData eventData) =>
        {
            OnClickEquipDown(eventData, item);
        });
        EventTriggerListener.Get(go).onPointerUp.AddListener((PointerEventData eventData) =>
        {
            OnClickEquipUp(eventData);
        });
    }

    public static void OpenShopWd()
    {
        m_ShopWd.SetActive(true);
    }
    public static void OpenTavernWd()
    {
        m_TavernWd.SetActive(true);
    }

    void OnClickConfirmBT(PointerEventData eventData, EventInfo eventInfo)
    {
        // The effect is applied first. Hiding the window and deleting the cards afterwards leaves
        // the layout empty for the next OpenEventWd.
        EventMgr.EventTakeEffect(eventInfo);
        m_SelectEventWd.SetActive(false);
        PublicFuction.DeleteChildrens(m_EventLayout);
    }

    void OnClickGraceBT(PointerEventData eventData, EventInfo eventInfo)
    {
        // Mirrors OnClickConfirmBT for graces, clearing the grace layout so a later opening starts
        // without old cards.
        GraceEffects.EventTakeEffect(eventInfo);
        m_GraceWd.SetActive(false);
        PublicFuction.DeleteChildrens(m_GraceLayout);
    }

    void OnClickEquipDown(PointerEventData eventData, ItemCrl itemCrl)
    {
        UIMgr.ShowItemInfo(itemCrl);
    }

    void OnClickEquipUp(PointerEventData eventData)
    {
        UIMgr.HideItemInfo();
    }
}
