/*
 * Provides static toast tips and a reminder window that any code can call. Awake stores the
 * widgets in static fields, so SetTip and SetRemind work only after an instance has awoken. SetTip
 * keeps at most MAX_COUNT messages and writes them into a fixed pool of tip objects. It also
 * restarts a one-shot timer; when the timer fires, the tip layout is hidden and the message list
 * is cleared. SetRemind fills and shows the reminder window, and CloseRemindWd hides it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

public class MessageMgr : MonoBehaviour
{

    /// <summary>
    /// This value also sets the size of the tip object pool. At 1, each new tip replaces the one
    /// currently shown.
    /// </summary>
    private const int MAX_COUNT = 1;//最大显示数量
    /// <summary>
    /// This is passed to Timer.StartOnce as the lifetime of a tip.
    /// </summary>
    private const int DURATION = 2;//消失时间
    private static SpriteAtlas ExploreIconSprite;
    private static RectTransform m_TipParent;//Tip父节点
    private static GameObject m_TipPrefab;//Tip预制
    private static GameObject[] m_TipObjs;//Tip对象们
    private static List<string> m_Contents;//内容
    private static Timer.TimerObject m_TimerObj;//定时器

    private static DataAdapter m_Adapter;

    private static GameObject m_RemindWd;

    private static Text m_RemindText;

    private static Text m_TitleText;

    private static Image m_Icon;
    // Use this for initialization
    void Awake()
    {
        ExploreIconSprite = GetComponent<SpriteAtlas>();
        m_Adapter = GetComponent<DataAdapter>();

        m_Contents = new List<string>();

        m_TipParent = m_Adapter.FindComponent<RectTransform>("Layout");
        m_TipPrefab = m_Adapter.FindGameObject("Content");
        m_RemindWd = m_Adapter.FindGameObject("RemindWd");
        m_RemindText = m_Adapter.FindComponent<Text>("RemindText");
        m_TitleText = m_Adapter.FindComponent<Text>("TitleText");
        m_Icon = m_Adapter.FindComponent<Image>("Icon");

        // The chapter icon is set only when a current chapter exists; otherwise the icon keeps its
        // existing sprite.
        if (Global.instance.currChapterEntity != null)
            m_Icon.sprite = ExploreIconSprite.GetSprite(Global.instance.currChapterEntity.chapterInfo.icon.ToString());
        // The pool is created once here and reused by every SetTip call.
        m_TipObjs = new GameObject[MAX_COUNT];
        for (int i = 0; i < m_TipObjs.Length; i++)
        {
            m_TipObjs[i] = Instantiate(m_TipPrefab, m_TipParent, false);
        }
    }

    void OnDestroy()
    {
        m_TimerObj = null;
    }

    public static void SetTip(string content)
    {
        m_TipParent.gameObject.SetActive(true);
        // When the list is full, the oldest message is dropped. With MAX_COUNT 1, a list holding
        // [A] becomes [B] after tip B arrives.
        if (m_Contents.Count >= MAX_COUNT)
        {
            m_Contents.RemoveAt(0);
        }
        m_Contents.Add(content);
        for (int i = 0; i < m_TipObjs.Length; i++)
        {
            GameObject tipObj = m_TipObjs[i];
            // Pool objects beyond the number of messages are hidden.
            if (i >= m_Contents.Count)
            {
                tipObj.SetActive(false);
            }
            else
            {
                tipObj.SetActive(true);
                tipObj.transform.Find("MessageText").GetComponent<Text>().text = m_Contents[i];
            }
        }
        // The pending timer is stopped so the newest tip gets a full DURATION instead of vanishing
        // at an earlier tip's deadline.
        if (m_TimerObj != null)
        {
            Timer.Stop(m_TimerObj);
        }
        m_TimerObj = Timer.StartOnce("CommonTipWindow", DURATION, delegate (System.Object userdata)
        {
            OnTimeout();
        }, null);
    }

    private static void OnTimeout()
    {
        m_TipParent.gameObject.SetActive(false);
        m_Contents.Clear();
        // The handle is cleared so the next SetTip does not try to stop a timer that has already
        // finished.
        m_TimerObj = null;
    }

    public static void SetRemind(string title , string content)
    {
        m_RemindWd.SetActive(true);
        m_RemindText.text = content;
        m_TitleText.text = title;
        m_TitleText.color = Color.yellow;
    }

    public void CloseRemindWd()
    {
        m_RemindWd.SetActive(false);
    }

}
