/*
 * Static registry that builds and tears down a battle's towers, reinforcements and monsters. Init
 * must run first: it creates the lists, zeroes the commander bonuses, finds the spawn-point
 * transforms under the roles root and fills towerEntityList from TowerEntityMgr, which
 * GetTowerEntity and GetHeroInfo then search by class ID. BuildingToTower swaps each building
 * sprite for a tower model, and TowerToBuilding swaps back. GenerateMonsters scales one config by
 * difficulty and round and spawns it around points chosen by the current event. The remaining
 * methods loop over the lists, and ShutDown only drops them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroMgr
{
    /// <summary>
    /// towerList holds every tower CreateTower makes, reinforcements included; reinforcementsList
    /// holds only the reinforcements so they can be reset as a group.
    /// </summary>
    public static List<TowerEntity> towerEntityList = null;
    public static List<TowerCrl> towerList = null;
    public static List<MonsterCrl> monsterList = null;
    public static List<TowerCrl> reinforcementsList = null;
    /// <summary>
    /// This is the root that towers and monsters are parented to, and under which the spawn points
    /// and commander are looked up.
    /// </summary>
    static Transform parent = null;
    static Transform monsterPos = null;
    private static DataAdapter m_Adapter;

    private static Transform m_MonsterPos1;
    private static Transform m_MonsterPos2;
    private static Transform m_MonsterPos3;

    private static Transform m_TrialPos1;
    private static Transform m_TrialPos2;
    private static Transform m_TrialPos3;
    private static Transform m_TrialPos4;

    #region 指挥官记录
    public static CommanderCrl commander;

    public static float addAdditionalLife = 0;
    public static float addAdditionAttack_P = 0;
    public static float addAdditionAttack_M = 0;
    public static float addAdditionDefence_P = 0;
    public static float addAdditionDefence_M = 0;
    #endregion

    public static void Init()
    {
        towerEntityList = new List<TowerEntity>();
        towerList = new List<TowerCrl>();
        monsterList = new List<MonsterCrl>();
        reinforcementsList = new List<TowerCrl>();

        addAdditionalLife = 0;
        addAdditionAttack_P = 0;
        addAdditionAttack_M = 0;
        addAdditionDefence_P = 0;
        addAdditionDefence_M = 0;

        // A missing MonsterPos or Commander child under the roles root makes these lookups throw.
        parent = UIMgr.roles.transform;
        monsterPos = parent.Find("MonsterPos");
        m_Adapter = monsterPos.GetComponent<DataAdapter>();
        m_MonsterPos1 = m_Adapter.FindGameObject("MonsterPos1").transform;
        m_MonsterPos2 = m_Adapter.FindGameObject("MonsterPos2").transform;
        m_MonsterPos3 = m_Adapter.FindGameObject("MonsterPos3").transform;
        m_TrialPos1 = m_Adapter.FindGameObject("TrialPos1").transform;
        m_TrialPos2 = m_Adapter.FindGameObject("TrialPos2").transform;
        m_TrialPos3 = m_Adapter.FindGameObject("TrialPos3").transform;
        m_TrialPos4 = m_Adapter.FindGameObject("TrialPos4").transform;
        commander = parent.Find("Commander").transform.GetComponentInChildren<CommanderCrl>();
        InitTowerEntity();
    }

    public static void ShutDown()
    {
        
        // Only references are dropped; spawned objects and the cached transforms stay as they are.
        towerEntityList = null;
        towerList = null;
        monsterList = null;
        reinforcementsList = null;

        addAdditionalLife = 0;
        addAdditionAttack_P = 0;
        addAdditionAttack_M = 0;
        addAdditionDefence_P = 0;
        addAdditionDefence_M = 0;
    }

    /// <summary>
    /// 初始化英雄塔实体
    /// </summary>
    private static void InitTowerEntity()
    {
        // Both the built towers and the mercenaries go through CopyTowerEntity, so mercenaries can
        // also be found by ID.
        for (int i = 0; i < TowerEntityMgr.towerArray.Count; i++)
        {
            towerEntityList.Add(TowerEntityMgr.instance.CopyTowerEntity(TowerEntityMgr.towerArray[i]));
        }
        for (int i = 0; i < TowerEntityMgr.mercenaryList.Count; i++)
        {
            towerEntityList.Add(TowerEntityMgr.instance.CopyTowerEntity(TowerEntityMgr.mercenaryList[i]));
        }
    }

    /// <summary>
    /// 获取塔实体
    /// </summary>
    /// <param name="towerID"></param>
    /// <returns></returns>
    public static TowerEntity GetTowerEntity(int towerID)
    {
        // This matches either the entity's own class ID or, when it has an upgrade, the upgraded
        // building's class ID; the first match wins and null means none.
        for (int i = 0; i < towerEntityList.Count; i++)
        {
            if (towerEntityList[i].buildingInfo.classID == towerID)
            {
                return towerEntityList[i];
            }
            else if (towerEntityList[i].buildingInfo.upgradeID != 0 && towerEntityList[i].upBuildingInfo.classID == towerID)
            {
                return towerEntityList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 获取英雄属性
    /// </summary>
    /// <param name="towerID">英雄ID</param>
    /// <returns></returns>
    public static HeroInfo GetHeroInfo(int towerID)
    {
        // The upgraded hero info is returned when the ID matched the upgrade: if an entity's
        // building is class 5 and its upgrade is class 6, asking for 6 gives upHeroInfo.
        for (int i = 0; i < towerEntityList.Count; i++)
        {
            if (towerEntityList[i].buildingInfo.classID == towerID)
            {
                return towerEntityList[i].heroInfo;
            }
            else if (towerEntityList[i].buildingInfo.upgradeID != 0 && towerEntityList[i].upBuildingInfo.classID == towerID)
            {
                return towerEntityList[i].upHeroInfo;
            }
        }
        return null;
    }

    public static void GenerateMonsters(int count, int key)
    {
        // One HeroInfo object is scaled and handed to every monster spawned by this call, so all
        // of them share it.
        HeroInfo monster = PublicFuction.CopyHeroConfig(key);

        float monsterRate = 1f;
        var monsterRate_grow = 0.32f;
        var monsterRate_Middle = 1f;
        float monsterDisParam_grow = Global.instance.currDetailEntity.chapterDetailInfo.monsterRate_grow;
        float monsterDisParam_base = Global.instance.currDetailEntity.chapterDetailInfo.monsterRate_base;
        // Low grows linearly from round 1. Middle starts from the Low value at round 10 and grows
        // at 0.6 of the rate. High starts from a further 19 rounds of that and grows at a quarter
        // of the rate from round 30. Any other level keeps rate 1.
        switch (GameMgr.currGameLevel)
        {
            case GameLevel.Low:
                // With both chapter parameters at 1 and round 5, the rate is 1 × (1 + 0.32 × 4) =
                // 2.28.
                monsterRate = monsterRate_Middle * monsterDisParam_base * (1 + monsterRate_grow * monsterDisParam_grow * (GameMgr.roundCounts - 1));
                break;
            case GameLevel.Middle:
                monsterRate_Middle = monsterRate_Middle * monsterDisParam_base * (1 + monsterRate_grow * monsterDisParam_grow * (10 - 1));
                monsterRate_grow = monsterRate_grow * 0.6f;
                // With both parameters at 1 and round 15, the base is 1 + 0.32 × 9 = 3.88 and
                // growth is 0.192, so the rate is 3.88 × (1 + 0.192 × 5) ≈ 7.60.
                monsterRate = monsterRate_Middle * (1 + monsterRate_grow * monsterDisParam_grow * (GameMgr.roundCounts - 10));
                break;
            case GameLevel.High:
                monsterRate_Middle = monsterRate_Middle * monsterDisParam_base * (1 + monsterRate_grow * monsterDisParam_grow * (10 - 1)) * (1 + monsterRate_grow * monsterDisParam_grow * 0.6f * 19);
                monsterRate_grow = monsterRate_grow * 0.25f;
                // With both parameters at 1, the base is 3.88 × (1 + 0.32 × 0.6 × 19) ≈ 18.03 and
                // growth is 0.08, so round 35 gives 18.03 × 1.4 ≈ 25.25; rounds before 30 shrink
                // the rate below the base.
                monsterRate = monsterRate_Middle * (1 + monsterRate_grow * monsterDisParam_grow * (GameMgr.roundCounts - 30));
                break;
        }

        // Life and both attacks are scaled; defences keep their config values.
        monster.combatInfo.life = monster.combatInfo.life * monsterRate;

        // On High, a monster whose first skill reaches beyond 300 gets only 0.8 of the scaled
        // attack: pAttack 40 at rate 25.25 becomes about 808. On other levels the skill is not
        // looked up; on High the monster needs at least one skill ID.
        if (GameMgr.currGameLevel == GameLevel.High && ConfigManager.GetSkill(monster.skillID[0]).skillRange > 300)
        {
            monster.combatInfo.mAttack = monster.combatInfo.mAttack * monsterRate * 0.8f;
            monster.combatInfo.pAttack = monster.combatInfo.pAttack * monsterRate * 0.8f;
        }
        else
        {
            monster.combatInfo.mAttack = monster.combatInfo.mAttack * monsterRate;
            monster.combatInfo.pAttack = monster.combatInfo.pAttack * monsterRate;
        }

        // A trial spawns count monsters at each of four points within radius 3, so four times
        // count in all.
        if (EventMgr.currEvent != null && EventMgr.currEvent.type == "trial")
        {
            CreateMonsterInPos(3, m_TrialPos1.position, count, monster);
            CreateMonsterInPos(3, m_TrialPos2.position, count, monster);
            CreateMonsterInPos(3, m_TrialPos3.position, count, monster);
            CreateMonsterInPos(3, m_TrialPos4.position, count, monster);
        }
        else
        {
            // Splitting here and below uses integer division, so count 7 spawns 3 at each of two
            // points and the remainder is dropped.
            if (EventMgr.currEvent == null && EmergencyMgr.currEmergency == EmergencyType.Strike)
            {
                CreateMonsterInPos(4, m_MonsterPos1.position, count / 2, monster);
                CreateMonsterInPos(4, m_MonsterPos3.position, count / 2, monster);
            }
            else
            {
                if (GameMgr.currGameLevel == GameLevel.High && EventMgr.currEvent == null && GameMgr.currRoundType != RoundType.Boss)
                {
                    CreateMonsterInPos(4, m_MonsterPos1.position, count / 2, monster);
                    CreateMonsterInPos(4, m_MonsterPos2.position, count / 2, monster);
                }
                else
                    CreateMonsterInPos(4, m_MonsterPos1.position, count, monster);
            }
        }
    }

    static void CreateMonsterInPos(int radius, Vector3 center, int count, HeroInfo monster)
    {
        Vector3 spawnPos = Vector3.zero;
        for (int i = 0; i < count; i++)
        {
            // insideUnitSphere picks a point within the radius in 3D; flattening y keeps it on the
            // ground within that radius of the center.
            spawnPos = UnityEngine.Random.insideUnitSphere * radius + center;
            spawnPos.y = 0f;
            CreateMonster(spawnPos, monster);
        }
    }

    public static void BuildingToTower()
    {
        // Index 0 of BuildingList is skipped here and in the other BuildingList loops; the
        // commander is handled on its own below.
        for (int i = 1; i < BuildingWindow.BuildingList.Count; i++)
        {
            BuildingWindow.BuildingList[i].sprite.SetActive(false);
            BuildingListToTower(i);
        }
        //创建指挥官
        commander.buildingCrl.sprite.SetActive(false);
        commander.transform.position = commander.buildingCrl.position;
        commander.gameObject.SetActive(true);
    }

    public static void TowerToBuilding()
    {
        for (int i = 1; i < BuildingWindow.BuildingList.Count; i++)
        {
            // Only slots that have a tower model are reset, but every sprite is shown again and
            // the commander is hidden.
            if (BuildingWindow.BuildingList[i].towerModel != null)
            {
                BuildingWindow.BuildingList[i].towerCrl.ResetTower();
            }
            BuildingWindow.BuildingList[i].sprite.SetActive(true);
        }
        commander.buildingCrl.sprite.SetActive(true);
        commander.gameObject.SetActive(false);
    }

    static void BuildingListToTower(int index)
    {
        int towerID = BuildingWindow.BuildingList[index].buildingInfo.heroID;
        Vector3 pos = BuildingWindow.BuildingList[index].position;
        GameObject model = CreateTower(pos, towerID);
        BuildingWindow.BuildingList[index].towerModel = model;
        BuildingWindow.BuildingList[index].towerCrl = model.GetComponent<TowerCrl>();
        BuildingWindow.BuildingList[index].towerCrl.buildingCrl = BuildingWindow.BuildingList[index];
    }

    static GameObject CreateTower(Vector3 pos, int towerID)
    {
        // towerID must match an entity in towerEntityList, since a null info throws on info.icon.
        HeroInfo info = GetHeroInfo(towerID);
        GameObject obj = ResourceManager.LoadSync(GetPath(info.icon), null).GetInstantiateObject<GameObject>();
        TowerCrl towerCrl = obj.GetComponent<TowerCrl>();
        towerCrl.baseTowerInfo = PublicFuction.CopyHeroInfo(info);
        towerCrl.heroInfo = PublicFuction.CopyHeroInfo(info);
        towerCrl.RefreshProp();

        towerList.Add(towerCrl);

        if (towerID == 1006)
        {
            HammerMgr.hammerCrl = towerCrl;
        }

        obj.transform.parent = parent;
        obj.transform.position = pos;
        return obj;
    }

    public static void SummonReinforcements()
    {
        if (!GraceEffects.isReinforcement)
        {
            return;
        }
        int[] towerIDs;
        // The pool depends on the level; any level other than Low and Middle uses the last pool.
        if (GameMgr.currGameLevel == GameLevel.Low)
        {
            towerIDs = new int[5] { 1001, 1002, 1007, 1008, 1011 };
        }
        else if (GameMgr.currGameLevel == GameLevel.Middle)
        {
            towerIDs = new int[8] { 1002, 1003, 1004, 1008, 1009, 1011, 1012, 1014 };
        }
        else
        {
            towerIDs = new int[5] { 1004, 1010, 1012, 1013, 1014 };
        }
        int index = Global.random.Range(0, towerIDs.Length);
        // Reinforcements appear at TrialPos4 and, through CreateTower, are in towerList as well as
        // reinforcementsList.
        GameObject reiObj = CreateTower(m_TrialPos4.transform.position, towerIDs[index]);
        TowerCrl reiTower = reiObj.GetComponent<TowerCrl>();
        reinforcementsList.Add(reiTower);
    }

    public static void ResetReinforcements()
    {
        for (int i = 0; i < reinforcementsList.Count; i++)
        {
            reinforcementsList[i].ResetTower();
        }
        // Only reinforcementsList is emptied; the reset towers are not removed from towerList
        // here.
        reinforcementsList.Clear();
    }

    static GameObject CreateMonster(Vector3 pos, HeroInfo heroInfo)
    {
        GameObject obj = ResourceManager.LoadSync(GetPath(heroInfo.icon), null).GetInstantiateObject<GameObject>();
        MonsterCrl monsterCrl = obj.GetComponent<MonsterCrl>();
        monsterCrl.heroInfo = heroInfo;

        monsterList.Add(monsterCrl);

        obj.transform.parent = parent;
        obj.transform.position = pos;
        return obj;
    }

    /// <summary>
    /// 清除所有怪物
    /// </summary>
    public static void ClearMonster()
    {
        // The loop runs backwards; each monster is marked dead and its AI timer stopped before its
        // object is destroyed, and then the list is emptied in one step.
        for (int i = monsterList.Count - 1; i >= 0; i--)
        {
            monsterList[i].isDead = true;
            monsterList[i].monsterAI.StopTimer();
            UnityEngine.Object.Destroy(monsterList[i].gameObject);
        }
        monsterList.Clear();
    }

    /// <summary>
    /// 重置塔状态
    /// </summary>
    public static void ResetTower()
    {
        for (int i = 1; i < BuildingWindow.BuildingList.Count; i++)
        {
            // An existing tower is reset first, then a new one is always built, so each call adds
            // fresh entries to towerList.
            if (BuildingWindow.BuildingList[i].towerCrl != null)
                BuildingWindow.BuildingList[i].towerCrl.ResetTower();
            BuildingListToTower(i);
        }
    }

    /// <summary>
    /// 清除所有塔
    /// </summary>
    public static void ClearTower()
    {
        for (int i = towerList.Count - 1; i >= 0; i--)
        {
            towerList[i].ResetTower();
        }
    }

    /// <summary>
    /// 刷新所有塔属性
    /// </summary>
    public static void RefreshTowerProp()
    {
        for (int i = 0; i < towerList.Count; i++)
        {
            towerList[i].RefreshProp();
        }
    }

    /// <summary>
    /// 刷新所有塔属性
    /// </summary>
    public static void ResetTowerProp()
    {
        for (int i = 0; i < towerList.Count; i++)
        {
            // Reinforcements have no building, so the tower's own ID is read from its base info.
            HeroInfo info = GetHeroInfo(towerList[i].baseTowerInfo.classID);
            // Only baseTowerInfo is reloaded from the entity; heroInfo is not replaced before
            // RefreshProp runs.
            towerList[i].baseTowerInfo = PublicFuction.CopyHeroInfo(info);
            towerList[i].RefreshProp();
        }
    }

    /// <summary>
    /// 刷新所有塔技能
    /// </summary>
    public static void RefreshTowerSkill()
    {
        for (int i = 0; i < towerList.Count; i++)
        {
            towerList[i].RefreshSkill();
        }
    }

    /// <summary>
    /// 塔进入战斗
    /// </summary>
    public static void TowerEnterCombat()
    {
        for (int i = 0; i < towerList.Count; i++)
        {
            towerList[i].towerAI.StartTimer();
        }
    }

    static string GetPath(int icon)
    {
        // This path is shared by towers and monsters: icon 12 gives Characters/Character_0012.
        return "Characters/Character_00" + icon;
    }
}
