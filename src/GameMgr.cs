/*
 * Runs the round loop of a level and keeps the round number, game state, difficulty level, round
 * type and next wave in static fields that other managers read. Awake resets these fields and then
 * starts the other managers. EnterCombat spawns the wave stored in nextMonsterID and
 * nextMonsterCount. Update checks each frame for victory, defeat or trial failure and calls
 * ExitCombat. ExitCombat advances roundCounts, rerolls level and round type, and only then picks
 * the next wave, because GetMonsterID and GetMonsterCount read the updated values.
 */
using UnityEngine;
using System;

public class GameMgr : MonoBehaviour {

    public static bool isGameFailed;                //玩家失败
    public static int heroPower;                    //主将实力
    public static int roundCounts;                  //回合计数

    public static float reduceRate = 0.4f;          //本关的怪物数量倍率（少怪复活时间更长）

    /// <summary>
    /// Rounds 11 to 30 are Middle and rounds from 31 are High. Every tenth round is a Boss round.
    /// These constants are also case labels in ShowRoundRemind, so they must stay const.
    /// </summary>
    public const int middleRound = 11;              //进入中级模式的回合数
    public const int highRound = 31;                //进入高级模式的回合数
    public const int bossTurn = 10;                 //boss回合间隔

    /// <summary>
    /// Normal rounds below 7 draw from monster_low, rounds 7 to 12 from monster_middle, and later
    /// rounds from monster_high. Elite rounds can be rolled only from round 21.
    /// </summary>
    private const int monsterTurn1 = 7;             //低级怪物出现的轮数结束回合
    public const int monsterTurn2 = 13;             //中级怪物出现的轮数结束回合
    private const int eliteTurn = 21;               //精英怪开始出现的回合

    /// <summary>
    /// ExitCombat and InitGameData choose the next wave and EnterCombat uses it; nextMonsterPower
    /// is set only by GetNextMonsterPower.
    /// </summary>
    public static int nextMonsterID;                //下个回合怪物ID
    public static int nextMonsterCount;             //下个回合怪物数量
    public static int nextMonsterPower;             //下个回合怪物强度
    public static float enterCombatTime = 0f;       //进入战斗时间戳

    //战斗时间
    public static float combatTime {
        // Seconds since the last EnterCombat; before the first combat this is the time since the
        // game started, because enterCombatTime is 0.
        get {
            return Time.time - enterCombatTime;
        }
    }

    public static GameState currGameState;
    public static GameLevel currGameLevel;
    public static RoundType currRoundType;
    public static ChapterTheme currTheme;

    public enum GameState {
        Normal,                                 //正常状态
        Building,                               //塔防建造状态，部署状态
        Combat,                                 //战斗状态
    }

    // Use this for initialization
    void Awake () {

        InitGameData();
        TowerEntityMgr.instance.RefreshMercenaryProperty();

        Timer.Init();
        ResourceManager.Init();
        EasyTouch.Init();
        CameraCrl.Init();//摄像机初始化
        // The main camera is handed to EasyTouch only after both EasyTouch and the camera
        // controller are initialised.
        EasyTouch.SetMainCamera(Camera.main);

        EquipmentMgr.Init();
        EventMgr.Init();
        EmergencyMgr.Init(); 
        ItemMgr.Init();
        TechEffects.Init();
        GraceEffects.Init();

        BuildMeshMgr.Init();
        MineralMgr.Init();
        HeroMgr.Init();
        CombatMgr.Init();
        SkillMgr.Init();

        TechnologyWindow.InitData();

        HammerMgr.Init();

        // Enum.Parse throws if the chapter's theme string is not exactly the name of a
        // ChapterTheme member.
        currTheme = (ChapterTheme)Enum.Parse(typeof(ChapterTheme), Global.instance.currChapterEntity.chapterInfo.theme);
    }

	void Start () {

    }

    /// <summary>
    /// The checks run in order: victory when no monsters are left, defeat when no towers are left
    /// and the commander is dead, and otherwise a pending trial failure. The touch, skill and
    /// emergency updates at the end run every frame in any state.
    /// </summary>
    void Update() {
        //胜利
        if (currGameState == GameState.Combat && HeroMgr.monsterList.Count == 0 && !isGameFailed && !EventMgr.isTrialFailed) {
            ExitCombat();
            MessageMgr.SetTip("战斗胜利！");
        }
        //失败-怪物走到主将设置的destination
        else if (currGameState == GameState.Combat && HeroMgr.towerList.Count == 0 && HeroMgr.commander.isDead && !EventMgr.isTrialFailed) {
            MessageMgr.SetTip("战斗失败！");

            if(HeroMgr.monsterList.Count >= 0) {
                // This must come before ClearMonster, because GetReduceHP counts the monsters
                // still alive; for example, 5 survivors on an Elite round cost 15 HP.
                int reduceHP = GetReduceHP();
                HeroMgr.ClearMonster();
                if (EventMgr.currEvent == null) {
                    string info = string.Format("战斗失败，扣除{0}点血量！", reduceHP);
                    MessageMgr.SetRemind("失败", info);
                    MineralMgr.ChangeTotalHP(-reduceHP);
                } else {
                    // Inside an event, the defeat becomes a trial failure. The branch below then
                    // shows the message and exits combat on the next frame.
                    EventMgr.isTrialFailed = true;

                }
            }
            if (!EventMgr.isTrialFailed)
                ExitCombat();
        }
        //试炼失败
        else if (EventMgr.isTrialFailed) {
            // ExitCombat clears isTrialFailed on its normal path, so this branch does not repeat
            // on later frames.
            HeroMgr.ClearMonster();
            MessageMgr.SetRemind("失败", "试炼失败，提升主将能力能够更加轻松地通过试炼！");
            ExitCombat();
        }

        EasyTouch.Update();
        SkillMgr.OnUpdate();
        EmergencyMgr.OnUpdate();
    }

    /// <summary>
    /// Sets up a new level and picks its first wave; GetMonsterID and GetMonsterCount read
    /// currRoundType and currGameLevel as they are at this point.
    /// </summary>
    private void InitGameData() {
        roundCounts = 1;
        heroPower = 0;
        nextMonsterID = GetMonsterID();
        nextMonsterCount = GetMonsterCount();
        isGameFailed = false;
        enterCombatTime = 0f;

        currGameState = GameState.Normal;
        currGameLevel = GameLevel.Low;
        currRoundType = RoundType.Normal;
    }

    /// <summary>
    /// Static reset for leaving a level; it sets a fixed wave (ID 2001, one monster) and, unlike
    /// InitGameData, reads no chapter data.
    /// </summary>
    public static void ShutDown() {
        roundCounts = 1;
        heroPower = 0;
        nextMonsterID = 2001;
        nextMonsterCount = 1;
        isGameFailed = false;
        enterCombatTime = 0f;

        currGameState = GameState.Normal;
        currGameLevel = GameLevel.Low;
        currRoundType = RoundType.Normal;
    }

    /// <summary>
    /// Switches between Normal and Building and swaps the UI and the tower and building forms; in
    /// Combat the state is left unchanged, but the camera is still reset.
    /// </summary>
    public static void SwitchGameMode() {
        switch (currGameState) {
            case GameState.Building:
                currGameState = GameState.Normal;
                UIMgr.ToNormalState();
                HeroMgr.BuildingToTower();
                break;
            case GameState.Normal:
                currGameState = GameState.Building;
                UIMgr.ToBuildingState();
                HeroMgr.TowerToBuilding();
                break;
        }
        CameraCrl.SetCamera();
    }

    /// <summary>
    /// Event scripts with an ID above 500 are fought without the player's towers. enterCombatTime
    /// is recorded here for combatTime.
    /// </summary>
    public void EnterCombat() {
        currGameState = GameState.Combat;
        CameraCrl.SetCamera();

        if (EventMgr.currEvent != null && EventMgr.currEvent.scriptID > 500) {
            HeroMgr.ClearTower();
        }

        HeroMgr.GenerateMonsters(nextMonsterCount, nextMonsterID);
        UIMgr.ToCombatState();
        HeroMgr.TowerEnterCombat();
        HeroMgr.commander.commanderAI.StartTimer();
        CombatMgr.TowerSpeedUp();
        enterCombatTime = Time.time;
        //主将启动一次护盾
        SkillMgr.useStoneSkin();

        //使用技能BUF
        SkillMgr.useCommanderProp();

        HeroMgr.SummonReinforcements();

        //紧急事件
        Invoke("DoEmerg", 0.1f);
    }

    /// <summary>
    /// Returns at once when isGameFailed is set. On the chapter's last round outside an event it
    /// finishes the chapter, shows the end window and saves, without advancing the round. Otherwise
    /// it pays out the round and prepares the next one.
    /// </summary>
    public void ExitCombat() {

        if (isGameFailed)
            return;

        // A maxRound of 0 never matches here, because roundCounts starts at 1.
        if (EventMgr.currEvent == null && roundCounts == Global.instance.currDetailEntity.chapterDetailInfo.maxRound) {
            AchievementMgr.instance.FinishProgress(AchievementCondition.FinishChapter, Global.instance.currDetailEntity.chapterDetailInfo.classID);
            ChapterMgr.instance.FinishChapter(Global.instance.currDetailEntity);

            int rewardTowerID = GetRewardTowerID();
            UIMgr.ShowFaildWd(false, rewardTowerID);

            currGameState = GameState.Normal;

            RoleDataMgr.instance.SaveRoleData();
            return;
        }

        currGameState = GameState.Normal;

        EmergencyMgr.CancelEmergency();

        EventMgr.ShowRewards();//输出回合奖励
        if (EventMgr.isTrialFailed) {
            EventMgr.isTrialFailed = false;
        }

        //每个出怪回合获得相应资源,剧情关卡特殊处理
        if (EventMgr.currEvent == null) {
            // roundCounts is incremented before ChangeGameLevel, ChangeRoundType and
            // ShowRoundRemind, so all three see the new round.
            EventMgr.ShowEvents();
            roundCounts++;
            ChangeGameLevel();
            ChangeRoundType();
            MineralMgr.AddRoundCount();
            MineralMgr.ChangeGold(GraceEffects.extraGold);
            MineralMgr.ChangeRoundTech();//+金币
            ShowRoundRemind();

            EventSystem.Send(EventID.OpenGraceWd);
        } else {
            // Event rounds do not advance roundCounts; the event is cleared and an emergency check
            // runs instead.
            EventMgr.currEvent = null;
            EmergencyMgr.IsEmergency();
            EmergencyMgr.DoEmergency();
        }

        // The new wave matches the new level and round type only because this runs after
        // ChangeGameLevel and ChangeRoundType.
        nextMonsterID = GetMonsterID();
        nextMonsterCount = GetMonsterCount();

        HeroMgr.ResetReinforcements();//召唤怪物消除
        SkillMgr.ResetBuff();//清除skillmgr里的skillbuff
        HeroMgr.ResetTower();
        UIMgr.ToNormalState();

        RemindTips.RefreshRoundCountText();//刷新回合数显示

        HeroMgr.commander.RefreshProp();//主将属性特殊处理
        HeroMgr.commander.ResetCommander();//主将血量
        HeroMgr.commander.coolDown.coolDownDic.Clear();//主将技能冷却时间
        HeroMgr.commander.transform.eulerAngles = Vector3.zero;

        HeroMgr.commander.RecoverCommanderMp(HeroMgr.commander.recovermana);
        MineralMgr.ChangeTotalHP(HeroMgr.commander.recoverLife);
        RemindTips.ChangeBTColor();
    }

    /// <summary>
    /// Invoke in EnterCombat calls this by name 0.1 seconds after combat starts, so renaming it
    /// breaks that call.
    /// </summary>
    private void DoEmerg() {
        EmergencyMgr.DoEmergency();
    }

    /// <summary>
    /// The level only ever goes up; below round 11 currGameLevel keeps its current value.
    /// </summary>
    private void ChangeGameLevel() {
        if (roundCounts >= middleRound && roundCounts < highRound) {
            currGameLevel = GameLevel.Middle;
        } else if (roundCounts >= highRound) {
            currGameLevel = GameLevel.High;
        }
    }

    /// <summary>
    /// The Elite chance is 0 before round 21, 20 for rounds 21 to 30 and 40 from round 31, and a
    /// roll below the chance makes the round Elite. Boss overrides both on every tenth round, so
    /// round 20 is always Boss.
    /// </summary>
    private void ChangeRoundType() {
        currRoundType = RoundType.Normal;

        int probability = 0;
        if(roundCounts < eliteTurn) {
            probability = 0;
        } else if (roundCounts < highRound) {
            probability = 20;
        } else {
            probability = 40;
        }

        int roll = Global.random.Range(0,100);
        if(roll < probability) {
            currRoundType = RoundType.Elite;
        }

        if(roundCounts % bossTurn == 0) {
            currRoundType = RoundType.Boss;
        }
    }

    /// <summary>
    /// Waves have 14, 24 or 32 monsters by level. Elite waves have 8 in Middle and 12 in High,
    /// while an Elite at Low keeps 14. Boss waves always have 2.
    /// </summary>
    private int GetMonsterCount() {

        int result = 14;//基础怪物数量

        switch (currGameLevel) {
            case GameLevel.Low:
                result = 14;
                break;
            case GameLevel.Middle:
                result = 24;
                break;
            case GameLevel.High:
                result = 32;
                break;
        }

        //精英怪数量
        if (currRoundType ==  RoundType.Elite && currGameLevel == GameLevel.Middle) {
            result = 8;
        }
        else if (currRoundType == RoundType.Elite && currGameLevel == GameLevel.High) {
            result = 12;
        }

        //boss怪物数量
        if (currRoundType == RoundType.Boss) {
            result = 2;
        }

        return result;
    }

    /// <summary>
    /// Normal rounds pick the pool by round, so round 9 draws from monster_middle. Any other round
    /// type, such as Event, returns 2001. Indexing an empty pool array throws.
    /// </summary>
    private int GetMonsterID() {
        int[] monstersArray;
        int result = 2001;

        switch (currRoundType) {
            case RoundType.Normal:
                if (roundCounts < monsterTurn1) {
                    monstersArray = Global.instance.currChapterEntity.chapterInfo.monster_low;
                } else if(roundCounts < monsterTurn2) {
                    monstersArray = Global.instance.currChapterEntity.chapterInfo.monster_middle;
                } else {
                    monstersArray = Global.instance.currChapterEntity.chapterInfo.monster_high;
                }
                result = monstersArray[Global.random.Range(0,monstersArray.Length)];
                break;
            case RoundType.Elite:
                monstersArray = Global.instance.currChapterEntity.chapterInfo.elite;
                result =monstersArray[Global.random.Range(0, monstersArray.Length)];
                break;
            case RoundType.Boss:
                monstersArray = Global.instance.currChapterEntity.chapterInfo.boss;
                result = monstersArray[Global.random.Range(0, monstersArray.Length)];
                break;
        }
        return result;
    }

    /// <summary>
    /// heroPower is 200 plus the gold cost of every building and every mercenary in the building
    /// window lists.
    /// </summary>
    public static void GetHeroPower() {
        heroPower = 200;//基础
        for (int i = 0; i < BuildingWindow.BuildingList.Count; i++) {
            heroPower += BuildingWindow.BuildingList[i].buildingInfo.gold;
        }

        for (int i = 0; i < BuildingWindow.MercenaryList.Count; i++) {
            heroPower += BuildingWindow.MercenaryList[i].buildingInfo.gold;
        }
    }

    /// <summary>
    /// k weighs Boss waves at 15 and Elite waves at 4. Before round 10 the formula is round × count
    /// × k × 5, so round 5 with 14 Normal monsters gives 350. From round 10 it is round² × count ×
    /// k / 2 in integer arithmetic, so a Boss at round 20 with 2 monsters gives 6000.
    /// </summary>
    public static void GetNextMonsterPower() {
        int k = 1;//比例系数
        if (currRoundType == RoundType.Boss) {
            k = 15;
        }
        if (currRoundType == RoundType.Elite) {
            k = 4;
        }
        if (roundCounts < bossTurn) {
            nextMonsterPower = roundCounts * nextMonsterCount * k * 5;
        } else {
            nextMonsterPower = roundCounts * roundCounts * nextMonsterCount * k / 2;
        }
    }

    /// <summary>
    /// The total-HP loss is the number of survivors times a cost of 1 (Normal or Event), 3 (Elite)
    /// or 15 (Boss).
    /// </summary>
    private int GetReduceHP() {
        int result = 0;
        int reduceHP = 1;//怪物走到终点扣除的血量
        if(HeroMgr.monsterList.Count <= 0) {
            return result;
        }
        switch (currRoundType) {
            case RoundType.Normal:
                reduceHP = 1;
                break;
            case RoundType.Elite:
                reduceHP = 3;
                break;
            case RoundType.Boss:
                reduceHP = 15;
                break;
            case RoundType.Event:
                reduceHP = 1;
                break;
        }
        result = HeroMgr.monsterList.Count * reduceHP;

        return result;
    }

    /// <summary>
    /// Base amounts are 100, 60 and 120. The round bands below scale the 1.2 bonus of a finished or
    /// endless chapter. For example, round 25 gives rate 15 (18 with the bonus). Each amount is scaled by a random
    /// factor of ±5% and cut to an integer.
    /// </summary>
    public static int[] GetFinalResource() {
        int[] result = new int[] { 100, 60, 120 };
        float rate = 1f;

        // A maxRound of 0 marks an endless chapter, which gets the same 1.2 as a chapter played to
        // its last round.
        if (Global.instance.currDetailEntity.chapterDetailInfo.maxRound != 0 && roundCounts >= Global.instance.currDetailEntity.chapterDetailInfo.maxRound) {
            rate = 1.2f;
        }
        else if (Global.instance.currDetailEntity.chapterDetailInfo.maxRound == 0) {
            rate = 1.2f;
        }

        // The bands meet at their edges: round 10 gives 4, round 20 gives 10, round 30 gives 20
        // and round 40 gives 32. Round 15 gives 4 + 5 × 0.6 = 7, and rounds up to 10 give round ×
        // 0.4.
        if (roundCounts > bossTurn && roundCounts <= 20) {
            rate *= 4f + (roundCounts - bossTurn) * 0.6f;
        }
        else if (roundCounts > 20 && roundCounts <= 30) {
            rate *= 10f + (roundCounts - 20) * 1f;
        }
        else if (roundCounts > 30 && roundCounts <= 40) {
            rate *= 20f + (roundCounts - 30) * 1.2f;
        }
        else if (roundCounts > 40) {
            rate *= 32f + (roundCounts - 40) * 0.8f;
        }
        else {
            rate *= roundCounts * 0.4f;
        }

        // One random factor is shared by all three amounts.
        float stoneRate = Global.instance.currDetailEntity.chapterDetailInfo.stoneRate;
        float magicRate = Global.instance.currDetailEntity.chapterDetailInfo.magicRate;
        float crystalRate = Global.instance.currDetailEntity.chapterDetailInfo.crystalRate;

        float random = Global.random.Range(0.95f, 1.05f);

        result[0] = (int)(result[0] * stoneRate * rate * CityBuildingMgr.resourceRate * random * GraceEffects.resourceRate);
        result[1] = (int)(result[1] * magicRate * rate * CityBuildingMgr.resourceRate * random * GraceEffects.resourceRate);
        result[2] = (int)(result[2] * crystalRate * rate * CityBuildingMgr.resourceRate * random * GraceEffects.resourceRate);

        return result;
    }

    /// <summary>
    /// Finishing chapter class 101, 103 or 202 while owning fewer than 3, 4 or 5 tower entities
    /// gives tower 5, 7 or 13; otherwise the result is 0.
    /// </summary>
    private int GetRewardTowerID() {
        int result = 0;

        if (Global.instance.currDetailEntity.chapterDetailInfo.classID == 101 && TowerEntityMgr.towerEntityList.Count < 3) {
            result = 5;
        }
        else if (Global.instance.currDetailEntity.chapterDetailInfo.classID == 103 && TowerEntityMgr.towerEntityList.Count < 4) {
            result = 7;
        }
        else if (Global.instance.currDetailEntity.chapterDetailInfo.classID == 202 && TowerEntityMgr.towerEntityList.Count < 5) {
            result = 13;
        }

        return result;
    }

    /// <summary>
    /// Shows a reminder only on reaching round 7, 11, 13, 21 or 31. The texts for rounds 7 and 13
    /// depend on chapter class ID 1, 2 or any other value.
    /// </summary>
    private void ShowRoundRemind() {
        string title = string.Empty;
        string info = string.Empty;
        //怪物开始出现提示
        switch (roundCounts) {
            case monsterTurn1:
                if(Global.instance.currChapterEntity.chapterInfo.classID == 1) {
                    title = "呼啸的箭雨";
                    info = "开始出现远程怪物，注意提升队伍强度";
                }
                else if (Global.instance.currChapterEntity.chapterInfo.classID == 2) {
                    title = "其疾如风";
                    info = "开始出现骑士怪物，注意调整阵型减少冲击";
                } else {
                    title = "阴影中的匕首";
                    info = "开始出现刺客怪物，保护己方后排";
                }
                MessageMgr.SetRemind(title, info);
                break;
            case middleRound:
                title = "闪亮登场";
                info = "秘境能量渐趋稳定\n解锁试炼、奇遇任务\n概率出现商店和酒馆\n奖励道具品质提升";
                MessageMgr.SetRemind(title, info);
                break;
            case monsterTurn2:
                if (Global.instance.currChapterEntity.chapterInfo.classID == 1) {
                    title = "钢铁洪流";
                    info = "怪物种类更加复杂多样，注意阵容的合理搭配";
                }
                else if (Global.instance.currChapterEntity.chapterInfo.classID == 2) {
                    title = "荒野之息";
                    info = "秘境环境愈发狂暴，小心应对各种突发状况";
                } else {
                    title = "邪神的诅咒";
                    info = "秘境环境愈发狂暴，小心应对各种突发状况";
                }
                MessageMgr.SetRemind(title, info);
                break;
            case eliteTurn:
                title = "强者的洗礼";
                info = "概率出现敌人精英分队，注意自身实力的提升";
                MessageMgr.SetRemind(title, info);
                break;
            case highRound:
                title = "世界的恶意";
                info = "秘境逐渐展露对外来者的敌意，敌人数量及强度大幅提升，奖励道具品质提升";
                MessageMgr.SetRemind(title, info);
                break;
        }
    }
}
