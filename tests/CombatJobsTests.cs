using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Fresh;

// Main scene jobs M6 rounds and combat (with the combat units HeroCrl, MonsterCrl and MonsterAI),
// M7 commander, M15 events, M16 grace, M17 emergencies, M18 camera and M20 unit presentation, played
// as a new player does (a new game, depart from City, typed input), the rules they rest on, L1 effect
// behaviours, and the slips CameraCrl (a pinch does not pan) and HeroMgr.SummonReinforcements (every id).
public class CombatJobsTests
{
    const float FRAME = 1f / 30f;

    // A new game departed for chapter 1, 2 or 3 in Easy (2 and 3 unlocked with the City GM), the
    // round-1 blessing's first card taken, the Swordsman researched, 100 gold from the Main GM (its
    // console left open), and a Swordsman placed on each given screen point (cell (2,5) by default).
    static void Enter(int chapter, params string[] cells)
    {
        Enter(chapter, 1, cells);
    }

    // The same in difficulty 1 (Easy, 10 rounds) or 2 (Normal, 20 rounds: Easy finished, 25 points).
    static void Enter(int chapter, int difficulty, params string[] cells)
    {
        Fresh.Process(wipeSave: true);
        Program.Start();
        Global.random = new Random(7);
        if (chapter > 1 || difficulty > 1)
            Play("click GMBT", "click CityBT", "type InputField 1,3", "click FinishChapter", "type InputField 2,3", "click FinishChapter",
                "type InputField " + chapter + ",1", "click FinishChapter", "type InputField " + chapter + ",25", "click GetAchievementPoint",
                "toggle CityTg", "toggle ExploreTg");
        Play(new[] { "click PracticeBT", "click HammerBT", "click SacrificeBT" }[chapter - 1], "click Enter" + difficulty, "click DepartBT", "click ComfirmBT",
            "click TechBT", "toggle CombatToggle", "click UnlockSword", "click ResearchBT", "click DetailWd/CloseBT", "click TechnologyWd/CloseBT",
            "click GMBT", "click ExploreBT", "type InputField 100", "click AddGold", "click BuildingBT");
        foreach (string cell in cells.Length > 0 ? cells : new[] { "799 741" })
            Play("drag Building(Clone) " + cell);
        Play("click BuildingBT");
    }

    // Lets the fight run until the round closes (or the run is lost); returns what was printed.
    static string FightToEnd()
    {
        string log = "";
        for (int i = 0; i < 90 && GameMgr.currGameState == GameMgr.GameState.Combat && !GameMgr.isGameFailed; i++)
            log += Play("wait 1");
        Assert.True(GameMgr.isGameFailed || GameMgr.currGameState != GameMgr.GameState.Combat);
        return log;
    }

    // A round won quickly: the GM's Wudi makes the towers strong.
    static string Win()
    {
        return Play("click CombatBT", "click Wudi") + FightToEnd();
    }

    // Every monster of the wave takes a killing hit from killer; the round then closes without a
    // fight, so no roll of the fight comes before the round end's.
    static void KillWave(HeroCrl killer)
    {
        foreach (MonsterCrl monster in HeroMgr.monsterList.ToList())
        {
            monster.currLife = 1;
            monster.TakeDamage(1, killer);
        }
        FightToEnd();
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    // The active objects whose path ends with the given one, as the host program names them.
    static List<GameObject> All(string path)
    {
        List<GameObject> found = new List<GameObject>();
        Stack<Transform> open = new Stack<Transform>(Engine.Roots.Select(r => r.transform).Reverse());
        while (open.Count > 0)
        {
            Transform t = open.Pop();
            if (!t.gameObject.activeInHierarchy)
                continue;
            if (("/" + PathOf(t)).EndsWith("/" + path, StringComparison.Ordinal))
                found.Add(t.gameObject);
            for (int i = t.childCount - 1; i >= 0; i--)
                open.Push(t.GetChild(i));
        }
        return found;
    }

    static GameObject Obj(string path)
    {
        return All(path).FirstOrDefault();
    }

    static string Text(string path)
    {
        return Obj(path).GetComponent<Text>().text;
    }

    static TowerCrl Tower(int classID)
    {
        return HeroMgr.towerList.First(t => t.heroInfo.classID == classID);
    }

    [Fact]
    public void M6_CombatBT_WaveAndUnitsFight_VictoryOpensTheNextRound()
    {
        Enter(1);
        int tech = MineralMgr.tech;
        int gold = MineralMgr.gold;
        Assert.Equal("本回合研究点数：30", Text("RoundGoldText"));

        Play("click CombatBT");
        Assert.Equal(GameMgr.GameState.Combat, GameMgr.currGameState);
        Assert.Equal(14, HeroMgr.monsterList.Count);
        Assert.All(HeroMgr.monsterList, m => Assert.InRange(m.transform.position.z, 12f, 20f));
        Assert.Null(Obj("CombatBT"));
        MonsterCrl monster = HeroMgr.monsterList[0];
        TowerCrl tower = Tower(1);
        float startZ = monster.transform.position.z;

        // They find each other and close in: the tower and the commander on monsters, monsters on them.
        Play("wait 4");
        Assert.IsAssignableFrom<MonsterCrl>(tower.enemy);
        Assert.IsAssignableFrom<MonsterCrl>(HeroMgr.commander.enemy);
        Assert.Contains(HeroMgr.monsterList, m => m.enemy == tower || m.enemy == HeroMgr.commander);
        Assert.True(monster.isDead || monster.transform.position.z < startZ - 2f);

        // The Swordsman made strong (GM Wudi) so the round is won with no unit lost.
        string log = Play("click Wudi") + FightToEnd();
        Assert.Contains("tip: 战斗胜利！", log);
        Assert.True(monster.isDead);
        // Each kill is reported: the 14 Grunts complete "Defeat 10 Grunts".
        Assert.Contains(Global.instance.currChapterEntity.achievementList, a => a.achievementInfo.condition == "KillMonster" && a.isComplete);
        // Each Grunt pays its 3 gold and 10 exp.
        Assert.Equal((gold + 14 * 3).ToString(), Text("MineralTips/GoldText"));
        Assert.Equal(140, HeroMgr.commander.currExp);
        Assert.Equal(2, GameMgr.roundCounts);
        Assert.Equal("2", Text("RoundCountText"));
        Assert.Equal("当前波次:2", Text("CurrRoundText"));
        Assert.Equal((tech + 30).ToString(), Text("TechText"));
        Assert.Equal("本回合研究点数：32", Text("RoundGoldText"));
        Assert.Equal("60/60", Text("RemindTips/LifeText"));
        Assert.Equal(2001, GameMgr.nextMonsterID);
        Assert.Equal(14, GameMgr.nextMonsterCount);
        // The units stand again for the next round: a new tower, the commander healed, the buttons back.
        Assert.True(tower == null);
        Assert.Equal(300f, Tower(1).currLife);
        Assert.Equal(600f, HeroMgr.commander.currLife);
        Assert.NotNull(Obj("CombatBT"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void M6_KillsPay_ProspectingGoldSenseQuickStudyBlessingsAndSlowingEquipment()
    {
        Enter(1);
        Play("type InputField 702", "click AddGrace", "type InputField 703", "click AddGrace", "type InputField 708", "click AddGrace");
        TechEffects.ExecuteEffects("IncreaseGoldDrop");
        TechEffects.ExecuteEffects("ExpGetMore");
        HeroMgr.commander.AddSkillLevel(3);
        EquipmentMgr.WearEquipment(new ItemCrl(new ItemInfo { type = "ring", effect = "reduceSpeed", rate = 0.5f }, 1));
        EquipmentMgr.WearEquipment(new ItemCrl(new ItemInfo { type = "necklace", effect = "increaseExp", rate = 0.5f }, 1));
        Play("type InputField 3001", "click AddMonster", "click CombatBT", "wait 0.1");
        MonsterCrl warlord = HeroMgr.monsterList[0];
        Assert.Equal(1.2f * 0.5f, warlord.nav.speed, 3);

        TowerCrl tower = Tower(1);
        tower.currLife = 100;
        float attack = tower.currAttack_P;
        int gold = MineralMgr.gold;
        warlord.currLife = 1;
        warlord.TakeDamage(1, tower);
        warlord.TakeDamage(1, tower);
        Play("wait 0.04");
        // (30 gold + Gold Sense 1) x 1.1, and 150 exp x 1.1 x 1.5; the killing hit alone pays the blessings.
        Assert.True(warlord.isDead);
        Assert.Equal(gold + 34, MineralMgr.gold);
        Assert.Equal("<color=yellow>+ 34</color>", warlord.transform.Find("LifeBar/DeltaPrefab/Text").GetComponent<Text>().text);
        Assert.Equal(247, HeroMgr.commander.currExp);
        Assert.Equal(attack + 0.5f, tower.currAttack_P);
        Assert.Equal(102f, tower.currLife);

        // Windfall pays 1 gold with the round's research income.
        KillWave(tower);
        Assert.Equal(gold + 14 * 34 + 1, MineralMgr.gold);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void CombatUnits_WaveBeatsTowerAndCommander_LossesCostBaseHpUntilTheFailedSummary()
    {
        Enter(1);
        string log = Play("type InputField 3001", "click AddMonster", "click CombatBT") + FightToEnd();

        Assert.Contains("tip: 战斗失败！", log);
        int left = int.Parse(Regex.Match(log, @"remind: 失败: 战斗失败，扣除(\d+)点血量！").Groups[1].Value);
        Assert.InRange(left, 1, 14);
        // The commander costs 6, the Swordsman (energy 1) 1 and each monster left 1.
        Assert.Equal(60 - 6 - 1 - left, MineralMgr.currTotalHP);
        Assert.Equal(string.Format("{0}/60", 60 - 7 - left), Text("RemindTips/LifeText"));
        // A lost round still counts.
        Assert.Equal(2, GameMgr.roundCounts);
        Assert.Empty(HeroMgr.monsterList);
        Assert.False(HeroMgr.commander.isDead);
        Assert.Equal(GameMgr.GameState.Normal, GameMgr.currGameState);

        for (int i = 0; i < 4 && !GameMgr.isGameFailed; i++)
            log = Play("type InputField 3001", "click AddMonster", "click CombatBT") + FightToEnd();
        Assert.True(GameMgr.isGameFailed);
        Assert.Equal("0/60", Text("RemindTips/LifeText"));
        Assert.Equal("<color=red>探索失败</color>", Text("FaildWd/TitleText"));
        Assert.Contains("[Umeng] GA.FailLevel 101", log);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void M6_LastRound_SummaryCreditsTheCityAndSaves()
    {
        Enter(1);
        int stone = CityResourceMgr.instance.stone;
        string log = Play("type InputField 10", "click ChangeRound") + Win();

        Assert.Contains("[Umeng] GA.FinishLevel 101", log);
        Assert.Equal("<color=red>探索完成</color>", Text("FaildWd/TitleText"));
        int gained = int.Parse(Text("FaildWd/StoneText"));
        Assert.True(gained > 0);
        Assert.Equal(stone + gained, CityResourceMgr.instance.stone);
        // Chapter 101 finished with fewer than 3 towers gives tower 5.
        Assert.StartsWith("<color=yellow>获得新英灵:", Text("FaildWd/DescText"));
        Assert.Equal(10, GameMgr.roundCounts);

        Fresh.Process(wipeSave: false);
        Global.instance.Init();
        Assert.True(ChapterMgr.instance.chapterList[0].chapterDetailList[0].isFinish);
        Assert.Equal(stone + gained, CityResourceMgr.instance.stone);
        Assert.Contains(TowerEntityMgr.towerEntityList, t => t.buildingInfo.classID == 5);
    }

    [Fact]
    public void M6_RoundTypeLevelAndWaveFollowTheRoundCount()
    {
        Enter(1, 2);
        Play("type InputField 9", "click ChangeRound");
        Win();
        Assert.Equal(10, GameMgr.roundCounts);
        Assert.Equal(RoundType.Boss, GameMgr.currRoundType);
        Assert.Equal(GameLevel.Low, GameMgr.currGameLevel);
        Assert.Equal(3001, GameMgr.nextMonsterID);
        Assert.Equal(2, GameMgr.nextMonsterCount);

        string log = Play("click CombatBT");
        Assert.Equal(2, HeroMgr.monsterList.Count);
        // Round 10 at Low in Normal (base and growth 1): the Warlord's 800 life times 1 + 0.32 * 9.
        Assert.Equal(800f * (1f + 0.32f * 9f), HeroMgr.monsterList[0].heroInfo.combatInfo.life, 1);
        log += Play("click Wudi") + FightToEnd();
        Assert.Equal(11, GameMgr.roundCounts);
        Assert.Equal(GameLevel.Middle, GameMgr.currGameLevel);
        Assert.Equal(RoundType.Normal, GameMgr.currRoundType);
        Assert.Equal(24, GameMgr.nextMonsterCount);
        Assert.Contains(GameMgr.nextMonsterID, new[] { 2001, 2003 });
        Assert.Contains("remind: 闪亮登场: ", log);

        // The level never goes back down.
        Play("type InputField 3", "click ChangeRound");
        Win();
        Assert.Equal(4, GameMgr.roundCounts);
        Assert.Equal(GameLevel.Middle, GameMgr.currGameLevel);
        Assert.Equal(24, GameMgr.nextMonsterCount);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Combat_DamageDodgeAndCritical()
    {
        Enter(1);
        // A Sharpshooter (Weak Spot: 20% critical) beside the Swordsman (Evasion: 20% dodge).
        Play("click TechBT", "toggle CombatToggle", "click UnlockArcher", "click ResearchBT", "click DetailWd/CloseBT", "click TechnologyWd/CloseBT",
            "click BuildingBT", "drag Building(Clone)#2 1101 439", "touch 1101 439", "click UpgradeBT", "click BuildingInfoTips/Mask", "click BuildingBT",
            "click CombatBT");
        TowerCrl sharpshooter = Tower(4);
        TowerCrl swordsman = Tower(1);
        MonsterCrl grunt = HeroMgr.monsterList[0];
        grunt.currLife = 20000f;
        swordsman.currLife = 5000f;

        // Attack 42 against defence 0 hits for 42, a critical for twice that; rate 2 doubles it.
        int criticals = 0;
        for (int i = 0; i < 200; i++)
        {
            float before = grunt.currLife;
            grunt.TakeDamage(1f, sharpshooter);
            float damage = before - grunt.currLife;
            string shown = grunt.floatText.obj.transform.Find("Text").GetComponent<Text>().text;
            if (damage > 50f)
            {
                criticals++;
                Assert.Equal(84f, damage, 2);
                Assert.Equal("<color=red>暴击 -84</color>", shown);
            }
            else
            {
                Assert.Equal(42f, damage, 2);
                Assert.Equal("-42", shown);
            }
        }
        Assert.InRange(criticals, 15, 75);
        float life = grunt.currLife;
        grunt.TakeDamage(2f, swordsman);
        Assert.Equal(60f, life - grunt.currLife, 2);

        // The Grunt's attack 8 (times 0.8 in round 1 of Easy) against defence 10 hits for 6.4 * 100 / 110,
        // unless the Swordsman dodges.
        int dodges = 0;
        for (int i = 0; i < 200; i++)
        {
            float before = swordsman.currLife;
            swordsman.TakeDamage(1f, grunt);
            if (before == swordsman.currLife)
            {
                dodges++;
                Assert.Equal("闪避", swordsman.floatText.obj.transform.Find("Text").GetComponent<Text>().text);
            }
            else
                Assert.Equal(640f / 110f, before - swordsman.currLife, 2);
        }
        Assert.InRange(dodges, 15, 75);

        // Hits that land after the round closed are dropped.
        Play("click Wudi");
        FightToEnd();
        life = HeroMgr.commander.currLife;
        HeroMgr.commander.TakeDamage(1f, Tower(1));
        Assert.Equal(life, HeroMgr.commander.currLife);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void M7_Commander_ExpLevelSkillWindowAndSkillButtons()
    {
        Enter(1);
        Assert.Equal("Lv.1", Text("CommanderTips/LevelText"));
        Assert.NotNull(Obj("SkillBT/Redpoint"));

        Play("type InputField 400", "click AddExp");
        Assert.Equal(2, HeroMgr.commander.skillPoint);
        Assert.Equal("Lv.2", Text("CommanderTips/LevelText"));
        Assert.Equal("0/800", Text("CommanderTips/ExpText"));
        Assert.Equal("660/660", Text("CommanderTips/LifeText"));
        Assert.Equal("100/110", Text("CommanderTips/ManaText"));
        Assert.NotNull(Obj("Effect/Effect_020009(Clone)"));

        // Two points: Quake (skill 2, first column) and Mending Light (skill 4, third column).
        string log = Play("click SkillBT");
        Assert.Equal("剩余技能点数：2", Text("SkillPointText"));
        Assert.Equal(3, All("AddBG").Count);
        log = Play("click AddBG", "click AddBG#3");
        Assert.Contains("tip: 技能升级成功！", log);
        Assert.Equal("Lv.1", Text("SkillLayout/Skill(Clone)/SkillLevelText"));
        Assert.Equal(1, HeroMgr.commander.skillLevel1);
        Assert.Equal(1, HeroMgr.commander.skillLevel3);
        Assert.Equal("剩余技能点数：0", Text("SkillPointText"));
        // No point left: no add buttons, no red point.
        Assert.Empty(All("AddBG"));
        Assert.Null(Obj("SkillBT/Redpoint"));
        Play("click SkillWd/CloseBT");

        Play("click CombatBT", "wait 3");
        Assert.NotNull(Obj("Skill1"));
        Assert.NotNull(Obj("Skill2"));
        Assert.Null(Obj("Skill3"));
        Assert.Equal("30", Text("Skill1/ManaText"));
        Play("click Skill1");
        Assert.Equal("70/110", Text("CommanderTips/ManaText"));
        // On cooldown: the button refuses, the overlay tips.
        Assert.NotNull(Obj("Skill1/CoolDown"));
        log = Play("click Skill1", "click Skill1/CoolDown");
        Assert.Equal("70/110", Text("CommanderTips/ManaText"));
        Assert.Contains("tip: 技能处于冷却中！", log);
        // Mending Light costs 40. Mana carries over to the next round, cooldowns do not: the 30 left
        // refuse it, and just pay for Quake.
        Play("click Skill2");
        Assert.Equal("30/110", Text("CommanderTips/ManaText"));
        Play("click Wudi");
        FightToEnd();
        Play("click CombatBT");
        Assert.Equal("30/110", Text("CommanderTips/ManaText"));
        Assert.NotNull(Obj("Skill2/NoMana"));
        Assert.Null(Obj("Skill1/NoMana"));
        Assert.Null(Obj("Skill1/CoolDown"));
        log = Play("click Skill2", "click Skill2/NoMana");
        Assert.Equal("30/110", Text("CommanderTips/ManaText"));
        Assert.Contains("tip: 能量不足！", log);
        Play("click Skill1");
        Assert.Equal("0/110", Text("CommanderTips/ManaText"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void M7_ExpGivesOneLevelAtATime_PointsUpToLevel10_UltimateFromLevel6()
    {
        Enter(1);
        Play("type InputField 5000", "click AddExp");
        Assert.Equal(2, HeroMgr.commander.level);
        Assert.Equal("4600/800", Text("CommanderTips/ExpText"));
        Play("type InputField 0", "click AddExp", "click AddExp", "click AddExp", "click AddExp");
        // 400, 800, 1200 and 1600 to level 5; level 6 needs 2400.
        Assert.Equal(5, HeroMgr.commander.level);
        Assert.Equal("1000/2400", Text("CommanderTips/ExpText"));
        Play("click SkillBT");
        Assert.Equal("剩余技能点数：5", Text("SkillPointText"));
        Assert.Equal(3, All("AddBG").Count);
        Play("click SkillWd/CloseBT", "type InputField 1400", "click AddExp", "click SkillBT");
        Assert.Equal(4, All("AddBG").Count);
        Play("click SkillWd/CloseBT");

        for (int level = 7; level <= 12; level++)
        {
            Play("type InputField " + HeroMgr.commander.maxExp, "click AddExp");
            Assert.Equal(level, HeroMgr.commander.level);
            Assert.Equal(Math.Min(level, 10), HeroMgr.commander.skillPoint);
        }
        Assert.Equal("Lv.12", Text("CommanderTips/LevelText"));

        // War Cry (skill 5, Skill3): 60% more attack for the towers and the commander, taken back
        // when the round closes.
        Play("click SkillBT", "click AddBG#4", "click SkillWd/CloseBT", "click CombatBT", "click Skill3");
        TowerCrl tower = Tower(1);
        Assert.Equal(48f, tower.currAttack_P, 3);
        Assert.Equal((30f + 11 * 4f) * 1.6f, HeroMgr.commander.currAttack_P, 3);
        FightToEnd();
        Assert.Equal(30f, tower.currAttack_P, 3);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void M15_EventCardsAfterARound_BattleEventPaysAfterItsFight()
    {
        Enter(1);
        Play("type InputField 4", "click ChangeRound", "click CombatBT");
        // After an elite round the card roll always passes, for that round alone.
        GameMgr.currRoundType = RoundType.Elite;
        KillWave(Tower(1));
        Assert.Equal(50, EventMgr.eventRate);
        List<GameObject> cards = All("SelectEventWd/EventLayout/EventSample(Clone)");
        Assert.Equal(2, cards.Count);
        string title = cards[0].transform.Find("TitleText").GetComponent<Text>().text;
        EventInfo chosen = ConfigManager.ReadDict<int, EventInfo>("EventInfo").Values.First(e => e.name == title);
        string log = Play("click ComfirmBT");
        Assert.Null(Obj("SelectEventWd"));
        // The seeded roll offers a reward card first.
        Assert.Equal("reward", chosen.type);
        Assert.Contains("tip: 奖励已加入背包！", log);

        // A battle: 16 Brutes next, the round count on hold, two of items 1 and 4 after the fight.
        Play("click RewardWd/ConfirmBT");
        Play("type InputField 401", "click AddEvent");
        Assert.Equal("事件阶段", Text("RoundCountText"));
        Play("click CombatBT");
        Assert.Equal(16, HeroMgr.monsterList.Count);
        Assert.All(HeroMgr.monsterList, m => Assert.Equal(2003, m.heroInfo.classID));
        Play("click Wudi");
        FightToEnd();
        Assert.Null(EventMgr.currEvent);
        Assert.Equal(5, GameMgr.roundCounts);
        Assert.Equal("5", Text("RoundCountText"));
        Assert.NotNull(Obj("RewardWd"));
        Assert.Equal(2, EventMgr.RewardList.Sum(i => i.count));
        Assert.All(EventMgr.RewardList, i => Assert.Contains(i.itemInfo.classID, new[] { 1, 4 }));
        Play("click RewardWd/ConfirmBT");
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void M15_TrialFightsWithoutTowers_LostTrialPaysNothingAndCostsNoBaseHp()
    {
        Enter(1);
        string log = Play("type InputField 507", "click AddEvent", "type InputField 3001", "click AddMonster", "click CombatBT");
        Assert.Empty(HeroMgr.towerList);
        // Three at each of the four trial points around the commander.
        Assert.Equal(12, HeroMgr.monsterList.Count);
        log += FightToEnd();
        Assert.Contains("remind: 失败: 试炼失败，提升主将能力能够更加轻松地通过试炼！", log);
        Assert.Equal(60, MineralMgr.currTotalHP);
        Assert.Equal(1, GameMgr.roundCounts);
        Assert.Null(EventMgr.currEvent);
        Assert.Null(Obj("RewardWd"));

        // A commander of level 10 wins it: one of the trial's items.
        for (int i = 0; i < 9; i++)
            Play("type InputField " + HeroMgr.commander.maxExp, "click AddExp");
        Play("type InputField 507", "click AddEvent", "click CombatBT");
        FightToEnd();
        Assert.Equal(1, GameMgr.roundCounts);
        Assert.Equal(2, EventMgr.RewardList.Sum(i => i.count));
        Assert.All(EventMgr.RewardList, i => Assert.Contains(i.itemInfo.classID, new[] { 10, 11, 12, 13, 14, 7, 8 }));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void M16_BlessingsOfferedAtRounds1And6_TheChosenOneApplies()
    {
        Fresh.Process(wipeSave: true);
        Program.Start();
        Play("click PracticeBT", "click Enter1", "click DepartBT");
        List<GameObject> cards = All("GraceWd/GraceLayout/GraceSample(Clone)");
        Assert.Equal(3, cards.Count);
        // Item blessings come first.
        Assert.StartsWith("Gift of ", cards[0].transform.Find("TitleText").GetComponent<Text>().text);
        int items = ItemMgr.ItemList.Sum(i => i.count);
        string log = Play("click ComfirmBT");
        Assert.Contains("tip: 道具已加入背包！", log);
        Assert.Equal(items + 1, ItemMgr.ItemList.Sum(i => i.count));
        Assert.Null(Obj("GraceWd"));

        // A buff lasts until the next blessing round; round 6 offers item and buff blessings.
        Play("click GMBT", "click ExploreBT", "type InputField 801", "click AddGrace", "type InputField 705", "click AddGrace",
            "type InputField 5", "click ChangeRound", "click CombatBT");
        FightToEnd();
        Assert.Equal(6, GameMgr.roundCounts);
        cards = All("GraceWd/GraceLayout/GraceSample(Clone)");
        Assert.Equal(3, cards.Count);
        Assert.Equal(1f, GraceEffects.manaReduce);
        Assert.Equal(0.95f, GraceEffects.buildingDiscount, 3);
        EventInfo last = ConfigManager.ReadDict<int, EventInfo>("EventInfo").Values.First(e => e.name == cards[2].transform.Find("TitleText").GetComponent<Text>().text);
        Assert.Equal("buffGrace", last.type);
        log = Play("click ComfirmBT#3");
        Assert.Contains("tip: 神恩已生效！", log);
        Assert.Null(Obj("GraceWd"));
        Assert.Empty(All("GraceSample(Clone)"));
        bool[] buffs =
        {
            GraceEffects.manaReduce == 0.5f, GraceEffects.isStarAttack, GraceEffects.isEagleEye, GraceEffects.isStoneSkin,
            GraceEffects.protectHP == 1, GraceEffects.commanderProp, GraceEffects.isReinforcement,
        };
        Assert.Equal(new[] { last.scriptID - 801 }, Enumerable.Range(0, buffs.Length).Where(i => buffs[i]));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void M16_GraceEffects_BaseHpDiscountManaAndStoneSkinWithItsReversal()
    {
        Enter(1);
        Play("type InputField 701", "click AddGrace");
        Assert.Equal("80/80", Text("RemindTips/LifeText"));

        // Fortune: 5% off recruiting (the Swordsman's 40 gold).
        int gold = MineralMgr.gold;
        Play("type InputField 705", "click AddGrace", "click BuildingBT", "drag Building(Clone) 1101 439", "click BuildingBT");
        Assert.Equal(gold - 38, MineralMgr.gold);

        // Dream halves the skills' mana.
        Play("type InputField 801", "click AddGrace", "click SkillBT", "click AddBG", "click SkillWd/CloseBT",
            "type InputField 804", "click AddGrace", "click CombatBT");
        Assert.Equal("15", Text("Skill1/ManaText"));
        Play("click Skill1");
        Assert.Equal("85/100", Text("CommanderTips/ManaText"));

        // Stone Skin: 30% more defence for the commander and the towers while the round lasts.
        TowerCrl tower = Tower(1);
        Assert.Equal(13f, HeroMgr.commander.currDefence_P, 3);
        Assert.Equal(13f, tower.currDefence_P, 3);
        Assert.Equal(6.5f, tower.currDefence_M, 3);
        Play("click Wudi");
        FightToEnd();
        Assert.Equal(10f, tower.currDefence_P, 3);
        Assert.Equal(5f, tower.currDefence_M, 3);
        Assert.Equal(10f, HeroMgr.commander.currDefence_P, 3);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void M17_TornadoInChapter2_PlacedRemindedSlowsUnitsAndEndsWithTheRound()
    {
        // Swordsmen on cells (1,1) and (5,1): one stands in a tornado whichever pair of points it takes.
        Enter(2, "699 339", "1101 339");
        string log = Play("type InputField 14", "click ChangeRound", "click UnlockDevice", "click UnlockArray");
        Assert.Matches("remind: 突发事件: .+", log);
        Assert.NotNull(Obj("MessageMgr/RemindWd"));
        List<GameObject> tornados = All("Effect/Effect_050030(Clone)");
        Assert.Equal(2, tornados.Count);
        Play("click RemindWd/CloseBT");
        Assert.Null(Obj("MessageMgr/RemindWd"));

        Play("click CombatBT");
        List<TowerCrl> slowed = HeroMgr.towerList.Where(t => t.isInEmergency).ToList();
        TowerCrl tower = Assert.Single(slowed);
        Assert.Equal(1f, tower.nav.speed, 3);
        Play("click Wudi");
        FightToEnd();
        // The round closes the emergency: the effects go and the slow is taken back.
        Assert.All(tornados, t => Assert.True(t == null));
        Assert.Equal(2f, tower.nav.speed, 3);
        Assert.False(tower.isInEmergency);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void M17_EmergencyRolls_OnlyLaterChaptersFromRound13_TwoPerTenRounds_ChapterPools()
    {
        Enter(1);
        Assert.Empty(Rolls("14", 40));

        Enter(2);
        Assert.Empty(Rolls("12", 40));
        List<EmergencyType> rolled = Rolls("14", 40);
        Assert.Equal(2, rolled.Count);
        // Round 21 (one roll a round) starts a new window of ten rounds.
        rolled.AddRange(Rolls("21", 1));
        rolled.AddRange(Rolls("24", 40));
        Assert.Equal(4, rolled.Count);
        Assert.All(rolled, e => Assert.Contains(e, new[] { EmergencyType.Strike, EmergencyType.SandStorm, EmergencyType.Tornado }));

        Enter(3);
        rolled = Rolls("14", 40);
        Assert.Equal(2, rolled.Count);
        Assert.All(rolled, e => Assert.Contains(e, new[] { EmergencyType.Strike, EmergencyType.DefenceCurse, EmergencyType.HPCurse }));
    }

    // The emergencies IsEmergency draws in some tries at the round typed into the GM.
    static List<EmergencyType> Rolls(string round, int tries)
    {
        Play("type InputField " + round, "click ChangeRound");
        List<EmergencyType> rolled = new List<EmergencyType>();
        for (int i = 0; i < tries; i++)
        {
            EmergencyMgr.CancelEmergency();
            EmergencyMgr.IsEmergency();
            if (EmergencyMgr.currEmergency != EmergencyType.None)
                rolled.Add(EmergencyMgr.currEmergency);
        }
        EmergencyMgr.CancelEmergency();
        return rolled;
    }

    [Fact]
    public void M17_CursesAndStrikeInChapter3()
    {
        Enter(3, "699 339", "1101 339");

        // The emergency the round-end roll would draw, set as the GM's UnlockDevice sets the Tornado.
        // Defence Curse: every unit's defence halved in combat, given back when the round closes.
        EmergencyMgr.currEmergency = EmergencyType.DefenceCurse;
        Play("click CombatBT", "wait 0.5");
        TowerCrl tower = HeroMgr.towerList[0];
        Assert.All(HeroMgr.towerList, t => Assert.Equal(5f, t.currDefence_P, 3));
        Play("click Wudi");
        FightToEnd();
        Assert.Equal(10f, tower.currDefence_P, 3);

        // HP Curse: two curse fields placed before the fight drain the units standing in them.
        EmergencyMgr.currEmergency = EmergencyType.HPCurse;
        string log = Play("click UnlockArray");
        Assert.Matches("remind: 突发事件: .+", log);
        Assert.Equal(2, All("Effect/Effect_090010(Clone)").Count);
        Play("click RemindWd/CloseBT", "click CombatBT", "wait 1");
        TowerCrl cursed = Assert.Single(HeroMgr.towerList, t => t.isInEmergency);
        Assert.InRange(cursed.currLife, 300f * (1 - 0.05f * 1.2f), 300f * (1 - 0.05f * 0.8f));
        Play("click Wudi");
        FightToEnd();

        // Strike: half the wave comes from behind and the camera pulls back.
        EmergencyMgr.currEmergency = EmergencyType.Strike;
        Play("click CombatBT");
        Assert.Equal(-6f, Camera.main.transform.position.z, 3);
        Assert.Equal(7, HeroMgr.monsterList.Count(m => m.transform.position.z < 0f));
        Assert.Equal(7, HeroMgr.monsterList.Count(m => m.transform.position.z > 10f));
        Assert.Empty(Engine.Exceptions);
    }

    static Vector3 CameraPos()
    {
        return Camera.main.transform.position;
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 1e-3f, expected + " != " + actual);
    }

    [Fact]
    public void M18_Camera_PanAndPinchWithinBounds_APosePerState()
    {
        Enter(1);
        Near(new Vector3(3.5f, 12f, -2f), CameraPos());

        Play("touch 960 540 960 300");
        Vector3 panned = CameraPos();
        Assert.True(panned.z > -1.5f);
        Assert.Equal(3.5f, panned.x, 3);
        Assert.Equal(12f, panned.y, 3);
        Play("touch 960 540 1400 540");
        Assert.True(CameraPos().x < 3f);
        for (int i = 0; i < 8; i++)
            Play("touch 960 1000 960 80", "touch 100 540 1800 540");
        Near(new Vector3(-4f, 12f, 8f), CameraPos());

        // Spreading two fingers moves the camera in along its view, down to height 5.
        Play("click CombatBT", "click BuildingBT");
        Vector3 before = CameraPos();
        Play("pinch 960 540 100 600");
        Vector3 zoomed = CameraPos();
        Assert.True(zoomed.y < before.y);
        Assert.Equal(before.x, zoomed.x, 3);
        for (int i = 0; i < 10; i++)
            Play("pinch 960 540 100 1800");
        Assert.Equal(5f, CameraPos().y, 3);

        Play("click Wudi");
        FightToEnd();
        Play("click BuildingBT");
        Near(new Vector3(3.6f, 9.3f, 3f), CameraPos());
        Near(new Vector3(0f, -1f, 0f), Camera.main.transform.forward);
        Play("click BuildingBT");
        Near(new Vector3(3.5f, 12f, -2f), CameraPos());
        Assert.Empty(Engine.Exceptions);
    }

    // A screen touch of two fingers: the first holds still, the second moves right.
    static void TwoFingers(TouchPhase phase, float secondX)
    {
        Touch held = new Touch { fingerId = 0, position = new Vector2(960f, 540f), phase = phase == TouchPhase.Moved ? TouchPhase.Stationary : phase, tapCount = 1 };
        Touch moving = new Touch { fingerId = 1, position = new Vector2(secondX, 540f), deltaPosition = new Vector2(phase == TouchPhase.Moved ? 10f : 0f, 0f), phase = phase, tapCount = 1 };
        Input.SetTouches(held, moving);
        Engine.Step(FRAME);
    }

    [Fact]
    public void Slip2_CameraPinch_DoesNotPan()
    {
        Enter(1);
        Vector3 before = CameraPos();
        float startTime = -1f;
        EventSystem.EventCallback onStart = (id, args) => startTime = ((EasyEventArgs)args[0]).ActionTime;
        EventSystem.SubscribeToEvent(EventID.ET_Touch2Start, onStart);
        TwoFingers(TouchPhase.Began, 1060f);
        EventSystem.UnsubscribeFromEvent(EventID.ET_Touch2Start, onStart);
        Assert.Equal(0f, startTime);
        for (float x = 1070f; x <= 1100f; x += 10f)
            TwoFingers(TouchPhase.Moved, x);
        TwoFingers(TouchPhase.Ended, 1100f);
        Input.SetTouches();
        Engine.Step(FRAME);

        // Zoomed in along the view (pitch 60: down and forward), not moved sideways.
        Vector3 after = CameraPos();
        Assert.True(after.y < before.y - 0.1f);
        Assert.Equal(before.x, after.x, 3);
        Assert.Equal((before.y - after.y) * 0.5f / 0.866f, after.z - before.z, 2);

        // One finger alone still pans.
        Play("touch 960 540 1400 540");
        Assert.True(CameraPos().x < after.x - 0.5f);
    }

    [Fact]
    public void M20_LifeBarsFloatTextsAnimationsAndEffectsFollowTheFight()
    {
        Enter(1);
        GameObject commanderBar = HeroMgr.commander.transform.Find("LifeBar/Slider").gameObject;
        Assert.False(commanderBar.activeSelf);
        Play("click SkillBT", "click AddBG", "click SkillWd/CloseBT", "click CombatBT", "wait 3");
        for (int i = 0; i < 300 && (HeroMgr.commander.currLife == 600f || !HeroMgr.monsterList.Any(m => m.currLife < m.heroInfo.combatInfo.life)); i++)
            Engine.Step(FRAME);

        TowerCrl tower = Tower(1);
        Animator towerAnimator = tower.GetComponent<Animator>();
        Assert.Contains("Attack", towerAnimator.triggers);
        // The Swordsman's 0.6 s swing is played to fit its 1 s attack rate.
        Assert.Equal(0.6f, towerAnimator.speed, 3);
        // Bars face the camera (turned again each frame after the unit turns).
        Assert.All(HeroMgr.monsterList.Concat<HeroCrl>(HeroMgr.towerList), u =>
            Assert.True(Vector3.Dot(Camera.main.transform.forward, u.lifeBar.lifeBar.transform.forward) > 0.98f));

        MonsterCrl hurt = HeroMgr.monsterList.First(m => m.currLife < m.heroInfo.combatInfo.life);
        Slider bar = hurt.transform.Find("LifeBar/Slider").GetComponent<Slider>();
        Assert.True(bar.gameObject.activeInHierarchy);
        Assert.Equal(hurt.currLife / hurt.heroInfo.combatInfo.life, bar.value, 3);
        Assert.Matches(@"^(-\d+|闪避|<color=red>暴击 -\d+</color>)$", hurt.transform.Find("FloatText(Clone)/Text").GetComponent<Text>().text);

        Assert.True(commanderBar.activeSelf);
        Assert.Equal(HeroMgr.commander.currLife / 600f, commanderBar.GetComponent<Slider>().value, 3);
        Assert.Equal(string.Format("{0}/600", (int)HeroMgr.commander.currLife), Text("CommanderTips/LifeText"));

        // Quake: the commander's skill animation and its effect at his feet.
        Vector3 castAt = HeroMgr.commander.transform.position;
        Play("click Skill1", "wait 1");
        Assert.Contains("Skill1", HeroMgr.commander.GetComponent<Animator>().triggers);
        Near(castAt, Obj("Effect/Effect_010028(Clone)").transform.position);

        // The dead play Die, hide their bar and go; float texts hide after a second.
        List<MonsterCrl> wave = HeroMgr.monsterList.ToList();
        List<Animator> animators = wave.Select(m => m.GetComponent<Animator>()).ToList();
        List<GameObject> bars = wave.Select(m => m.transform.Find("LifeBar/Slider").gameObject).ToList();
        Play("click Wudi");
        FightToEnd();
        Play("wait 5");
        Assert.All(wave, m => Assert.True(m == null));
        Assert.All(animators, a => Assert.Equal("Die", a.triggers.Last()));
        Assert.All(bars, b => Assert.False(b.activeSelf));
        Assert.Empty(All("FloatText(Clone)"));
        Assert.Empty(All("Effect/Effect_010028(Clone)"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Slip3_Reinforcements_RallySummonsOneEachRound_EveryIdIsDrawn()
    {
        Enter(1);
        Play("type InputField 807", "click AddGrace", "click CombatBT");
        TowerCrl reinforcement = Assert.Single(HeroMgr.reinforcementsList);
        Assert.Contains(reinforcement, HeroMgr.towerList);
        Assert.Contains(reinforcement.heroInfo.classID, new[] { 1001, 1002, 1007, 1008, 1011 });
        Play("wait 2");
        Assert.True(reinforcement.isReinforcement);
        Assert.NotNull(reinforcement.enemy);
        // Stat refreshes (research, the golem) reach the reinforcement too.
        HeroMgr.ResetTowerProp();
        Assert.Equal(HeroMgr.GetHeroInfo(reinforcement.heroInfo.classID).combatInfo.life, reinforcement.baseTowerInfo.combatInfo.life);
        Play("click Wudi");
        FightToEnd();
        Assert.Empty(HeroMgr.reinforcementsList);
        Assert.True(reinforcement == null);

        Assert.Equal(new[] { 1001, 1002, 1007, 1008, 1011 }, Draws(GameLevel.Low));
        Assert.Equal(new[] { 1002, 1003, 1004, 1008, 1009, 1011, 1012, 1014 }, Draws(GameLevel.Middle));
        Assert.Equal(new[] { 1004, 1010, 1012, 1013, 1014 }, Draws(GameLevel.High));
        Assert.Empty(Engine.Exceptions);
    }

    // The distinct reinforcements 100 summons bring at a level.
    static int[] Draws(GameLevel level)
    {
        GameMgr.currGameLevel = level;
        for (int i = 0; i < 100; i++)
            HeroMgr.SummonReinforcements();
        Engine.Step(FRAME);
        int[] ids = HeroMgr.reinforcementsList.Select(t => t.heroInfo.classID).Distinct().OrderBy(id => id).ToArray();
        HeroMgr.ResetReinforcements();
        return ids;
    }

    // An object with one effect behaviour, its fields set before it wakes.
    static T Effect<T>(string name, Action<T> setup = null) where T : MonoBehaviour
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        T behaviour = go.AddComponent<T>();
        if (setup != null)
            setup(behaviour);
        go.SetActive(true);
        return behaviour;
    }

    static void Frames(float seconds)
    {
        for (int i = 0; i < (int)Math.Round(seconds / FRAME); i++)
            Engine.Step(FRAME);
    }

    [Fact]
    public void L1_EffectBehaviours_ChangeTheirObjectsOverFrames()
    {
        Fresh.Process(wipeSave: true);
        GameObject cameraObj = new GameObject("Main Camera");
        cameraObj.tag = "MainCamera";
        cameraObj.AddComponent<Camera>();
        cameraObj.transform.position = new Vector3(0f, 10f, -10f);

        DelayActive delayed = Effect<DelayActive>("DelayActive", b => b.m_DelayTime = 0.5f);
        DelayDestroyBhr doomed = Effect<DelayDestroyBhr>("DelayDestroyBhr", b => b.delayTime = 0.5f);
        DelayDestroyBhr spared = Effect<DelayDestroyBhr>("Spared", b => b.delayTime = 0.5f);
        spared.reset(0f);
        FxBillboard billboard = Effect<FxBillboard>("FxBillboard");
        billboard.transform.position = new Vector3(5f, 0f, 0f);
        AnimationScrollTexture scroll = Effect<AnimationScrollTexture>("Scroll", b => { b.gameObject.AddComponent<MeshRenderer>(); b.m_Speed = 0.5f; });
        AutoRotary rotary = Effect<AutoRotary>("AutoRotary", b => b.vector = new Vector3(0f, 90f, 0f));
        MeshRenderer faded = null;
        MaterialAlphaFadeEffect fade = Effect<MaterialAlphaFadeEffect>("Fade", b =>
        {
            faded = new GameObject("Mesh").AddComponent<MeshRenderer>();
            faded.transform.SetParent(b.transform);
            faded.material.SetColor("_TintColor", new Color(1f, 1f, 1f, 0.8f));
            b.m_Duration = 1f;
            b.m_Repeat = false;
        });
        MoveEffect move = Effect<MoveEffect>("Move", b => { b.m_XSpeed = 1f; b.m_Duration = 1f; b.m_Relation = MoveEffect.Relation.World; });
        RandomRotationEffect spin = Effect<RandomRotationEffect>("RandomRotation", b => b.m_Internal = 0.1f);
        RotateAnimation rotate = Effect<RotateAnimation>("RotateAnimation");
        RotateAnimation hidden = Effect<RotateAnimation>("Hidden");
        hidden.GetComponent<Renderer>().enabled = false;
        RotateAroundEffect around = Effect<RotateAroundEffect>("RotateAround", b => { b.m_Rotate = new Vector3(0f, 0f, 90f); b.m_Duration = 1f; });
        ScaleCurvesEffect scale = Effect<ScaleCurvesEffect>("Scale", b => { b.transform.localScale = new Vector3(2f, 2f, 2f); b.gameObject.AddComponent<Projector>(); });
        StayEffect stay = Effect<StayEffect>("Stay", b => b.transform.SetParent(new GameObject("Mover").transform));
        Assert.Equal(Vector3.zero, scale.transform.localScale);

        Frames(FRAME);
        Assert.False(delayed.gameObject.activeSelf);
        Quaternion firstSpin = spin.transform.rotation;
        stay.transform.parent.position = new Vector3(0f, 0f, 3f);

        Frames(0.5f - FRAME);
        Assert.Equal(1f, scale.transform.localScale.x, 1);
        Assert.Equal(0.5f, scale.GetComponent<Projector>().orthographicSize, 1);
        Assert.Equal(0.4f, faded.material.GetColor("_TintColor").a, 1);
        Assert.Equal(0.5f, move.transform.position.x, 1);

        Frames(0.6f);
        Assert.True(delayed.gameObject.activeSelf);
        Assert.True(doomed == null);
        Assert.False(spared == null);
        Near(Vector3.Normalize(cameraObj.transform.position - billboard.transform.position), billboard.transform.forward);
        Assert.Equal(-Time.time * 0.5f, scroll.GetComponent<Renderer>().material.mainTextureOffset.y, 1);
        Assert.Equal(Quaternion.Euler(0f, 99f, 0f).eulerAngles.y, rotary.transform.eulerAngles.y, 0);
        Assert.Equal(0.8f, faded.material.GetColor("_TintColor").a, 3);
        Assert.Equal(0.1f, move.transform.position.x, 1);
        Assert.NotEqual(firstSpin, spin.transform.rotation);
        Assert.Equal(110f, rotate.transform.eulerAngles.y, 0);
        Assert.Equal(Quaternion.identity, hidden.transform.rotation);
        Assert.InRange(around.transform.eulerAngles.z, 90f, 94f);
        Assert.Equal(2f, scale.transform.localScale.x, 3);
        Near(Vector3.zero, stay.transform.position);

        // Enabled again: the fade's alpha is back, RotateAround starts from its first rotation.
        fade.gameObject.SetActive(false);
        around.gameObject.SetActive(false);
        around.gameObject.SetActive(true);
        Assert.Equal(0.8f, faded.material.GetColor("_TintColor").a, 3);
        Assert.Equal(Quaternion.identity, around.transform.rotation);
        Assert.Empty(Engine.Exceptions);
    }
}
