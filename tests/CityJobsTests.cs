/*
 * Drives the game as a player would and checks the screen, the managers, the saved JSON and the
 * log. Each test begins with NewGame, which wipes the save and starts the program; Restart starts
 * it again on the kept save, so whatever is asserted after it has been through a save and load.
 * Commands go through Do to Program.Run, and Gm reaches the GM city panel, types a value and
 * clicks its buttons to set up resources, towers and chapter progress. Obj, Active, Shown and Tip
 * read objects under the "UI" canvas, and s_Log gathers the lines Debug.onLog delivers, emptied at
 * each start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// City jobs C1-C13, played as a new player does: the program starts (host/ loads "City"), typed commands
// act on the scene, results are read from the screen, the save and the log. After each job's test come the
// rules it rests on: building costs, town-hall conditions and effects, device and tower upgrades and caps,
// lineup limits, chapter locks, achievement thresholds, stamina growth and cap, the save round trip.
public class CityJobsTests
{
    /// <summary>
    /// All tests in the class share this list and the handler below appends to it. Each start must
    /// clear it, or lines from an earlier test would satisfy Contains and spoil the Single and
    /// DoesNotContain checks.
    /// </summary>
    static readonly List<string> s_Log = new List<string>();

    /// <summary>
    /// A static constructor runs once per class, so the handler is subscribed once however many
    /// tests run; subscribing again per test would add each line several times and break
    /// Assert.Single.
    /// </summary>
    static CityJobsTests()
    {
        Debug.onLog += (type, line) => s_Log.Add(line);
    }

    static void NewGame()
    {
        // wipeSave: true drops the stored save, so the start is a first run; C1 checks that no
        // save key exists right after it.
        Fresh.Process(wipeSave: true);
        s_Log.Clear();
        Program.Start();
    }

    // The process ends (with or without "quit" first) and the game is started again on the same save.
    static void Restart()
    {
        // Unlike NewGame, this leaves the save in PlayerPrefs, so Program.Start loads it; a test
        // can also edit that save between quitting and restarting (C10).
        Fresh.Process(wipeSave: false);
        s_Log.Clear();
        Program.Start();
    }

    static void Do(params string[] commands)
    {
        // Each command acts on the screen the previous ones left. For example, "click BuildButton"
        // needs the building window that "click Building3" opened.
        foreach (string command in commands)
            Program.Run(command);
    }

    // The GM console's city panel: types the value, then clicks each button.
    static void Gm(string value, params string[] buttons)
    {
        // The panel is opened only when it isn't showing, because clicking GMBT while the GM
        // buttons are up hides them again (C12 ends that way). GMBT itself is clicked only when
        // CityBT isn't visible.
        if (!Active("GM/CityGM"))
        {
            if (!Active("GM/CityBT"))
                Do("click GMBT");
            Do("click CityBT");
        }
        // The value is typed even when it is empty, since ClearData takes no number; C12 shows
        // that an empty field makes AddStone raise FormatException.
        Do("type InputField " + value);
        foreach (string button in buttons)
            Do("click " + button);
    }

    // An object under the canvas "UI", active or not.
    static GameObject Obj(string path)
    {
        // Transform.Find walks children without looking at their active state, so inactive windows
        // are found too; a path that doesn't exist gives null.
        Transform t = GameObject.Find("UI").transform.Find(path);
        return t == null ? null : t.gameObject;
    }

    static bool Active(string path)
    {
        GameObject go = Obj(path);
        // This checks activeInHierarchy, so an object counts as shown only when every parent is
        // active as well.
        return go != null && go.activeInHierarchy;
    }

    static string Shown(string path)
    {
        // This throws when the path is missing or the object has no Text, so the test fails at
        // that point instead of comparing a wrong value.
        return Obj(path).GetComponent<Text>().text;
    }

    static string Tip
    {
        // Tip is empty when the message layout is hidden, that is, when no tip is up; C11 relies
        // on this once the 2-second tip has expired.
        get { return Active("MessageMgr/Layout") ? Shown("MessageMgr/Layout/Content(Clone)/MessageText") : ""; }
    }

    static string[] Pages()
    {
        // Where keeps the order of this array, so when one page is showing, the result compares
        // equal to a one-element array.
        return new[] { "City", "Explore", "Hero", "Tower" }.Where(Active).ToArray();
    }

    static RoleDataEntity Saved()
    {
        // Saved reads what was last written to PlayerPrefs rather than the live managers, so it
        // shows what a save actually stored.
        return Json.RestoreFrom<RoleDataEntity>(PlayerPrefs.GetString(RoleDataMgr.DATAKEY));
    }

    static int[] Lineup()
    {
        // Lineup gives the class IDs of the lineup in slot order; removing a tower shifts the
        // others down, as C6 shows.
        return TowerEntityMgr.towerArray.Select(t => t.buildingInfo.classID).ToArray();
    }

    [Fact]
    public void C1_StartActQuitRestart_LoadsTheSaveAndClearDataWipesIt()
    {
        NewGame();
        // A new game has written nothing yet; the first save comes from an action or from quit.
        Assert.False(PlayerPrefs.HasKey(RoleDataMgr.DATAKEY));
        Gm("1000", "AddStone");
        Do("toggle CityTg", "click Building3", "click BuildButton");

        // A build saves at once: the process ends without quit and the build is still there.
        Restart();
        Do("toggle CityTg");
        // 1000 added minus the Barracks' level-1 cost of 100 (the cost is shown in C4) leaves 900.
        Assert.Equal("900", Shown("Resource/StoneText"));
        Assert.Equal("等级1", Shown("City/ScrollRect/Content/Building3/LevelText"));

        // Quit saves what no action saved.
        Gm("50", "AddStone");
        Do("quit");
        Restart();
        Do("toggle CityTg");
        // The 900 from the earlier save plus the 50 added since makes 950, so quit wrote the save.
        Assert.Equal("950", Shown("Resource/StoneText"));

        // ClearData wipes the save and quit doesn't write it back: the next start is a new game.
        Gm("", "ClearData");
        Do("quit");
        Assert.False(PlayerPrefs.HasKey(RoleDataMgr.DATAKEY));
        Restart();
        Do("toggle CityTg");
        // 0 stone and the unbuilt Barracks label show that this start found no save at all.
        Assert.Equal("0", Shown("Resource/StoneText"));
        Assert.Equal("未建造", Shown("City/ScrollRect/Content/Building3/LevelText"));
        // Engine.Exceptions gathers the errors raised while commands ran (C12 expects some there),
        // so an empty list means the whole job ran without one.
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void C1_SaveRoundTrip_KeepsTheLineupTowerTheRosterTower()
    {
        NewGame();
        Gm("1000", "AddCrystal");
        Do("quit");
        Restart();
        // The quit and restart happen before the upgrade, so the lineup is the one rebuilt from
        // the save. The upgrade then spends 200 of the 1000 crystal.
        Do("toggle TowerTg", "click 1", "click InfoBT", "toggle PropertyToggle", "click EnhanceBT", "click TowerInfoWd/CloseBT");

        // Tower 1 sits in lineup slot 1: its info there shows the level just bought in the roster.
        Do("click Grid1", "click InfoBT");
        Assert.Equal("Lv.2", Shown("Tower/TowerInfoWd/LevelText"));
        // The lineup's first entry is the very object in the roster, so a level change on one
        // shows in the other; a copy made at load would fail this.
        Assert.Same(TowerEntityMgr.towerEntityList[0], TowerEntityMgr.towerArray[0]);
    }

    [Fact]
    public void C2_PageToggles_ShowOnePageAndArrayBTJumpsToTower()
    {
        NewGame();
        Assert.Equal(new[] { "Explore" }, Pages());
        Assert.False(Active("Resource"));
        // Explore comes last in this loop, so the loop also checks that going back to Explore
        // hides the resource bar again, while every other page shows it.
        foreach (string page in new[] { "City", "Hero", "Tower", "Explore" })
        {
            Do("toggle " + page + "Tg");
            Assert.Equal(new[] { page }, Pages());
            Assert.Equal(page != "Explore", Active("Resource"));
        }

        // PracticeBT opens the chapter window and Enter1 opens the depart window for Easy. ArrayBT
        // there switches to the Tower page and also turns the Tower toggle on.
        Do("click PracticeBT", "click Enter1", "click ArrayBT");
        Assert.Equal(new[] { "Tower" }, Pages());
        Assert.True(Obj("Toggles/TowerTg").GetComponent<Toggle>().isOn);
        // Back on Explore, the depart window left open is rebuilt.
        Do("toggle ExploreTg");
        Assert.True(Active("Explore/DepartWd"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void C3_ResourceBar_FollowsEveryChange()
    {
        NewGame();
        Do("toggle HeroTg");
        Assert.Equal(new[] { "0", "0", "0" }, new[] { Shown("Resource/StoneText"), Shown("Resource/MagicText"), Shown("Resource/CrystalText") });
        Gm("500", "AddStone");
        Gm("300", "AddMagic");
        Gm("200", "AddCrystal");
        Assert.Equal(new[] { "500", "300", "200" }, new[] { Shown("Resource/StoneText"), Shown("Resource/MagicText"), Shown("Resource/CrystalText") });
        // Building the Barracks to level 1 costs 100, so 500 − 100 = 400, and the bar updates
        // without a page change.
        Do("toggle CityTg", "click Building3", "click BuildButton");
        Assert.Equal("400", Shown("Resource/StoneText"));
    }

    [Fact]
    public void C4_BuildingForStone_RefusesThenBuildsAndTips()
    {
        NewGame();
        Do("toggle CityTg", "click HelpBT");
        Assert.True(Active("City/HelpWd"));
        Do("click HelpWd/CloseBT");
        Assert.False(Active("City/HelpWd"));

        Do("click Building3");
        Assert.Equal("Barracks", Shown("City/BuildingInfoWd/NameText"));
        Assert.Equal("100", Shown("City/BuildingInfoWd/StoneText"));
        Do("click BuildButton");
        // With 0 stone the build is refused before anything is spent. Index 2 of
        // buildingEntityList is Building3, since Building1, the town hall, sits at index 0.
        Assert.Equal("石料不足！", Tip);
        Assert.Equal(0, CityBuildingMgr.buildingEntityList[2].level);

        Gm("1000", "AddStone");
        Do("click BuildButton");
        Assert.Equal("建设完成！", Tip);
        Assert.Equal("900", Shown("Resource/StoneText"));
        Assert.Equal("等级1", Shown("City/ScrollRect/Content/Building3/LevelText"));
        // The Barracks' level drives towerTechLevel, which is one more than that level: level 1
        // gives 2 here, and level 3 gives 4 in the next test.
        Assert.Equal(2, CityBuildingMgr.towerTechLevel);
        // The window now offers level 2 at its own cost and town-hall condition, which isn't met.
        Assert.Equal("200", Shown("City/BuildingInfoWd/StoneText"));
        // Barracks level 2 needs town-hall level 2 while the hall is still at 1, so the next click
        // is refused and the stone stays at 900.
        Assert.Equal("主城等级2", Shown("City/BuildingInfoWd/Need/NeedText"));
        Do("click BuildButton");
        Assert.Equal("主城等级未达到要求！", Tip);
        Assert.Equal("900", Shown("Resource/StoneText"));

        // Clicking the mask around the window closes the window.
        Do("click BuildingInfoWd/Mask");
        Assert.False(Active("City/BuildingInfoWd"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void C4_TownHallLevelGatesBuildingsAndMaxLevelShowsFull()
    {
        NewGame();
        Gm("5000", "AddStone");
        Do("toggle CityTg");
        // A building whose town-hall condition isn't met shows its icon in this grey, which is
        // 100/255 on each channel.
        Color gray = new Color(100 / 255f, 100 / 255f, 100 / 255f);
        Assert.Equal(gray, Obj("City/ScrollRect/Content/Building6/Icon").GetComponent<Image>().color);
        Do("click Building6", "click BuildButton");
        Assert.Equal("主城等级未达到要求！", Tip);

        // The town hall has no condition of its own; at level 2 the Formation Hall can be built.
        Do("click Building1", "click BuildButton");
        // The town hall starts at level 1, so one build raises it to 2.
        Assert.Equal(2, CityBuildingMgr.buildingEntityList[0].level);
        Assert.NotEqual(gray, Obj("City/ScrollRect/Content/Building6/Icon").GetComponent<Image>().color);
        // A second build takes the hall to 3 before the Barracks are raised; its cost is the 300
        // in the stone sum below.
        Do("click Building1", "click BuildButton");

        // The Barracks up to its max level 3: the window shows the full view and no build button.
        Do("click Building3", "click BuildButton", "click BuildButton", "click BuildButton");
        Assert.Equal(3, CityBuildingMgr.buildingEntityList[2].level);
        Assert.True(Active("City/BuildingInfoWd/FullLevel"));
        Assert.False(Active("City/BuildingInfoWd/BuildButton"));
        Assert.Equal("Unit research level 4", Shown("City/BuildingInfoWd/FullLevel/FullEffectText"));
        Assert.Equal(4, CityBuildingMgr.towerTechLevel);
        // The town hall cost 150 + 300 and the Barracks 100 + 200 + 400, so 5000 − 1150 = 3850 is
        // left.
        Assert.Equal((5000 - 150 - 300 - 100 - 200 - 400).ToString(), Shown("Resource/StoneText"));
    }

    [Fact]
    public void C4_EachBuildingAppliesItsEffect()
    {
        NewGame();
        Gm("10000", "AddStone");
        // The town hall goes to 2 first, which Building6 needs (see the previous test); then
        // buildings 2 to 11 each get one level.
        Do("toggle CityTg", "click Building1", "click BuildButton");
        for (int i = 2; i <= 11; i++)
            Do("click Building" + i, "click BuildButton");

        Assert.Equal(3, CityBuildingMgr.economyTechLevel);
        Assert.Equal(2, CityBuildingMgr.towerTechLevel);
        Assert.Equal(1, CityBuildingMgr.heroTechLevel);
        Assert.Equal(1, HeroEntityMgr.hero.deviceList[0].level);
        // towerArrCount 4 opens the fourth lineup slot checked below; at the start there are three
        // slots, as C6 shows by filling them.
        Assert.Equal(4, TowerEntityMgr.towerArrCount);
        Assert.Equal(4, HeroEntityMgr.maxDeviceLevel);
        Assert.Equal(5, TowerEntityMgr.maxTowerLevel);
        Assert.Equal(140, CityBuildingMgr.oriGold);
        Assert.Equal(120, CityBuildingMgr.oriTech);
        Assert.Equal(1.1f, CityBuildingMgr.resourceRate);
        // 10000 − 8750 = 1250 was spent. Of that, 150 went to the hall's second level and 100 to
        // the Barracks, so the other nine buildings cost 1000 together.
        Assert.Equal("8750", Shown("Resource/StoneText"));

        // The fourth lineup slot is open on the Tower page, the fifth still locked.
        Do("toggle TowerTg");
        Assert.False(Active("Tower/ArrayGrid/Grid4/Lock"));
        Assert.True(Active("Tower/ArrayGrid/Grid5/Lock"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void C5_Hero_PagesSkillTextAndDeviceUpgrade()
    {
        NewGame();
        Do("toggle HeroTg");
        Assert.True(Active("Hero/InfoPage"));
        Assert.Equal("Leads the army and fights beside it.", Shown("Hero/InfoPage/DescText"));
        // press holds the pointer on Skill1 and release lets go; the skill window shows only while
        // the pointer is held.
        Do("press Skill1");
        Assert.True(Active("Hero/InfoPage/SkillWd"));
        Assert.Equal("Quake", Shown("Hero/InfoPage/SkillWd/SkillTitleText"));
        Do("release");
        Assert.False(Active("Hero/InfoPage/SkillWd"));

        Do("toggle PropertyToggle");
        Assert.True(Active("Hero/PropertyPage"));
        Assert.False(Active("Hero/InfoPage"));
        Assert.Equal("600", Shown("Hero/PropertyPage/LifeText"));
        Do("toggle DeviceToggle");
        Assert.True(Active("Hero/DevicePage/HPItem/LockMask"));
        Assert.False(Active("Hero/DevicePage/HPItem/EnhanceBT"));

        // The Forge unlocks the first device; it is then upgraded for magic.
        Gm("1000", "AddStone", "AddMagic");
        Do("toggle CityTg", "click Building5", "click BuildButton", "toggle HeroTg");
        Assert.False(Active("Hero/DevicePage/HPItem/LockMask"));
        // The button shows the 200 magic the next level costs. Spending it leaves 1000 − 200 =
        // 800, and the +80 life effect turns the 600 on the property page into 680.
        Assert.Equal("200", Shown("Hero/DevicePage/HPItem/EnhanceBT/MagicText"));
        Do("click HPItem/EnhanceBT");
        Assert.Equal("强化成功！", Tip);
        // The level text carries the current cap, which is 3 until the Workshop raises it (next
        // test).
        Assert.Equal("Lv.2 <color=yellow>(上限:Lv.3)</color>", Shown("Hero/DevicePage/HPItem/LevelText"));
        Assert.Equal("主将生命 +80", Shown("Hero/DevicePage/HPItem/EffectText"));
        Assert.Equal("800", Shown("Resource/MagicText"));
        Assert.Equal("680", Shown("Hero/PropertyPage/LifeText"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void C5_DeviceUpgrade_MagicCheckedBeforeCapAndWorkshopRaisesCap()
    {
        NewGame();
        // Only stone is added, so with 0 magic the first upgrade is refused and the device stays
        // at level 1.
        Gm("100", "AddStone");
        Do("toggle CityTg", "click Building5", "click BuildButton", "toggle HeroTg", "toggle DeviceToggle", "click HPItem/EnhanceBT");
        Assert.Equal("魔纹不足！", Tip);
        Assert.Equal(1, HeroEntityMgr.hero.deviceList[0].level);

        // 700 magic pays exactly for two steps, 200 for level 2 and 500 for level 3. This is why
        // the 1200 added later is still all there after the cap refusal.
        Gm("700", "AddMagic");
        Do("click HPItem/EnhanceBT", "click HPItem/EnhanceBT");
        Assert.Equal(3, HeroEntityMgr.hero.deviceList[0].level);
        // At the cap (3) with too little magic for the next step (1200) the magic tip wins.
        Do("click HPItem/EnhanceBT");
        Assert.Equal("魔纹不足！", Tip);
        Gm("1200", "AddMagic");
        Do("click HPItem/EnhanceBT");
        Assert.Equal("构装等级已达到上限！", Tip);
        // The cap refusal spends nothing; the magic is still the 1200 just added.
        Assert.Equal(1200, CityResourceMgr.instance.magic);

        Gm("100", "AddStone");
        // The Workshop (Building7) raises the device cap to 4, so the same click now succeeds and
        // spends all 1200.
        Do("toggle CityTg", "click Building7", "click BuildButton", "toggle HeroTg", "click HPItem/EnhanceBT");
        Assert.Equal("强化成功！", Tip);
        Assert.Equal(4, HeroEntityMgr.hero.deviceList[0].level);
        Assert.Equal(0, CityResourceMgr.instance.magic);
    }

    [Fact]
    public void C6_Towers_ChooseJoinRemoveInfoPagesAndUpgrade()
    {
        NewGame();
        Do("toggle TowerTg");
        // At the start the roster holds towers 1 and 3 but not 5, and tower 1 is marked as being
        // in the lineup.
        Assert.True(Active("Tower/Scrollrect/ListLayout/1"));
        Assert.True(Active("Tower/Scrollrect/ListLayout/3"));
        Assert.False(Active("Tower/Scrollrect/ListLayout/5"));
        Assert.True(Active("Tower/Scrollrect/ListLayout/1/IsInArray"));

        Do("click 1");
        Assert.True(Active("Tower/ChooseIcon"));
        Assert.Equal("下阵", Shown("Tower/ChooseIcon/JoinBT/Text"));
        Do("click JoinBT");
        Assert.Equal("英灵下阵成功！", Tip);
        // Taking tower 1 out shifts tower 3 into slot 1, so slot 2's icon is switched off.
        Assert.Equal(new[] { 3 }, Lineup());
        Assert.False(Obj("Tower/ArrayGrid/Grid2/Icon").GetComponent<Image>().enabled);
        Assert.Equal("上阵", Shown("Tower/ChooseIcon/JoinBT/Text"));
        Do("click JoinBT");
        Assert.Equal("英灵上阵成功！", Tip);
        // Joining appends at the end, so the lineup is now 3, 1 rather than back to 1, 3.
        Assert.Equal(new[] { 3, 1 }, Lineup());
        Do("click ChooseMask");
        // The choose mask closes the choose window and brings the roster list back.
        Assert.True(Active("Tower/Scrollrect/ListLayout"));

        // Slot 1 now holds the Archer: its info window, property page and upgrade for crystal.
        Do("click Grid1", "click InfoBT");
        Assert.Equal("Archer", Shown("Tower/TowerInfoWd/NameText"));
        Do("toggle PropertyToggle");
        Assert.True(Active("Tower/TowerInfoWd/PropertyPage"));
        Do("click EnhanceBT");
        // With 0 crystal the upgrade is refused. After 1000 is added, the first upgrade costs 200,
        // leaving 800, and the roster entry's level text follows.
        Assert.Equal("原晶不足！", Tip);
        Gm("1000", "AddCrystal");
        Do("click EnhanceBT");
        Assert.Equal("升级成功，英灵属性得到增强!", Tip);
        Assert.Equal("Lv.2", Shown("Tower/TowerInfoWd/LevelText"));
        Assert.Equal("800", Shown("Resource/CrystalText"));
        Assert.Equal("2级", Shown("Tower/Scrollrect/ListLayout/3/Level/Text"));

        // CheckBT switches the window to the Sharpshooter's view, and BackBT brings back the
        // Archer.
        Do("click CheckBT");
        Assert.Equal("Sharpshooter", Shown("Tower/TowerInfoWd/NameText"));
        Do("click BackBT");
        Assert.Equal("Archer", Shown("Tower/TowerInfoWd/NameText"));
        Do("click TowerInfoWd/CloseBT");
        Assert.False(Active("Tower/TowerInfoWd"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void C6_Lineup_EnergyAndFullRefusalsAndLevelCap()
    {
        NewGame();
        // Towers 5 and 7 join the roster. Tower 7 is too strong for the present energy circle;
        // tower 5 is not.
        Gm("5", "AddTower");
        Gm("7", "AddTower");
        Gm("10000", "AddCrystal");
        Do("toggle TowerTg", "click 7", "click JoinBT");
        Assert.Equal("英灵能量过于强大，请先升级能量法阵！", Tip);
        Do("click ChooseMask", "click 5", "click JoinBT");
        // The lineup started as 1 and 3, so tower 5 fills the third and last slot.
        Assert.Equal(new[] { 1, 3, 5 }, Lineup());
        // Three slots are full: that refusal comes before the energy one.
        Do("click ChooseMask", "click 7", "click JoinBT");
        Assert.Equal("队列已满，无法上阵！", Tip);
        Assert.Equal(3, TowerEntityMgr.towerArray.Count);

        // InfoBT opens tower 7, which is still chosen after the refusal. Three upgrades take it to
        // the cap of 4 for 200 + 400 + 600 crystal, and the fourth click gets the cap tip.
        Do("click InfoBT", "toggle PropertyToggle", "click EnhanceBT", "click EnhanceBT", "click EnhanceBT", "click EnhanceBT");
        Assert.Equal("英灵等级已达到上限！", Tip);
        Assert.Equal(4, TowerEntityMgr.instance.GetTowerEntity(7).level);
        // 10000 − 1200 = 8800; the refused click spends nothing.
        Assert.Equal(10000 - 200 - 400 - 600, CityResourceMgr.instance.crystal);
    }

    [Fact]
    public void C7_Chapters_ThemeWindowLocksHelpAndExplain()
    {
        NewGame();
        Do("click PracticeBT");
        Assert.Equal("Practice Grounds", Shown("Explore/ExploreWd/ExploreTitleText"));
        // A chapter's modes run Easy, Normal and Hard, then an endless mode as Enter4; each later
        // mode is locked until the one before it is passed.
        Assert.Equal("Easy(10波)", Shown("Explore/ExploreWd/Enter1/NameText"));
        Assert.Equal("无尽模式", Shown("Explore/ExploreWd/Enter4/NameText"));
        Assert.Equal("<color=red>未解锁\n请先通过Easy模式</color>", Shown("Explore/ExploreWd/Enter2/DescText"));
        // Clicking a locked mode opens no depart window.
        Do("click Enter2");
        Assert.False(Active("Explore/DepartWd"));
        Do("click Enter1");
        Assert.Equal("Practice Grounds(Easy)", Shown("Explore/DepartWd/DepartTitleText"));
        Do("click DepartCloseBT", "click ExploreCloseBT");
        Assert.False(Active("Explore/DepartWd"));
        Assert.False(Active("Explore/ExploreWd"));

        // HammerBT is chapter two, locked until the first chapter's Hard mode is passed, so its
        // window shows LockBG.
        Do("click HammerBT");
        Assert.True(Active("Explore/ExploreWd/LockBG"));
        Assert.Equal("通过<color=yellow>Practice GroundsHard模式</color>后解锁", Shown("Explore/ExploreWd/LockBG/LockText"));
        Do("click ExploreMask", "click HelpBT");
        Assert.True(Active("Explore/HelpWd"));
        Do("click HelpWd/CloseBT", "click ExplainBT");
        Assert.False(Active("Explore/HelpWd"));
        Assert.True(Active("Explore/GameExplainWd"));
        Do("click GameExplainWd/CloseBT");
        Assert.False(Active("Explore/GameExplainWd"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void C7_ChapterLocks_NeedTheModeBeforeAndPointsAndOpenTheNextChapter()
    {
        NewGame();
        // GM values take the form "chapter,number": "1,1" marks chapter 1 mode 1 as passed. A
        // single number without the comma fails, as C12 shows.
        Gm("1,1", "FinishChapter");
        // Toggling away and back rebuilds the Explore page, so the page reads the progress the GM
        // panel just changed.
        Do("toggle CityTg", "toggle ExploreTg", "click PracticeBT");
        // With Easy passed, Normal now waits only on achievement points, 25 for chapter 1.
        Assert.Equal("<color=red>未解锁\n需要成就点数：25</color>", Shown("Explore/ExploreWd/Enter2/DescText"));
        Gm("1,25", "GetAchievementPoint");
        Do("toggle CityTg", "toggle ExploreTg", "click PracticeBT", "click Enter2");
        // Once the mode is open, its description turns into the recommended level.
        Assert.Equal("推荐等级:3", Shown("Explore/ExploreWd/Enter2/DescText"));
        Assert.Equal("Practice Grounds(Normal)", Shown("Explore/DepartWd/DepartTitleText"));

        // Finishing chapter 1's third mode opens chapter 2 (not 3).
        Gm("1,3", "FinishChapter");
        Do("toggle CityTg", "toggle ExploreTg");
        Assert.Equal("第二章", Shown("Explore/HammerBT/OrderText"));
        Assert.Equal("", Shown("Explore/SacrificeBT/OrderText"));
        Do("click HammerBT");
        Assert.False(Active("Explore/ExploreWd/LockBG"));
        Assert.Equal("推荐等级:1", Shown("Explore/ExploreWd/Enter1/DescText"));
    }

    [Fact]
    public void C8_Achievements_ClaimAtThresholdOnceAndClaimsAreSaved()
    {
        NewGame();
        // −60 leaves 60/120, so the stamina reward below can add its full 50 (giving 110) without
        // reaching the 120 cap.
        Gm("-60", "AddVitality");
        Gm("1,40", "GetAchievementPoint");
        Do("click PracticeBT", "click AchievementBT");
        Assert.Equal("探索度:40/100", Shown("Explore/AchievementWd/ExploreProgrssText"));
        // The slider holds points divided by 100, so 40 points give 0.4.
        Assert.Equal(0.4f, Obj("Explore/AchievementWd/ExploreProgress").GetComponent<Slider>().value);
        Assert.Equal(4, Obj("Explore/AchievementWd/LayoutGroup").transform.childCount);

        // At 40 points the crystal reward can be claimed once: it pays 2000, and a second click is
        // refused without paying again.
        Do("click CrystalReward");
        Assert.Equal("获得原晶2000", Tip);
        Do("click CrystalReward");
        Assert.Equal("奖励已经获得，不可重复领取！", Tip);
        Assert.Equal(2000, CityResourceMgr.instance.crystal);
        Do("click StrengthReward");
        Assert.Equal("110/120", Shown("Explore/VitalityText"));
        // The stone reward needs more than the 40 points there are.
        Do("click StoneReward");
        Assert.Equal("探索进度未达到要求！", Tip);
        Do("click AchievementCloseBT");
        Assert.False(Active("Explore/AchievementWd"));

        Restart();
        // After a restart the stamina reward is still marked as claimed, so claims are part of the
        // save.
        Do("click PracticeBT", "click AchievementBT", "click StrengthReward");
        Assert.Equal("奖励已经获得，不可重复领取！", Tip);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void C8_ProgressCompletesOnceAndTopRewardsAndChapterAmounts()
    {
        NewGame();
        Do("click PracticeBT");
        // Four UseItem steps bring chapter 1 to 20 points.
        for (int i = 0; i < 4; i++)
            AchievementMgr.instance.FinishProgress(AchievementCondition.UseItem, 1);
        Assert.Equal(20, ChapterMgr.instance.chapterList[0].achievementPoint);

        // 20 + 80 = 100, the full length of the progress bar, which makes the top rewards
        // claimable.
        Gm("1,80", "GetAchievementPoint");
        Do("click AchievementBT");
        Assert.Equal("已完成", Obj("Explore/AchievementWd/LayoutGroup").transform.GetChild(2).Find("ProgressText").GetComponent<Text>().text);
        Do("click MagicReward");
        // The magic reward gives 1200 to a game that had none.
        Assert.Equal(1200, CityResourceMgr.instance.magic);
        Do("click QuestionReward");
        Assert.Equal("获得英灵Mage", Tip);
        // The question reward adds tower 9 to the roster.
        Assert.NotNull(TowerEntityMgr.instance.GetTowerEntity(9));

        Do("click AchievementCloseBT", "click ExploreCloseBT", "click HammerBT");
        // Chapter 2 with 25 points pays 5000 crystal for the same reward that paid 2000 in chapter
        // 1.
        Gm("2,25", "GetAchievementPoint");
        Do("click AchievementBT", "click CrystalReward");
        Assert.Equal(5000, CityResourceMgr.instance.crystal);
    }

    [Fact]
    public void C9_Depart_RefusesWithoutStaminaThenPaysReportsSavesAndLoadsMain()
    {
        NewGame();
        // −118 leaves 2 stamina, short of the mode's cost, so the stamina text is red.
        Gm("-118", "AddVitality");
        Do("click PracticeBT", "click Enter1");
        // The depart window lists the lineup, which holds two towers at the start.
        Assert.Equal(2, Obj("Explore/DepartWd/ArrayLayout").transform.childCount);
        Assert.Equal(Color.red, Obj("Explore/DepartWd/StrengthText").GetComponent<Text>().color);
        Do("click DepartBT");
        Assert.Equal("体力不足！", Tip);
        // A refused departure stays in the City scene.
        Assert.Equal("City", Engine.ActiveSceneName);

        Gm("4", "AddVitality");
        // 2 + 4 = 6 is just enough. Departing spends all 6, the save holds 0, and the Main scene
        // is loaded.
        Do("click DepartBT");
        // The analytics start-level line for this mode is written to the log.
        Assert.Contains("[Umeng] GA.StartLevel 101", s_Log);
        Assert.Equal("Main", Engine.ActiveSceneName);
        Assert.Equal(0, Saved().vitality);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void C10_Stamina_OnePerSixMinutesUpToCapAndForTimeAway()
    {
        NewGame();
        Assert.Equal("120/120", Shown("Explore/VitalityText"));
        Gm("-20", "AddVitality");
        // The clock moves on: 13 minutes give 2 points, 5 more give none, 5 hours stop at 120.
        CityResourceMgr.instance.lastTime = DateTime.UtcNow.AddMinutes(-13);
        // Waiting runs the game for 0.1 s, so the stamina check runs against the moved lastTime.
        // 13 / 6 rounds down to 2 points, taking 100 to 102.
        Do("wait 0.1");
        Assert.Equal("102/120", Shown("Explore/VitalityText"));
        CityResourceMgr.instance.lastTime = DateTime.UtcNow.AddMinutes(-5);
        // 5 minutes is less than one step, so nothing is added.
        Do("wait 0.1");
        Assert.Equal("102/120", Shown("Explore/VitalityText"));
        CityResourceMgr.instance.lastTime = DateTime.UtcNow.AddHours(-5);
        // 5 hours would give 50 points, but the total stops at 120.
        Do("wait 0.1");
        Assert.Equal("120/120", Shown("Explore/VitalityText"));

        // 45 minutes away from the game give 7 points at the next start.
        Gm("-50", "AddVitality");
        Do("quit");
        RoleDataEntity save = Saved();
        // The saved lastTime is moved 45 minutes earlier and written back, as if the game had been
        // closed that long. 45 / 6 rounds down to 7, so 70 + 7 = 77.
        save.lastTime = save.lastTime.AddMinutes(-45);
        PlayerPrefs.SetString(RoleDataMgr.DATAKEY, Json.SaveTo(save));
        Restart();
        Assert.Equal("77/120", Shown("Explore/VitalityText"));
    }

    [Fact]
    public void C11_Tips_OneLineForTwoSecondsAndReminderCloses()
    {
        NewGame();
        // The refused build raises the stone tip, and 1.5 s later the tip is still up.
        Do("toggle CityTg", "click Building3", "click BuildButton", "wait 1.5");
        Assert.Equal("石料不足！", Tip);
        // A new tip takes the line and starts the 2 s again.
        Gm("1", "AddStone");
        Assert.Equal("作弊成功！", Tip);
        // The layout keeps one line; the new tip replaces the old one instead of stacking under
        // it.
        Assert.Equal(1, Obj("MessageMgr/Layout").transform.childCount);
        Do("wait 1.5");
        Assert.Equal("作弊成功！", Tip);
        // 2.5 s after the GM tip it has gone; the 1.5 s check came before the 2 s had run out.
        Do("wait 1");
        Assert.Equal("", Tip);

        // SetRemind opens a reminder window that stays open until its close button is clicked.
        MessageMgr.SetRemind("Storm", "A storm is coming");
        Assert.True(Active("MessageMgr/RemindWd"));
        Assert.Equal("A storm is coming", Shown("MessageMgr/RemindWd/RemindText"));
        Do("click RemindWd/CloseBT");
        Assert.False(Active("MessageMgr/RemindWd"));
    }

    [Fact]
    public void C12_GM_ActsOnTheTypedNumberAndRejectsBadInput()
    {
        NewGame();
        Do("click GMBT");
        Assert.True(Active("GM/CityBT") && Active("GM/ExploreBT"));
        // The input field appears only once a panel is chosen; CityBT opens the city panel.
        Assert.False(Active("GM/InputField"));
        Do("click CityBT", "type InputField 1000", "click AddStone");
        Assert.True(Active("GM/CityGM"));
        Assert.Equal(1000, CityResourceMgr.instance.stone);
        Assert.Equal("作弊成功！", Tip);

        // wait 3 lets the success tip expire, so the empty Tip below shows that no bad input
        // raised a tip. An empty value and "abc" fail to parse, and a lone "1" for
        // GetAchievementPoint lacks the second part of "chapter,points".
        Do("wait 3", "type InputField ", "click AddStone", "type InputField abc", "click AddMagic", "type InputField 1", "click GetAchievementPoint");
        Assert.Equal(new[] { typeof(FormatException), typeof(FormatException), typeof(IndexOutOfRangeException) }, Engine.Exceptions.Select(e => e.GetType()));
        Assert.Equal("", Tip);
        // None of the failures changed anything: stone is still 1000 and no points were added.
        Assert.Equal(1000, CityResourceMgr.instance.stone);
        Assert.Equal(0, ChapterMgr.instance.chapterList[0].achievementPoint);

        // AddTower adds tower 5, SaveData writes the save while stone is 1000, and GetAll sets
        // every building to its max level; the roster ends with 9 towers.
        Do("type InputField 5", "click AddTower", "click SaveData", "click GetAll");
        Assert.Equal(9, TowerEntityMgr.towerEntityList.Count);
        Assert.Equal(1000, Saved().stone);
        Assert.All(CityBuildingMgr.buildingEntityList, b => Assert.Equal(b.cityBuildingInfo.maxLevel, b.level));
        // Clicking GMBT again hides the whole panel, input field included.
        Do("click GMBT");
        Assert.False(Active("GM/CityGM"));
        Assert.False(Active("GM/InputField"));
    }

    [Fact]
    public void C13_PlayTime_EachMilestoneOnceAndTheFlagsAreSaved()
    {
        NewGame();
        // This is one second short of an hour. Two 2 s waits cross 3600 and go on past it, and the
        // one-hour event is still logged only once.
        ChapterMgr.instance.gameTime = 3599f;
        Do("wait 2", "wait 2");
        Assert.Single(s_Log, "[Umeng] Event isOneHour");
        Do("quit");

        Restart();
        // Quit saved the flag and the play time, so after the restart play time goes on from 3600
        // s or more.
        Assert.True(ChapterMgr.instance.isOneHour);
        Assert.True(ChapterMgr.instance.gameTime >= 3600f);
        ChapterMgr.instance.gameTime = 7199f;
        Do("wait 2");
        // s_Log was cleared at restart and isOneHour is already set, so the one-hour event isn't
        // sent again, while the two-hour event is sent once.
        Assert.DoesNotContain("[Umeng] Event isOneHour", s_Log);
        Assert.Single(s_Log, "[Umeng] Event isTwoHour");
    }
}
