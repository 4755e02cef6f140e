/*
 * Runs the between-round flow. ShowEvents reads the round counter, the round type and a roll
 * against eventRate, and from these it either runs the emergency pair, fills EventList and opens
 * the event window, or offers a shop or tavern. EventTakeEffect handles the chosen event: it
 * grants the event's items at once, or it stores the event in currEvent and sets the monster ID
 * and count for the next fight. After the fight, ShowRewards pays the fixed reward tied to
 * currEvent, or a random number of random items when no event is set. Each reward goes into
 * RewardList and also into the inventory through ItemMgr.GetItem. All state is static, and Init
 * must run first because the lists are null until it does.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventMgr
{
    /// <summary>
    /// 冒险或奇遇后的奖励列表
    /// </summary>
    public static List<ItemCrl> RewardList;
    /// <summary>
    /// 奇遇列表
    /// </summary>
    public static List<EventInfo> EventList;
    /// <summary>
    /// 当前奇遇
    /// </summary>
    public static EventInfo currEvent;
    /// <summary>
    /// 试炼是否失败
    /// </summary>
    public static bool isTrialFailed;
    /// <summary>
    /// 奇遇概率，用来降低奇遇的概率
    /// </summary>
    public static int eventRate;
    /// <summary>
    /// 是否是奇遇界面,4种界面会交替出现："冒险界面"、“奇遇界面”、“酒馆界面“、”集市界面“
    /// 前两种界面在一开始进行随机
    /// </summary>
    private static bool isEvent;

    /// <summary>
    /// 初始化。再开始游戏时，会调用
    /// </summary>
    public static void Init()
    {
        // Both lists start empty. AddReward, AddEventReward and AddRandomReward merge entries into
        // RewardList by item classID, so the list must exist before ShowRewards runs.
        RewardList = new List<ItemCrl>();
        EventList = new List<EventInfo>();
        currEvent = null;
        isTrialFailed = false;
        // ShowEvents compares a roll of 0 to 99 against this value, so 50 opens the event window
        // on half of the plain rounds.
        eventRate = 50;
        // Starting at true lets AddEvent's first adventure draw go through.
        isEvent = true;
    }

    /// <summary>
    /// 关闭。再游戏结束时，会调用
    /// </summary>
    public static void ShutDown()
    {
        // The lists are set to null here rather than emptied, so Init has to run again before
        // ShowRewards or any Add method is called.
        RewardList = null;
        EventList = null;
        currEvent = null;
        isTrialFailed = false;
        eventRate = 50;
        isEvent = true;
    }

    /// <summary>
    /// 展示事件
    /// </summary>
    public static void ShowEvents()
    {
        // Rounds 0 to 3 get no event, shop, tavern or emergency at all.
        if (GameMgr.roundCounts < 4)
        {
            return;
        }
        // Together the two tests select every multiple of 5 from round 5 onward. For example,
        // round 15 passes through (15 - 5) % 10 == 0. Those rounds run only the emergency pair and
        // skip the event roll entirely.
        if (GameMgr.roundCounts % 10 == 0 || (GameMgr.roundCounts - 5) % 10 == 0)
        {
            EmergencyMgr.IsEmergency();
            EmergencyMgr.DoEmergency();
        }
        else
        {
            int rate = eventRate;
            if ((GameMgr.currRoundType == RoundType.Elite) || (GameMgr.currRoundType == RoundType.Boss))
            {
                // Elite and boss rounds force this round's roll to pass; eventRate stays as it is.
                rate = 100;
            }
            // A roll below the rate opens the event window. Otherwise a shop or tavern may
            // appear, followed by the emergency checks.
            if (Global.random.Range(0, 100) < rate)
            {
                // Two events are requested. When AddEvent picks adventures while isEvent is false,
                // it leaves EventList as it was, so the window then opens over the previous list.
                AddEvent(2);
                EventSystem.Send(EventID.OpenEventWd);
            }
            else
            {
                TavernOrShop();
                // This resets the gate so that AddEvent's next adventure draw is allowed again.
                isEvent = true;
                EmergencyMgr.IsEmergency();
                EmergencyMgr.DoEmergency();
            }
        }
    }

    /// <summary>
    /// 展示奖励
    /// </summary>
    public static void ShowRewards()
    {
        if (currEvent == null)//当没有奇遇时，奖励为物品
        {
            // GetRewardCount can return 0, in which case no item is added.
            AddReward(GetRewardCount());
        }
        else//当有奇遇时，奖励为固定物品
        {
            GetEventReward();
        }

        // The window opens only when RewardList holds an entry. A failed trial or a zero count
        // adds nothing here.
        if (RewardList.Count > 0)
        {
            UIMgr.m_RewardWd.SetActive(true);
        }
    }

    /// <summary>
    /// Applies a chosen event. A "reward" event grants each ID in its reward array once and shows a
    /// tip. Any other type becomes currEvent, so GetEventReward pays it out after the next fight,
    /// and its scriptID sets the monster ID and count for that fight. A scriptID without a case
    /// leaves the previous nextMonsterID and nextMonsterCount in place.
    /// </summary>
    public static void EventTakeEffect(EventInfo eventInfo)
    {
        if (eventInfo.type == "reward")
        {
            for (int i = 0; i < eventInfo.reward.Length; i++)
            {
                ItemMgr.GetItem(eventInfo.reward[i], 1);
            }
            MessageMgr.SetTip("奖励已加入背包！");
        }
        else
        {
            currEvent = eventInfo;
            // GetAdventureEvent fetches its ChapterInfo in the same way and draws from
            // event_middle and event_high. Scripts 302, 303, 312 and 313 pass those arrays, and
            // both adventure arrays, by ref to RemoveArrayElement along with their own ID.
            ChapterInfo chapterInfo = ConfigManager.GetChapter(Global.instance.currChapterEntity.chapterInfo.classID);
            switch (eventInfo.scriptID)
            {
                case 302:
                    GameMgr.nextMonsterID = 3001;
                    GameMgr.nextMonsterCount = 1;
                    PublicFuction.RemoveArrayElement(ref chapterInfo.event_middle, 302);
                    PublicFuction.RemoveArrayElement(ref chapterInfo.event_high, 302);
                    PublicFuction.RemoveArrayElement(ref chapterInfo.adventure_middle, 302);
                    PublicFuction.RemoveArrayElement(ref chapterInfo.adventure_high, 302);
                    break;
                case 303:
                    GameMgr.nextMonsterID = 3001;
                    GameMgr.nextMonsterCount = 1;
                    PublicFuction.RemoveArrayElement(ref chapterInfo.event_middle, 303);
                    PublicFuction.RemoveArrayElement(ref chapterInfo.event_high, 303);
                    PublicFuction.RemoveArrayElement(ref chapterInfo.adventure_middle, 303);
                    PublicFuction.RemoveArrayElement(ref chapterInfo.adventure_high, 303);
                    break;
                case 304:
                    GameMgr.nextMonsterID = 5001;
                    GameMgr.nextMonsterCount = 30;
                    break;
                case 305:
                    GameMgr.nextMonsterID = 5002;
                    GameMgr.nextMonsterCount = 8;
                    break;
                case 306:
                    GameMgr.nextMonsterID = 5003;
                    GameMgr.nextMonsterCount = 8;
                    break;
                case 307:
                    GameMgr.nextMonsterID = 5004;
                    GameMgr.nextMonsterCount = 1;
                    break;
                case 308:
                    GameMgr.nextMonsterID = 2001;
                    GameMgr.nextMonsterCount = 20;
                    break;
                case 309:
                    GameMgr.nextMonsterID = 2001;
                    GameMgr.nextMonsterCount = 30;
                    break;
                case 310:
                    GameMgr.nextMonsterID = 2010;
                    GameMgr.nextMonsterCount = 20;
                    break;
                case 311:
                    GameMgr.nextMonsterID = 2010;
                    GameMgr.nextMonsterCount = 30;
                    break;
                case 312:
                    GameMgr.nextMonsterID = 2011;
                    GameMgr.nextMonsterCount = 20;
                    PublicFuction.RemoveArrayElement(ref chapterInfo.event_middle, 312);
                    PublicFuction.RemoveArrayElement(ref chapterInfo.event_high, 312);
                    PublicFuction.RemoveArrayElement(ref chapterInfo.adventure_middle, 312);
                    PublicFuction.RemoveArrayElement(ref chapterInfo.adventure_high, 312);
                    break;
                case 313:
                    GameMgr.nextMonsterID = 2009;
                    GameMgr.nextMonsterCount = 20;
                    PublicFuction.RemoveArrayElement(ref chapterInfo.event_middle, 313);
                    PublicFuction.RemoveArrayElement(ref chapterInfo.event_high, 313);
                    PublicFuction.RemoveArrayElement(ref chapterInfo.adventure_middle, 313);
                    PublicFuction.RemoveArrayElement(ref chapterInfo.adventure_high, 313);
                    break;
                case 401://与马头男怪兽交战
                    GameMgr.nextMonsterID = 2003;
                    GameMgr.nextMonsterCount = 16;
                    break;
                case 402:
                    GameMgr.nextMonsterID = 2003;
                    GameMgr.nextMonsterCount = 28;
                    break;
                case 403:
                    GameMgr.nextMonsterID = 2007;
                    GameMgr.nextMonsterCount = 40;
                    break;
                case 404:
                    GameMgr.nextMonsterID = 3002;
                    GameMgr.nextMonsterCount = 6;
                    break;
                case 405:
                    GameMgr.nextMonsterID = 3002;
                    GameMgr.nextMonsterCount = 10;
                    break;
                case 406:
                    GameMgr.nextMonsterID = 3002;
                    GameMgr.nextMonsterCount = 12;
                    break;
                case 407:
                    GameMgr.nextMonsterID = 2007;
                    GameMgr.nextMonsterCount = 16;
                    break;
                case 408:
                    GameMgr.nextMonsterID = 2007;
                    GameMgr.nextMonsterCount = 28;
                    break;
                case 409:
                    GameMgr.nextMonsterID = 2007;
                    GameMgr.nextMonsterCount = 40;
                    break;
                case 410:
                    GameMgr.nextMonsterID = 2008;
                    GameMgr.nextMonsterCount = 16;
                    break;
                case 411:
                    GameMgr.nextMonsterID = 2008;
                    GameMgr.nextMonsterCount = 28;
                    break;
                case 412:
                    GameMgr.nextMonsterID = 2008;
                    GameMgr.nextMonsterCount = 40;
                    break;
                case 413:
                    GameMgr.nextMonsterID = 2007;
                    GameMgr.nextMonsterCount = 16;
                    break;
                case 414:
                    GameMgr.nextMonsterID = 2007;
                    GameMgr.nextMonsterCount = 28;
                    break;
                case 415:
                    GameMgr.nextMonsterID = 2007;
                    GameMgr.nextMonsterCount = 40;
                    break;
                case 501:
                    GameMgr.nextMonsterID = 6001;
                    GameMgr.nextMonsterCount = 3;
                    break;
                case 502:
                    GameMgr.nextMonsterID = 6001;
                    GameMgr.nextMonsterCount = 4;
                    break;
                case 503:
                    GameMgr.nextMonsterID = 6002;
                    GameMgr.nextMonsterCount = 2;
                    break;
                case 504:
                    GameMgr.nextMonsterID = 6002;
                    GameMgr.nextMonsterCount = 3;
                    break;
                case 505:
                    GameMgr.nextMonsterID = 6007;
                    GameMgr.nextMonsterCount = 2;
                    break;
                case 506:
                    GameMgr.nextMonsterID = 6007;
                    GameMgr.nextMonsterCount = 3;
                    break;
                case 507:
                    GameMgr.nextMonsterID = 6003;
                    GameMgr.nextMonsterCount = 3;
                    break;
                case 508:
                    GameMgr.nextMonsterID = 6003;
                    GameMgr.nextMonsterCount = 4;
                    break;
            }
            // This step and the tip run for every non-reward event, whether or not its scriptID
            // matched a case.
            RemindTips.RefreshRoundCountText();
            MessageMgr.SetTip("下次战斗将进入事件！");
        }
    }

    /// <summary>
    /// 当有奇遇时，获得奇遇奖励
    /// </summary>
    public static void GetEventReward()
    {
        // After a failed trial, neither the reward nor the achievement progress is granted.
        if (isTrialFailed)
        {
            return;
        }
        // currEvent must be non-null; ShowRewards calls this only when it is. Progress is recorded
        // before the switch, so scripts with no reward case, such as 304, still count as finished.
        AchievementMgr.instance.FinishProgress(AchievementCondition.FinishEvent, currEvent.classID);
        switch (currEvent.scriptID)
        {
            //事件类型
            case 302:
                // Fixed rewards go through AddEventReward as one entry. For example, 309 adds item
                // 111 with a count of 2 in a single call.
                AddEventReward(105, 1);
                break;
            case 303:
                AddEventReward(106, 1);
                break;
            case 305:
                AddEventReward(101, 2);
                break;
            case 306:
                AddEventReward(102, 2);
                break;
            case 307:
                AddEventReward(103, 1);
                break;
            case 308:
                AddEventReward(111, 1);
                break;
            case 309:
                AddEventReward(111, 2);
                break;
            case 310:
                AddEventReward(112, 1);
                break;
            case 311:
                AddEventReward(112, 2);
                break;
            case 312:
                AddEventReward(114, 1);
                break;
            case 313:
                AddEventReward(115, 1);
                break;
            //遭遇类型
            case 401://与马头男怪兽交战
                // AddRandomReward draws count times with repeats allowed. With keys401 and a count
                // of 2, both draws can land on the same ID, which then becomes one entry with a
                // count of 2.
                int[] keys401 = { 1, 4 };
                AddRandomReward(keys401, 2);
                break;
            case 402://穿过密林
                int[] keys402 = { 2, 5 };
                AddRandomReward(keys402, 2);
                break;
            case 403://伞菇魔药
                int[] keys403 = { 3, 6 };
                AddRandomReward(keys403, 2);
                break;
            case 404://抵御凶贼
                int[] keys404 = { 1001, 1004 };
                AddRandomReward(keys404, 2);
                break;
            case 405://防御兽灾
                int[] keys405 = { 1002, 1005 };
                AddRandomReward(keys405, 2);
                break;
            case 406://妖魔入侵
                int[] keys406 = { 1003, 1006 };
                AddRandomReward(keys406, 2);
                break;
            case 407://天空入侵
                // Scripts 407 to 409 share the same first four keys and differ only in the last
                // key and in the number of draws: 2, 3 and 4.
                int[] keys407 = { 15, 16, 17, 18, 1007 };
                AddRandomReward(keys407, 2);
                break;
            case 408://英雄忠诚
                int[] keys408 = { 15, 16, 17, 18, 1008 };
                AddRandomReward(keys408, 3);
                break;
            case 409://血之暗影
                int[] keys409 = { 15, 16, 17, 18, 1009 };
                AddRandomReward(keys409, 4);
                break;
            case 410://教堂
                int[] keys410 = { 107, 109 };
                AddRandomReward(keys410, 2);
                break;
            case 411://法术恶狼
                int[] keys411 = { 107, 108, 109 };
                AddRandomReward(keys411, 2);
                break;
            case 412://世界树
                int[] keys412 = { 107, 108, 109 };
                AddRandomReward(keys412, 3);
                break;
            case 413://巨单纯怪兽
                int[] keys413 = { 1010, 1011, 1012 };
                AddRandomReward(keys413, 1);
                break;
            case 414://死气之祸
                int[] keys414 = { 1010, 1011, 1012 };
                AddRandomReward(keys414, 2);
                break;
            case 415://三大神兽
                int[] keys415 = { 1010, 1011, 1012 };
                AddRandomReward(keys415, 3);
                break;
            //试炼类型
            case 501:// 洛离侦查任务
                // Each trial script draws exactly one item from a pool of eight or nine IDs.
                int[] keys501 = { 2002, 2004, 2022, 2025, 2027, 5002, 5004,5022,5024 };
                AddRandomReward(keys501, 1);
                break;
            case 502://终极审判
                int[] keys502 = { 2003, 2005, 2023, 2026, 2028, 5003, 5005, 5023, 5025 };
                AddRandomReward(keys502, 1);
                break;
            case 503://无畏勇气
                int[] keys503 = { 3002, 3004, 3022, 3024, 3026, 4002, 4004, 4022, 4024 };
                AddRandomReward(keys503, 1);
                break;
            case 504://绝望挣扎
                int[] keys504 = { 3003, 3005, 3023, 3025, 3027, 4003,4005,4023,4025 };
                AddRandomReward(keys504, 1);
                break;
            case 505://他我交织
                int[] keys505 = { 6001, 6003, 6005, 6007, 7001, 7003, 7005, 7007 };
                AddRandomReward(keys505, 1);
                break;
            case 506://欲念波动
                int[] keys506 = { 6002, 6004, 6006, 6008, 7002, 7004, 7006, 7008 };
                AddRandomReward(keys506, 1);
                break;
            case 507://成长蓝图
                int[] keys507 = { 10,11,12,13,14,7,8 };
                AddRandomReward(keys507, 2);
                break;
            case 508://军团编辑
                int[] keys508 = { 10, 11, 12, 13, 14, 8, 9 };
                AddRandomReward(keys508, 3);
                break;
        }
    }

    /// <summary>
    /// 打开获得金钱及科技点数的奇遇界面
    /// </summary>
    public static void TavernOrShop()
    {
        if (GameMgr.currGameLevel == GameLevel.Low)//简单完全没有这个奇遇
        {
            return;
        }

        // The rate is a percentage chance. Middle gives 40, and High or any other non-Low level
        // gives 60.
        int rate;
        if (GameMgr.currGameLevel == GameLevel.Middle)
        {
            rate = 40;
        }
        else
        {
            rate = 60;
        }
        int roll = Global.random.Range(0, 100);

        //如果此时摇色子的度数小于酒馆或商店的概率，才会是酒馆或商店
        if (roll >= rate)
        {
            return;
        }

        // Once a stall is chosen, shop and tavern have even odds: a shopRoll of 0 to 49 gives the
        // shop and 50 to 99 gives the tavern.
        int rateTP = 50;
        int shopRoll = Global.random.Range(0, 100);
        if (shopRoll < rateTP)
        {
            // Each branch opens its window, shows its button and sends the event that fills the
            // stall.
            EventWd.OpenShopWd();
            UIMgr.m_ShopBT.SetActive(true);
            EventSystem.Send(EventID.CreateShopItems);
        }
        else
        {
            EventWd.OpenTavernWd();
            UIMgr.m_TavernBT.SetActive(true);
            EventSystem.Send(EventID.CreateTavern);
        }
    }

    /// <summary>
    /// 添加事件
    /// </summary>
    /// <param name="count"></param>
    private static void AddEvent(int count)
    {
        // A roll below 60 picks reward events. That branch also tries TavernOrShop and reopens the
        // adventure gate.
        int rateED = 60;
        int roll = Global.random.Range(0, 100);
        bool isReward = roll < rateED;
        if (isReward)
        {
            EventList = GetRewardEvent(count);
            TavernOrShop();
            isEvent = true;
        }
        else
        {
            // Adventure events are drawn only while isEvent is true, and drawing them closes the
            // gate. If a second adventure roll comes before ShowEvents' stall branch or a reward
            // roll sets isEvent back to true, EventList is left unchanged.
            if (isEvent)
            {
                EventList = GetAdventureEvent(count);
                isEvent = false;
            }
        }
    }

    /// <summary>
    /// 神恩，0神恩事件事各种物品加成；1神恩为各种buff，且buff加成高于其他层
    /// </summary>
    /// <param name="isBuff"></param>
    public static List<EventInfo> AddGrace(bool isBuff)
    {
        // The starting arrays are replaced by the draws below and only fix the declared types.
        int[] keys = new int[3];
        List<EventInfo> eventInfods = new List<EventInfo>();
        ChapterInfo chapterInfo = Global.instance.currChapterEntity.chapterInfo;
        int randomP0 = 60;
        int random = Global.random.Range(0, 100);
        // A roll below 60 gives one item grace plus two from the second pool; otherwise the split
        // is two plus one, so three events are always returned. isBuff chooses whether the second
        // pool is Grace_Buff or Grace_Prop.
        int counts = random < randomP0 ? 1 : 2;
        int[] keysItems = new int[counts];
        int[] keysBuffs = new int[3 - counts];
        if (isBuff)
        {
            keysItems = Global.random.NoRepeatRange(chapterInfo.Grace_Item, counts);
            keysBuffs = Global.random.NoRepeatRange(chapterInfo.Grace_Buff, 3 - counts);
        }
        else
        {
            keysItems = Global.random.NoRepeatRange(chapterInfo.Grace_Item, counts);
            keysBuffs = Global.random.NoRepeatRange(chapterInfo.Grace_Prop, 3 - counts);
        }
        // Item graces come first in the combined array, and ConfigManager.GetEvent then turns the
        // keys into EventInfo entries in that order.
        keys = PublicFuction.CombineArray(keysItems, keysBuffs);
        
        for (int i = 0; i < keys.Length; i++)
        {
            eventInfods.Add(ConfigManager.GetEvent(keys[i]));
        }
        return eventInfods;
    }

    /// <summary>
    /// Low level draws from battle_low, while Middle and High draw from event_middle and
    /// event_high. Unlike GetRewardEvent, the ChapterInfo here is fetched through
    /// ConfigManager.GetChapter.
    /// </summary>
    private static List<EventInfo> GetAdventureEvent(int count)
    {
        List<EventInfo> eventInfods = new List<EventInfo>();
        ChapterInfo chapterInfo = ConfigManager.GetChapter(Global.instance.currChapterEntity.chapterInfo.classID);
        int[] keys = new int[count];
        switch (GameMgr.currGameLevel)
        {
            case GameLevel.Low:
                keys = Global.random.NoRepeatRange(chapterInfo.battle_low, count);
                break;
            case GameLevel.Middle:
                keys = Global.random.NoRepeatRange(chapterInfo.event_middle, count);
                break;
            case GameLevel.High:
                keys = Global.random.NoRepeatRange(chapterInfo.event_high, count);
                break;
        }

        // The loop runs to count rather than keys.Length, so the draw must return at least count
        // IDs.
        for (int i = 0; i < count; i++)
        {
            eventInfods.Add(ConfigManager.GetEvent(keys[i]));
        }
        return eventInfods;
    }

    /// <summary>
    /// Draws count distinct reward-event IDs from the pool that matches the game level, taken from
    /// the current chapter entity's ChapterInfo.
    /// </summary>
    private static List<EventInfo> GetRewardEvent(int count)
    {
        List<EventInfo> eventInfods = new List<EventInfo>();
        ChapterInfo chapterInfo = Global.instance.currChapterEntity.chapterInfo;
        int[] keys = new int[count];
        switch (GameMgr.currGameLevel)
        {
            case GameLevel.Low:
                keys = Global.random.NoRepeatRange(chapterInfo.reward_low, count);
                break;
            case GameLevel.Middle:
                keys = Global.random.NoRepeatRange(chapterInfo.reward_middle, count);
                break;
            case GameLevel.High:
                keys = Global.random.NoRepeatRange(chapterInfo.reward_high, count);
                break;
        }

        for (int i = 0; i < count; i++)
        {
            eventInfods.Add(ConfigManager.GetEvent(keys[i]));
        }
        return eventInfods;
    }

    /// <summary>
    /// Each pass rolls one random item. It either starts a RewardList entry with a count of 1 or
    /// adds 1 to the existing entry for that classID.
    /// </summary>
    private static void AddReward(int count)
    {
        for (int i = 0; i < count; i++)
        {
            ItemCrl item = GetReward();
            if(RewardList.FindIndex(x=>x.itemInfo.classID== item.itemInfo.classID)==-1)
            {
                RewardList.Add(item);
            }
            else
            {
                RewardList.Find(x => x.itemInfo.classID == item.itemInfo.classID).count++;
            }
            // One copy is granted to the inventory on both branches, so the RewardList totals
            // match what the inventory received.
            ItemMgr.GetItem(item.itemInfo.classID, 1);
        }
    }

    /// <summary>
    /// Adds count copies in one step. The new entry is created with count, or the existing entry
    /// grows by count, and the inventory receives the same amount.
    /// </summary>
    public static void AddEventReward(int key,int count)
    {
        ItemInfo itemInfo = ConfigManager.GetItem(key);
        ItemCrl item = new ItemCrl(itemInfo, count);
        if (RewardList.FindIndex(x => x.itemInfo.classID == item.itemInfo.classID) == -1)
        {
            RewardList.Add(item);
        }
        else
        {
            RewardList.Find(x => x.itemInfo.classID == item.itemInfo.classID).count+=count;
        }
        ItemMgr.GetItem(item.itemInfo.classID, count);
    }

    public static void AddRandomReward(int[] keys,int count)
    {
        for(int i=0;i< count; i++)
        {
            // The index falls between 0 and keys.Length - 1, so keys must hold at least one ID.
            int index = Global.random.Range(0, keys.Length);
            int key = keys[index];
            ItemInfo itemInfo = ConfigManager.GetItem(key);
            ItemCrl item = new ItemCrl(itemInfo, 1);
            if (RewardList.FindIndex(x => x.itemInfo.classID == item.itemInfo.classID) == -1)
            {
                RewardList.Add(item);
            }
            else
            {
                RewardList.Find(x => x.itemInfo.classID == item.itemInfo.classID).count++;
            }
            ItemMgr.GetItem(item.itemInfo.classID, 1);
        }
    }

    private static ItemCrl GetReward()
    {
        ItemInfo itemInfo = ConfigManager.GetItem(GetRandomItemId());
        return new ItemCrl(itemInfo, 1);
    }

    /// <summary>
    /// First decides between equipment and item, then picks a tier from 1 to 3, then picks a random
    /// ID from the matching chapter pool.
    /// </summary>
    private static int GetRandomItemId()
    {
        int itemLevel = 1;//得到物品等级
        int itemId = 0;//物品id
        ChapterInfo chapterInfo = Global.instance.currChapterEntity.chapterInfo;

        // A roll of 0 to 19 makes the reward equipment, so about one draw in five is equipment.
        int rateEQ = 20;
        int roll = Global.random.Range(0, 100);
        //确实该物品是装备吗
        bool isEquip = roll < rateEQ;

        //判断是哪个等级
        switch (GameMgr.currGameLevel)
        {
            case GameLevel.Low:
                // On Low, boss rounds force tier 2 and elite rounds keep the rolled tier. On
                // Middle and High, elite forces 2 and boss forces 3. The roll is still made when
                // it is then overridden.
                itemLevel = GetRandomLevel(chapterInfo.low_rate);
                if (GameMgr.currRoundType == RoundType.Boss)
                {
                    itemLevel = 2;
                }
                break;
            case GameLevel.Middle:
                itemLevel = GetRandomLevel(chapterInfo.middle_rate);
                if(GameMgr.currRoundType == RoundType.Elite)
                {
                    itemLevel = 2;
                }
                if(GameMgr.currRoundType == RoundType.Boss)
                {
                    itemLevel = 3;
                }
                break;
            case GameLevel.High:
                itemLevel = GetRandomLevel(chapterInfo.high_rate);
                if (GameMgr.currRoundType == RoundType.Elite)
                {
                    itemLevel = 2;
                }
                if (GameMgr.currRoundType == RoundType.Boss)
                {
                    itemLevel = 3;
                }
                break;
        }

        // GetRandomLevel only returns 1 to 3, so itemId is always taken from one of the six pools.
        switch (itemLevel)
        {
            case 1:
                if (isEquip)
                {
                    itemId = GetRandomInt(chapterInfo.equipment_low);
                }
                else
                {
                    itemId = GetRandomInt(chapterInfo.item_low);
                }
                break;
            case 2:
                if (isEquip)
                {
                    itemId = GetRandomInt(chapterInfo.equipment_middle);
                }
                else
                {
                    itemId = GetRandomInt(chapterInfo.item_middle);
                }
                break;
            case 3:
                if (isEquip)
                {
                    itemId = GetRandomInt(chapterInfo.equipment_high);
                }
                else
                {
                    itemId = GetRandomInt(chapterInfo.item_high);
                }
                break;

        }
        return itemId;
    }

    /// <summary>
    /// 得到数组的随机索引及当前值是数组中的索引
    /// </summary>
    /// <param name="weights"></param>
    /// <returns></returns>
    private static int GetRandomLevel(int[] weights)
    {
        // The weights are cumulative percentages and weights[2] is never read. For example, with
        // {50, 30, 20}, rolls 0-49 give 1, rolls 50-79 give 2, and the rest give 3.
        int roll = Global.random.Range(0, 100);
        if (roll < weights[0])
        {
            return 1;
        }
        else if (roll < weights[0] + weights[1])
        {
            return 2;
        }
        else
        {
            return 3;
        }

    }

    /// <summary>
    /// 从数组中随机取出一个元素
    /// </summary>
    /// <param name="itemArray"></param>
    /// <returns></returns>
    private static int GetRandomInt(int[] itemArray)
    {
        // Each element has an equal chance. An element that appears twice in the array is twice as
        // likely to be picked.
        return itemArray[Global.random.Range(0, itemArray.Length)];
    }

    /// <summary>
    /// RewardCount就是可以显示的宝物有多少个
    /// </summary>
    /// <returns></returns>
    private static int GetRewardCount()
    {
        // The weights are cumulative percentages. By default, rolls 0 to 39 give 0, 40 to 69 give
        // 1, 70 to 89 give 2 and 90 to 99 give 3. weights[3] is never read.
        int rewardCount = 0;
        int[] weights = { 40, 30, 20, 10 };
        if (Global.instance.currChapterEntity.chapterInfo.classID == 3)
        {
            // In chapter classID 3, fewer items tend to come up. For example, a roll of 75 gives 2
            // by default but 1 here, because 75 is below 50 + 30.
            weights = new int[] { 50, 30, 15, 5 };
        }
        int roll = Global.random.Range(0, 100);
        if (roll < weights[0])
        {
            rewardCount = 0;
        }
        else if (roll < weights[0] + weights[1])
        {
            rewardCount = 1;
        }
        else if (roll < weights[0] + weights[1] + weights[2])
        {
            rewardCount = 2;
        }
        else
        {
            rewardCount = 3;
        }
        return rewardCount;
    }
}
