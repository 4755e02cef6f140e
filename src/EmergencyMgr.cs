/*
 * Rolls and runs random events that weaken units. IsEmergency stores an event in currEmergency,
 * and DoEmergency applies it: global buffs during Combat, or ground effects at fixed anchors in
 * Normal state. OnUpdate ticks buff timers and, in Combat, buffs units standing near those
 * effects. CancelEmergency disposes the effects and buffs. All state is static and shared, and
 * Init must run first because it creates the lists and finds the four anchors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EmergencyMgr
{
    /// <summary>
    /// None means no event is pending; DoEmergency, UpdateEmergency and CancelEmergency all return
    /// early on it.
    /// </summary>
    public static EmergencyType currEmergency;

    static List<Buff> m_BuffList;
    /// <summary>
    /// Ground effects placed by Tornado or HPCurse. UpdateEmergency buffs units near each one, and
    /// CancelEmergency disposes them.
    /// </summary>
    static List<Effect> m_EffectList;
    static int m_EmergencyRate;
    /// <summary>
    /// Counts events rolled in the current ten-round window; IsEmergency allows at most 2.
    /// </summary>
    static int m_EmergencyCount;
    public static bool isSandStorm;	//是否在沙尘暴中，若在则y移动速度不受影响。
    public static bool isDefenceCurse;	//是否在防御诅咒状态中，若在则y防御不受影响

    /// <summary>
    /// Anchors for ground effects; DoEmergency uses either Pos1 with Pos3 or Pos2 with Pos4.
    /// </summary>
    static Transform m_Pos1;
    static Transform m_Pos2;
    static Transform m_Pos3;
    static Transform m_Pos4;

    public static void Init()
    {
        currEmergency = EmergencyType.None;
        m_BuffList = new List<Buff>();
        m_EffectList = new List<Effect>();

        // Requires UIMgr.roles to have an EmergencyPos child carrying a DataAdapter that names
        // Pos1 to Pos4.
        DataAdapter emergencyAdapter = UIMgr.roles.transform.Find("EmergencyPos").GetComponent<DataAdapter>();
        m_Pos1 = emergencyAdapter.FindGameObject("Pos1").transform;
        m_Pos2 = emergencyAdapter.FindGameObject("Pos2").transform;
        m_Pos3 = emergencyAdapter.FindGameObject("Pos3").transform;
        m_Pos4 = emergencyAdapter.FindGameObject("Pos4").transform;

        m_EmergencyRate = 50;
        m_EmergencyCount = 0;
        isSandStorm = false;
        isDefenceCurse = false;
    }

    public static void ShutDown()
    {
        currEmergency = EmergencyType.None;
        // The lists are replaced with empty ones rather than nulled, so OnUpdate finds nothing to
        // tick after ShutDown.
        m_BuffList = new List<Buff>();
        m_EffectList = new List<Effect>();
        m_Pos1 = null;
        m_Pos2 = null;
        m_Pos3 = null;
        m_Pos4 = null;

        m_EmergencyRate = 50;
        m_EmergencyCount = 0;
        isSandStorm = false;
        isDefenceCurse = false;
    }

    public static void OnUpdate()
    {
        BuffTimer();
        UpdateEmergency();
    }

    #region Common

    /// <summary>
    /// Rolls the next event into currEmergency, and every early return leaves currEmergency
    /// unchanged. Tutorial chapters (classID 1 or lower), rounds before 13 and boss rounds get no
    /// new event.
    /// </summary>
    public static void IsEmergency()
    {
        // 渠道习惯教学关不应该抽取
        if (Global.instance.currChapterEntity.chapterInfo.classID <= 1)
        {
            return ;
        }
        if (GameMgr.roundCounts < 13 )//13关开始有
        {
            return;
        }
        // Rounds 21, 31, 41 and so on start a new window. Round 11 also matches but is already
        // filtered out above, so each window runs from round x1 to round x0.
        if (GameMgr.roundCounts % 10 == 1)
        {
            m_EmergencyCount = 0;
        }
        // 每10关最多2次
        if (m_EmergencyCount >= 2)
        {
            return;
        }
        // Boss 关无事件
        if (GameMgr.currRoundType == RoundType.Boss)
        {
            return;
        }
        // Only a roll below m_EmergencyRate (50) goes on to pick an event.
        int rollNum = Global.random.Range(0, 100);
        if (rollNum >= m_EmergencyRate)
        {
            return;
        }
        //增加突发事件计数
        m_EmergencyCount++;
        //按章节读取突发事件
        if (Global.instance.currChapterEntity.chapterInfo.classID == 2)
        {
            // Chapter classID 2 draws from this pool; any other classID above 1 uses the curse
            // pool below.
            EmergencyType[] normalEmergencies =
            {
                EmergencyType.Strike,
                EmergencyType.SandStorm,
                EmergencyType.Tornado
            };
            rollNum = Global.random.Range(0, normalEmergencies.Length);
            currEmergency = normalEmergencies[rollNum];
        }
        else
        {
            EmergencyType[] normalEmergencies =
            {
                EmergencyType.Strike,
                EmergencyType.DefenceCurse,
                EmergencyType.HPCurse
            };
            rollNum = Global.random.Range(0, normalEmergencies.Length);
            currEmergency = normalEmergencies[rollNum];
        }
    }

    /// <summary>
    /// Applies currEmergency for the current game state, so each case takes effect only when called
    /// in the state it checks. SandStorm and DefenceCurse buff units during Combat, Tornado and
    /// HPCurse place two ground effects in Normal state, and Strike does nothing here.
    /// </summary>
    public static void DoEmergency()
    {
        if (currEmergency == EmergencyType.None)
        {
            return;
        }
        int buffTime = 60;
        // A roll of 1 picks Pos1 and Pos3; any other result picks Pos2 and Pos4.
        int rollNum = Global.random.Range(0, 2);
        Transform emergencyPos1;
        Transform emergencyPos2;
        if (rollNum == 1)
        {
            emergencyPos1 = m_Pos1;
            emergencyPos2 = m_Pos3;
        }
        else
        {
            emergencyPos1 = m_Pos2;
            emergencyPos2 = m_Pos4;
        }

        switch (currEmergency)
        {
            case EmergencyType.Strike:
                break;
            case EmergencyType.SandStorm:
                if (GameMgr.currGameState == GameMgr.GameState.Combat)
                {
                    // The true flag limits the attack cut to units whose first skill reaches
                    // beyond 300.
                    AddAllBuff(buffTime, Buff.BuffType.ReduceAttack, true);
                }
                break;
            case EmergencyType.Tornado:
                if (GameMgr.currGameState == GameMgr.GameState.Normal)
                {
                    Effect eff1 = CreateEffect(50030, emergencyPos1.position);
                    Effect eff2 = CreateEffect(50030, emergencyPos2.position);
                    m_EffectList.Add(eff1);
                    m_EffectList.Add(eff2);
                }
                break;
            case EmergencyType.DefenceCurse:
                if (GameMgr.currGameState == GameMgr.GameState.Combat)
                {
                    AddAllBuff(buffTime, Buff.BuffType.ReduceDefence);
                }
                break;
            case EmergencyType.HPCurse:
                if (GameMgr.currGameState == GameMgr.GameState.Normal)
                {
                    Effect eff1 = CreateEffect(90010, emergencyPos1.position);
                    Effect eff2 = CreateEffect(90010, emergencyPos2.position);
                    m_EffectList.Add(eff1);
                    m_EffectList.Add(eff2);
                }
                break;
        }

        // 发事件时提示玩家
        if (GameMgr.currGameState == GameMgr.GameState.Normal)
        {
            // The reminder shows only in Normal state, whatever the event, so a call during Combat
            // applies its buffs without a message.
            MessageMgr.SetRemind("突发事件", RemindTips.GetEmergencyDesc(currEmergency));
        }
    }

    public static void CancelEmergency()
    {
        if (currEmergency == EmergencyType.None)
        {
            return;
        }
        // Cleared first, so later frames of UpdateEmergency stop buffing units while the effects
        // and buffs are disposed.
        currEmergency = EmergencyType.None;

        for (int i = 0; i < m_EffectList.Count; i++)
        {
            m_EffectList[i].OnDispose();
        }
        m_EffectList.Clear();

        ResetBuff();
    }

    static void UpdateEmergency()
    {
        if (GameMgr.currGameState != GameMgr.GameState.Combat)
        {
            return;
        }
        if (currEmergency == EmergencyType.None)
        {
            return;
        }
        // Units within 3 of a ground effect get a slow lasting 10 under Tornado, or an HP cut
        // lasting 5 under HPCurse.
        float radios = 3.0f;
        int duation = 10;
        switch (currEmergency)
        {
            case EmergencyType.Strike:
                break;
            case EmergencyType.SandStorm:
                break;
            case EmergencyType.Tornado:
                AddBuffInEffectList(radios, duation, Buff.BuffType.ReduceRunSpeed);
                break;
            case EmergencyType.DefenceCurse:
                break;
            case EmergencyType.HPCurse:
                duation = 5;
                AddBuffInEffectList(radios, duation, Buff.BuffType.ReduceHP);
                break;
        }
    }
    #endregion

    #region Create & Add Buff

    /// <summary>
    /// Runs the area check around each placed effect on every Combat frame. isInEmergency keeps a
    /// unit from getting a second buff until its current one ends.
    /// </summary>
    static void AddBuffInEffectList(float radios, int buffTime, Buff.BuffType type)
    {
        for (int i = 0; i < m_EffectList.Count; i++)
        {
            AddBuffInEffect(m_EffectList[i].Transform.position, radios, buffTime, type);
        }
    }

    /// <summary>
    /// Dead units and units already flagged isInEmergency are skipped. A unit in range of both
    /// effects is still buffed once, because the flag is set right after its buff.
    /// </summary>
    static void AddBuffInEffect(Vector3 pos, float radios, int buffTime, Buff.BuffType type)
    {
        List<TowerCrl> towerCrls = GetTowerAround(pos, radios);
        List<MonsterCrl> monsterCrls = GetMonsterAround(pos, radios);
        for (int i = 0; i < towerCrls.Count; i++)
        {
            if (towerCrls[i].isDead)
            {
                continue;
            }
            if (towerCrls[i].isInEmergency)
            {
                continue;
            }
            //跳过移动类型的buff，tower中没有这个效果。
            if(towerCrls[i].heroInfo.classID == 1006)
            {
            	continue;
            }
            CreateBuff(40152, towerCrls[i], buffTime, type);
            towerCrls[i].isInEmergency = true;
        }

        for (int i = 0; i < monsterCrls.Count; i++)
        {
            if (monsterCrls[i].isDead)
            {
                continue;
            }
            if (monsterCrls[i].isInEmergency)
            {
                continue;
            }
            //没有nav的怪物不受减速影响，因为怪物中有固定路线使用瞬移的类型。
            if (monsterCrls[i].nav == null && type == Buff.BuffType.ReduceRunSpeed)
            {
                continue;
            }

            CreateBuff(40152, monsterCrls[i], buffTime, type);
            monsterCrls[i].isInEmergency = true;
        }
    }

    static void ReduceBuffInEffect(Vector3 pos, float radios, int buffTime, Buff.BuffType type)
    {
    }

    /// <summary>
    /// Buffs every living tower and monster on the map without setting isInEmergency, so each call
    /// adds new buffs. Towers with classID 1006 are skipped.
    /// </summary>
    public static void AddAllBuff(int buffTime, Buff.BuffType type, bool isLongRange = false)
    {
        for (int i = 0; i < HeroMgr.towerList.Count; i++)
        {
            if (HeroMgr.towerList[i].isDead)
            {
                continue;
            }
            if (HeroMgr.towerList[i].heroInfo.classID == 1006)//跳过移动类型的buff，tower中没有这个效果。
            {
                continue;
            }
            if ((isLongRange) && HeroMgr.towerList[i].skillInfo[0].skillRange <= 300)
            {
                continue;
            }
            // If isSandStorm or isDefenceCurse is set for the matching event, break ends the tower
            // loop before any tower is buffed, while monsters below are still buffed.
            if (currEmergency == EmergencyType.SandStorm)
            {
                if (isSandStorm)
                {
                    break;
                }
            }
            if (currEmergency == EmergencyType.DefenceCurse)
            {
                if (isDefenceCurse)
                {
                    break;
                }
            }
            CreateBuff(40152, HeroMgr.towerList[i], buffTime, type);

        }
        for (int i = 0; i < HeroMgr.monsterList.Count; i++)
        {
            if (HeroMgr.monsterList[i].isDead)
            {
                continue;
            }
            if ((isLongRange) && HeroMgr.monsterList[i].skillInfo[0].skillRange <= 300)
            {
                continue;
            }
            CreateBuff(40152, HeroMgr.monsterList[i], buffTime, type);
        }
    }


    /// <summary>
    /// Collects monsters strictly closer than radios, with no alive check; AddBuffInEffect filters
    /// out dead ones.
    /// </summary>
    static List<MonsterCrl> GetMonsterAround(Vector3 pos, float radios)
    {
        List<MonsterCrl> monsterCrls = new List<MonsterCrl>();
        for (int i = 0; i < HeroMgr.monsterList.Count; i++)
        {
            float distance = Vector3.Distance(HeroMgr.monsterList[i].transform.position, pos);
            if (distance < radios)
            {
                monsterCrls.Add(HeroMgr.monsterList[i]);
            }
        }
        return monsterCrls;
    }
    static List<TowerCrl> GetTowerAround(Vector3 pos, float radios)
    {
        List<TowerCrl> towerCrls = new List<TowerCrl>();
        for (int i = 0; i < HeroMgr.towerList.Count; i++)
        {
            float distance = Vector3.Distance(HeroMgr.towerList[i].transform.position, pos);
            if (distance < radios)
            {
                towerCrls.Add(HeroMgr.towerList[i]);
            }
        }
        return towerCrls;
    }
    #endregion

    #region Effect Func

    static Effect CreateEffect(int effect, Vector3 pos)
    {
        Effect newEffect = new Effect();
        newEffect.Transform.position = pos;
        newEffect.Load(effect);
        return newEffect;
    }

    /// <summary>
    /// The effect is parented to the target, so it follows the unit as it moves.
    /// </summary>
    static Effect CreateBuffEffect(int effect, Transform parent)
    {
        Effect newEffect = new Effect();
        newEffect.Transform.position = parent.position;
        newEffect.Transform.parent = parent;
        newEffect.Load(effect);
        return newEffect;
    }

    #endregion

    #region Buff Func

    /// <summary>
    /// Every buff made here carries the same effect ID and stays in m_BuffList until BuffTimer or
    /// ResetBuff disposes it.
    /// </summary>
    static void CreateBuff(int effect, HeroCrl targetCrl, int duration, Buff.BuffType type)
    {
        Effect buffEffect = CreateBuffEffect(effect, targetCrl.transform);
        Buff newBuff = new Buff(targetCrl, duration, type, buffEffect.EffectObj);
        m_BuffList.Add(newBuff);
    }

    static void BuffTimer()
    {
        if (m_BuffList == null)
        {
            return;
        }

        // Iterates backwards so RemoveAt does not skip the next buff. A buff whose Update returns
        // true frees its owner's isInEmergency flag and is disposed.
        for (int i = m_BuffList.Count - 1; i >= 0; i--)
        {
            bool isComplete = m_BuffList[i].Update(Time.deltaTime);
            if (isComplete)
            {
                if (m_BuffList[i].Owner != null)
                {
                    m_BuffList[i].Owner.isInEmergency = false;
                }
                m_BuffList[i].Dispose();
                m_BuffList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Like BuffTimer, this clears the owners' isInEmergency flags.
    /// </summary>
    public static void ResetBuff()
    {
        // Disposes every buff regardless of time left, then empties the list with one Clear.
        for (int i = m_BuffList.Count - 1; i >= 0; i--)
        {
            if (m_BuffList[i].Owner != null)
            {
                m_BuffList[i].Owner.isInEmergency = false;
            }
            m_BuffList[i].Dispose();
        }
        m_BuffList.Clear();
    }
    #endregion
}
