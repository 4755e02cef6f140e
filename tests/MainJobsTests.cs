/*
 * Drives whole runs of the game through the same typed commands the host program accepts, then
 * checks the results on screen and in the managers' static state. Each test starts with Enter,
 * which resets the process, seeds Global.random and departs into a chapter. After that, Do, Gm and
 * Research replay clicks, drags and GM console input, and every batch fails if any command reports
 * "error:" or the engine records an exception. The read helpers (Text, Shown, Row, Icon, Count,
 * UnitOn) look objects up by path under UIRoot/UI or search the static manager lists, so they see
 * whatever the last command left behind. Because the state is shared and static, the order of
 * calls inside a test matters, and most expected numbers follow from the seed and the previous
 * steps.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Main jobs M1-M5, M8-M14 and M19, entered from City as a player departs (C9) and played by typed
// input, and the rules they rest on: placement on cells and points, costs and discounts, upgrade
// and sale, research conditions and effects, item and equipment effects, hammer parts, the
// sacrifice altar (SacrificeMgr through SacrificeWd), shop and tavern prices, the summary.
public class MainJobsTests
{
    // A new game (its rolls seeded, so waves, blessings and shop rows repeat); for chapters 2 and 3
    // or a later difficulty, the locks opened by GM in City (chapter 1's and 2's Hard finished, 60
    // achievement points) and the Explore page shown again so they refresh; the difficulty departed;
    // the round-1 blessing taken with its first card, always an item blessing.
    internal static void Enter(int chapter, int difficulty = 1)
    {
        // Must come first. It wipes the save and the static state, so a test never sees progress
        // or items from another test.
        Fresh.Process(wipeSave: true);
        Program.Start();
        // The seed is set only after Program.Start, so the start-up code cannot use these rolls.
        // The first wave, the blessing cards and the shop rows roll from this value.
        Global.random = new Random(7);
        // The city locks are opened only when needed. Chapter 1 at difficulty 1 departs straight
        // from a fresh save.
        if (chapter > 1 || difficulty > 1)
            Do("click GMBT", "click CityBT", "type InputField 1,3", "click FinishChapter", "type InputField 2,3", "click FinishChapter",
                "type InputField " + chapter + ",60", "click GetAchievementPoint", "click GMBT", "toggle CityTg", "toggle ExploreTg");
        // The chapter picks the departure button by index, so only chapters 1 to 3 are valid. A
        // larger value throws before any command runs. The difficulty is appended to "Enter",
        // giving Enter1, Enter2 and so on.
        Do("click " + new[] { "PracticeBT", "HammerBT", "SacrificeBT" }[chapter - 1], "click Enter" + difficulty, "click DepartBT", "click ComfirmBT");
    }

    // Typed commands, as the host program runs them; none may miss its object or throw.
    internal static void Do(params string[] commands)
    {
        // The host program reports a missing object or a failed command by printing a line
        // containing "error:", so the captured output is searched for it.
        Assert.DoesNotContain("error:", Fresh.Play(commands));
        // Exceptions raised inside engine callbacks do not reach the test directly. They are
        // collected in Engine.Exceptions, and the list must still be empty after each batch.
        Assert.Empty(Engine.Exceptions);
    }

    // A button of the GM console's Explore page, the number typed first.
    internal static void Gm(string button, string input)
    {
        // The final GMBT click closes the console again, so later commands reach the game UI
        // rather than the console.
        Do("click GMBT", "click ExploreBT", "type InputField " + input, "click " + button, "click GMBT");
    }

    /// <summary>
    /// Researches each node in order on the given branch page. For each node it opens the node,
    /// researches it and closes the detail window. A refused research leaves a tip but does not
    /// fail here, because the tip text is not checked.
    /// </summary>
    internal static void Research(string toggle, params string[] nodes)
    {
        Do("click TechBT", "toggle " + toggle);
        foreach (string node in nodes)
            Do("click " + node, "click ResearchBT", "click DetailWd/CloseBT");
        Do("click TechnologyWd/CloseBT");
    }

    // Texts and objects on screen, by path under UIRoot/UI.
    internal static string Text(string path)
    {
        // Fails with a NullReferenceException when the path is not active, so callers test Shown
        // first when an object may be hidden.
        return GameObject.Find("UIRoot/UI/" + path).GetComponent<Text>().text;
    }

    internal static bool Shown(string path)
    {
        // GameObject.Find returns only active objects, so this reports whether the object is
        // visible as well as whether it exists.
        return GameObject.Find("UIRoot/UI/" + path) != null;
    }

    internal static string Tip()
    {
        // Reads the first message clone under the message layout. Tests check it right after the
        // command that should have produced the tip.
        return Text("MessageMgr/Layout/Content(Clone)/MessageText");
    }

    internal static string Gold()
    {
        return Text("MineralTips/GoldText");
    }

    static string Pop()
    {
        return Text("MineralTips/PopText");
    }

    // The row (1-based) of a window's item list whose icon shows the item; 0 when none does.
    internal static int Row(string list, int itemID)
    {
        // Walks the rows in child order. The first row whose icon shows the item wins, so
        // duplicate stacks always resolve to the earliest row.
        Transform group = GameObject.Find("UIRoot/UI/" + list).transform;
        for (int i = 0; i < group.childCount; i++)
        {
            if (Icon(group.GetChild(i)) == itemID)
                return i + 1;
        }
        return 0;
    }

    // That row's cell, "LIST/Item(Clone)#N", for a click.
    static string Cell(string list, int itemID)
    {
        // When no row shows the item, Row returns 0 and the path ends in "#0", which the host
        // program cannot resolve, so Do then fails.
        return list + "/Item(Clone)#" + Row(list, itemID);
    }

    // The item id an icon shows (its sprite is named after the item's icon number).
    internal static int Icon(Transform cell)
    {
        Image icon = cell.Find("Icon").GetComponent<Image>();
        // A hidden icon marks an empty cell and yields 0. Otherwise the sprite name must be a
        // plain integer or int.Parse throws.
        return icon.gameObject.activeSelf ? int.Parse(icon.sprite.name) : 0;
    }

    /// <summary>
    /// The item list of the bag window, shared by the bag tests as the argument to Row and Cell.
    /// </summary>
    const string BAG = "Windows/ItemWd/ScrollRect/LayOutGroup";

    static BuildingCrl UnitOn(int x, int z)
    {
        // Looks a cell up by its "BuildMesh_x_z" name and returns the unit on it, or null when the
        // cell is empty. A cell with that name must exist, or the dereference after Find throws.
        return BuildMeshMgr.meshList.Find(m => m.buildMesh.name == string.Format("BuildMesh_{0}_{1}", x, z)).buildingCrl;
    }

    internal static int Count(int itemID)
    {
        // Returns the count of the first matching entry only. When an item sits in more than one
        // entry, later stacks are not added in.
        ItemCrl item = ItemMgr.ItemList.Find(i => i.itemInfo.classID == itemID);
        return item == null ? 0 : item.count;
    }

    [Fact]
    public void M1_RunStart_ShowsResourcesRoundAndNextMonster()
    {
        // Chapter 1 at Easy: the figures below are the start values for that chapter and
        // difficulty.
        Enter(1);

        Assert.Equal("Main", Engine.ActiveSceneName);
        Assert.Equal("120", Gold());
        Assert.Equal("100", Text("MineralTips/TechText"));
        Assert.Equal("0/6", Pop());
        Assert.Equal("1", Text("RemindTips/RoundCountText"));
        Assert.Equal("<color=yellow>最大波次:10</color>", Text("RemindTips/MaxRoundText"));
        Assert.Equal("60/60", Text("RemindTips/LifeText"));
        Assert.Equal("200", Text("RemindTips/PowerText"));
        Assert.False(Shown("Buttons/HammerBT") || Shown("Buttons/SacrificeBT"));

        // The monster tips stay open only while the button is held, hence press here and release
        // afterwards.
        Do("press MonsterInfoBT");
        // Compares against whatever monster the seeded first wave rolled, not against a fixed id.
        Assert.Equal(ConfigManager.GetHero(GameMgr.nextMonsterID).name, Text("RemindTips/MosterInfoTips/MonsterName"));
        Assert.Equal("70", Text("RemindTips/MosterInfoTips/MonsterPowerText"));
        // Clicking the icon replaces the monster tips with the level window, whose title shows the
        // chapter and difficulty.
        Do("release", "click RemindTips/Icon");
        Assert.False(Shown("RemindTips/MosterInfoTips"));
        Assert.Equal("Practice Grounds(Easy)", Text("RemindTips/LevelWd/TitleText"));
    }

    [Fact]
    public void M2_Recruiting_DragsAUnitOntoACellForGoldAndPopulation()
    {
        Enter(1);
        // Swordsmen cannot be recruited until their unlock node is researched, so that research
        // comes first.
        Research("CombatToggle", "UnlockSword");
        // Kept so the test can check that leaving build mode moves the camera back to exactly this
        // position.
        Vector3 normalPose = Camera.main.transform.position;

        Do("click BuildingBT");
        Assert.Equal(GameMgr.GameState.Building, GameMgr.currGameState);
        Assert.Equal("退 出", Text("Buttons/BuildingBT/Text"));
        Assert.NotEqual(normalPose, Camera.main.transform.position);
        Assert.Equal("40", Text("BuildingSelectWd/BuildingBG/Content/Building(Clone)/Gold/GoldText"));

        // The screen point maps to cell (2, 5). One Swordsman costs 40 gold and 2 population: 120
        // − 40 = 80 gold and 0 + 2 = 2/6. Power rises from 200 to 240.
        Do("drag Building(Clone) 799 741");
        Assert.Equal("80", Gold());
        Assert.Equal("2/6", Pop());
        Assert.Equal("Swordsman", UnitOn(2, 5).buildingInfo.name);
        Assert.Equal("240", Text("RemindTips/PowerText"));

        Do("click BuildingBT");
        Assert.Equal(GameMgr.GameState.Normal, GameMgr.currGameState);
        Assert.Equal("招 募", Text("Buttons/BuildingBT/Text"));
        Assert.Equal(normalPose, Camera.main.transform.position);
        // Leaving build mode must leave exactly one tower, standing at the cell's x and z.
        TowerCrl tower = Assert.Single(HeroMgr.towerList);
        Assert.Equal(new Vector2(2f, 5f), new Vector2(tower.transform.position.x, tower.transform.position.z));
    }

    [Fact]
    public void M2_RecruitRefusals_LockedOverlappingPopulationAndGold()
    {
        Enter(1);
        // No unlock has been researched yet, so the drag is refused and no gold is taken.
        Do("click BuildingBT", "drag Building(Clone) 799 741");
        Assert.Equal("需完成对应科技研究方可招募英灵！", Tip());
        Assert.Equal("120", Gold());

        // Closes build mode before researching, since Research opens the tech window from the
        // normal state.
        Do("click BuildingBT");
        Research("CombatToggle", "UnlockSword");
        // 120 + 200 = 320 gold, enough for the placements below.
        Gm("AddGold", "200");
        // The commander holds the four cells around (3.5, 3.5).
        Do("click BuildingBT", "drag Building(Clone) 900 540");
        Assert.Equal("不能重叠建造！", Tip());
        Assert.Equal("320", Gold());

        // Three Swordsmen at 2 population each fill the 6 slots and cost 120, leaving 200 gold.
        // The population text turns red at the limit.
        Do("drag Building(Clone) 598 238", "drag Building(Clone) 699 238", "drag Building(Clone) 799 238");
        Assert.Equal("<color=red>6/6</color>", Pop());
        Do("drag Building(Clone) 900 238");
        Assert.Equal("人口编制不足！", Tip());
        // 200 − 190 = 10 gold, below a Swordsman's 40, and population is still full.
        Gm("AddGold", "-190");
        Do("drag Building(Clone) 900 238");
        Assert.Equal("源石不足！", Tip());
        Assert.Equal("10", Gold());
        // None of the refused drags placed a unit on the target cell.
        Assert.Null(UnitOn(3, 0));
    }

    [Fact]
    public void M2_FourCellUnitsTakeAPoint_MercenariesAreCounted_FortuneLowersPrices()
    {
        Enter(1);
        Research("CombatToggle", "UnlockSword");
        // Adds one item and one blessing through the GM console. The item is used from the bag
        // below, and the blessing's 5% discount shows in the recruit card's price: 40 × 0.95 = 38.
        Gm("AddItem", "104");
        Gm("AddGrace", "705");
        Do("click BagBT");
        Do("click " + Cell(BAG, 104), "click UseBT", "click ItemWd/CloseBT", "click BuildingBT");
        Assert.Equal("38", Text("BuildingSelectWd/BuildingBG/Content/Building(Clone)/Gold/GoldText"));

        // The golem's 50 less 5% is cut to 47.
        Do("toggle MercenaryBT", "drag Building(Clone) 749 389");
        Assert.Equal("73", Gold());
        BuildingCrl golem = UnitOn(1, 1);
        Assert.Equal("Hammer Golem", golem.buildingInfo.name);
        // A four-cell unit occupies cells (1,1), (2,1), (1,2) and (2,2), and every one of them
        // returns the same controller.
        Assert.All(new[] { UnitOn(2, 1), UnitOn(1, 2), UnitOn(2, 2) }, b => Assert.Same(golem, b));
        // Points and cells are bound both ways.
        Assert.All(BuildMeshMgr.pointList, p => Assert.All(p.buildMeshList, m => Assert.Contains(p, m.buildPointList)));
        Assert.Contains(BuildMeshMgr.meshList, m => m.buildPointList.Count > 0);
        // The only mercenary was spent on the golem, so a second drag is refused for lack of
        // mercenaries.
        Do("drag Building(Clone) 1151 791");
        Assert.Equal("雇佣兵数量不足！", Tip());

        Do("toggle BasebuildingBT", "drag Building(Clone) 799 439");
        Assert.Equal("不能重叠建造！", Tip());
        // The discounted Swordsman: 73 − 38 = 35 gold. Population 4/6 counts the golem as well as
        // the Swordsman's 2.
        Do("drag Building(Clone) 799 741");
        Assert.Equal("35", Gold());
        Assert.Equal("4/6", Pop());
    }

    [Fact]
    public void M3_PlacedUnit_SelectUpgradeMoveAndSell()
    {
        Enter(1);
        Research("CombatToggle", "UnlockSword");
        // The touch on the same screen point selects the new unit and opens its info tips.
        Do("click BuildingBT", "drag Building(Clone) 799 741", "touch 799 741");
        Assert.Equal("Swordsman", Text("BuildingSelectWd/BuildingInfoTips/BuildingInfo/Name"));
        Assert.Equal("40", Text("BuildingSelectWd/BuildingInfoTips/UpgradeBT/GoldText"));
        Assert.Equal("1", Text("BuildingSelectWd/BuildingInfoTips/UpgradeBT/PopText"));

        // The upgrade costs 40 gold and 1 population: 80 − 40 = 40 gold and 2 + 1 = 3/6. The
        // upgraded unit has no further upgrade, so its button hides.
        Do("click UpgradeBT");
        Assert.Equal("40", Gold());
        Assert.Equal("3/6", Pop());
        Assert.Equal("Veteran Swordsman", Text("BuildingSelectWd/BuildingInfoTips/BuildingInfo/Name"));
        Assert.False(Shown("BuildingSelectWd/BuildingInfoTips/UpgradeBT"));

        // Drags from the unit's screen point to the point of cell (5, 2). The old cell is emptied
        // and the unit keeps its upgraded type.
        Do("drag BuildingInfoTips/Mask 799 741 1101 439");
        Assert.Null(UnitOn(2, 5));
        Assert.Equal("Veteran Swordsman", UnitOn(5, 2).buildingInfo.name);

        // Sold right after the move, still selected.
        Do("click CancelBT");
        // Selling refunds half of everything spent on the unit, 40 + 40 = 80, so the refund is 40.
        Assert.Equal("遣散英灵仅可得到50%消耗（40），确定吗？", Text("BuildingSelectWd/BuildingInfoTips/RemindWd/RemindText"));
        Do("click SellCancelBT");
        Assert.NotNull(UnitOn(5, 2));
        // After the sale: 40 + 40 = 80 gold, population back to 0/6 and power back to its start of
        // 200.
        Do("click CancelBT", "click SellConfirmBT");
        Assert.Null(UnitOn(5, 2));
        Assert.Equal("80", Gold());
        Assert.Equal("0/6", Pop());
        Assert.Equal("200", Text("RemindTips/PowerText"));
    }

    [Fact]
    public void M3_UpgradeRefusals_CommanderStays_MovesOntoOthersReturn()
    {
        Enter(1);
        Research("CombatToggle", "UnlockSword");
        // Two Swordsmen leave 120 − 80 = 40 gold. The first unit, at cell (0, 0), is selected.
        Do("click BuildingBT", "drag Building(Clone) 598 238", "drag Building(Clone) 699 238", "touch 598 238");
        // 40 − 30 = 10 gold, short of the 40 an upgrade costs.
        Gm("AddGold", "-30");
        Do("click UpgradeBT");
        Assert.Equal("源石不足！", Tip());
        Gm("AddGold", "100");
        // After adding 100 gold (110 in total), a third Swordsman costs 40, leaving 70 and filling
        // the population at 6/6. The upgrade's 1 population is then refused, and gold and the unit
        // type stay unchanged.
        Do("drag Building(Clone) 799 238", "touch 598 238", "click UpgradeBT");
        Assert.Equal("人口编制不足！", Tip());
        Assert.Equal("Swordsman", UnitOn(0, 0).buildingInfo.name);
        Assert.Equal("70", Gold());

        // This point hits the commander, which can be neither sold nor upgraded, so both buttons
        // are hidden.
        Do("touch 950 590");
        Assert.Equal("Commander", Text("BuildingSelectWd/BuildingInfoTips/BuildingInfo/Name"));
        Assert.False(Shown("BuildingSelectWd/BuildingInfoTips/CancelBT") || Shown("BuildingSelectWd/BuildingInfoTips/UpgradeBT"));

        BuildingCrl first = UnitOn(0, 0);
        // Closes the tips, then tries to move the first unit onto the second unit's cell.
        Do("click BuildingInfoTips/Mask", "drag BuildingInfoTips/Mask 598 238 699 238");
        Assert.Equal("不能重叠放置！", Tip());
        // A drop off the board returns the unit to its starting cell, with its sprite back at (0,
        // 0).
        Do("drag BuildingInfoTips/Mask 598 238 1800 1000");
        Assert.Same(first, UnitOn(0, 0));
        Assert.Equal(new Vector2(0f, 0f), new Vector2(first.sprite.transform.position.x, first.sprite.transform.position.z));
    }

    [Fact]
    public void M4_TowerInfo_ShowsTheUnitAndItsUpgradeWithPagesAndSkills()
    {
        Enter(1);
        // The info window opens on the first recruit card even though Swordsmen are still locked.
        Do("click BuildingBT", "click InfoBT");
        string wd = "TowerInfoWd/";
        Assert.Equal("Swordsman", Text(wd + "NameText"));
        Assert.Equal("Lv.1", Text(wd + "LevelText"));
        Assert.Equal("40", Text(wd + "InfoPage/CostText"));
        Assert.Equal("2", Text(wd + "InfoPage/PopText"));
        Assert.False(Shown(wd + "InfoPage/Skill2"));

        // The skill tips show only while held. The description must match what SkillMgr builds for
        // skill 1022.
        Do("press Skill1");
        Assert.Equal("Evasion", Text(wd + "InfoPage/SkillWd/SkillTitleText"));
        Assert.Equal(SkillMgr.ShowSkillDesc(1022), Text(wd + "InfoPage/SkillWd/SkillDescText"));
        // Switching to the property page hides the info page.
        Do("release", "toggle PropertyToggle");
        Assert.False(Shown(wd + "InfoPage"));
        Assert.Equal("300", Text(wd + "PropertyPage/LifeText"));
        Assert.Equal("1.00", Text(wd + "PropertyPage/ASText"));

        // CheckBT shows the upgraded unit, with higher life and a second skill. BackBT returns to
        // the base unit.
        Do("click CheckBT");
        Assert.Equal("Veteran Swordsman", Text(wd + "NameText"));
        Assert.Equal("450", Text(wd + "PropertyPage/LifeText"));
        Do("toggle InfoToggle");
        Assert.True(Shown(wd + "InfoPage/Skill2"));
        Do("click BackBT");
        Assert.Equal("Swordsman", Text(wd + "NameText"));
        Do("click TowerInfoWd/CloseBT");
        Assert.False(Shown("TowerInfoWd"));
    }

    [Fact]
    public void M5_Research_SpendsPointsRaisesNodeAndBranchAndUnlocksTheUnit()
    {
        Enter(1);
        // Only opens the node's detail window. Nothing has been researched yet.
        Do("click TechBT", "toggle CombatToggle", "click UnlockSword");
        string detail = "Windows/TechnologyWd/DetailWd/";
        Assert.Equal("英灵研究", Text("Windows/TechnologyWd/DepartText"));
        Assert.Equal("Recruit Swordsman", Text(detail + "TitleText"));
        Assert.Equal("20", Text(detail + "Tech/TechText"));

        // The node costs 20 of the 100 research points, leaving 80. It has a single level, so it
        // is now at its maximum and the research button hides.
        Do("click ResearchBT");
        Assert.Equal("研究成功！", Tip());
        Assert.Equal("80", Text("MineralTips/TechText"));
        Assert.Equal("1/1", Text("Windows/TechnologyWd/ContentBG/CombatPage/UnlockSword/Level"));
        Assert.Equal("已满级！", Text(detail + "NeedText"));
        Assert.False(Shown(detail + "ResearchBT"));
        Assert.Equal("升级进度：1/3", Text("Windows/TechnologyWd/ProgrssText"));

        Do("click DetailWd/CloseBT", "click TechnologyWd/CloseBT", "click BuildingBT");
        string card = "BuildingSelectWd/BuildingBG/Content/Building(Clone)";
        // The first card is no longer locked. The "#2" card has no gold text, while the first card
        // shows its price.
        Assert.False(Shown(card + "/LockBG"));
        Assert.False(Shown(card + "#2/Gold"));
        Assert.True(Shown(card + "/Gold"));
    }

    [Fact]
    public void M5_ResearchRules_BranchLevelCostsAndEffects()
    {
        Enter(1);
        // The first AddTotalHP level costs 30 research points (100 − 30 = 70) and raises the
        // commander's maximum life from 60 to 80.
        Research("EconomyToggle", "AddTotalHP");
        Assert.Equal("80/80", Text("RemindTips/LifeText"));
        Assert.Equal("70", Text("MineralTips/TechText"));
        // The second level needs a higher branch level, so it is refused before points are
        // checked.
        Research("EconomyToggle", "AddTotalHP");
        Assert.Equal("未达到本系研究等级要求！", Tip());

        // These two nodes use the remaining 70 points. They double the population cap to 12 and
        // raise the research points per round. They also bring the branch to Lv.2.
        Research("EconomyToggle", "IncreasePopulation1", "IncreaseRoundGold1");
        Assert.Equal("0/12", Pop());
        Assert.Equal("本回合研究点数：60", Text("MineralTips/RoundGoldText"));
        Do("click TechBT");
        Assert.Equal("Lv.2", Text("Windows/TechnologyWd/DepartLevelText"));
        Do("click TechnologyWd/CloseBT");
        // The branch level is now high enough, but 0 points remain, so the refusal changes to a
        // lack of points.
        Research("EconomyToggle", "AddTotalHP");
        Assert.Equal("研究点不足！", Tip());
        Assert.Equal("0", Text("MineralTips/TechText"));

        // Gold-priced nodes; Thrift takes 5% off research: Haggling's 30 becomes 28.
        Gm("AddGrace", "707");
        // Gold-priced node: 120 − 28 = 92 gold.
        Research("EconomyToggle", "Discount");
        Assert.Equal("92", Gold());
        // 92 − 90 = 2 gold, below the node's price, so the second research is refused and gold
        // stays at 2.
        Gm("AddGold", "-90");
        Research("EconomyToggle", "Discount");
        Assert.Equal("源石不足！", Tip());
        Assert.Equal("2", Gold());
    }

    [Fact]
    public void M5_UnitResearch_RaisesPlacedTowersStats()
    {
        Enter(1);
        Research("CombatToggle", "UnlockSword");
        // The second BuildingBT click leaves build mode so the tech window can open.
        Do("click BuildingBT", "drag Building(Clone) 799 741", "click BuildingBT");
        // The stat nodes raise a tower that is already placed, not only later recruits.
        Research("CombatToggle", "AddAttack_P", "AddLife");
        TowerCrl tower = Assert.Single(HeroMgr.towerList);
        Assert.Equal(36f, tower.heroInfo.combatInfo.pAttack, 3);
        Assert.Equal(360f, tower.currLife, 3);
    }

    [Fact]
    public void M8_Bag_ListsShowsUsesAndSellsItems()
    {
        Enter(1);
        // Three copies are added one GM call at a time and stack into a single row showing 3.
        Gm("AddItem", "1");
        Gm("AddItem", "1");
        Gm("AddItem", "1");
        Do("click BagBT");
        Do("click " + Cell(BAG, 1));
        string info = "Windows/ItemWd/ItemInfo/";
        Assert.Equal("Healing Salve", Text(info + "TitleText"));
        Assert.Equal("普通", Text(info + "QualityText"));
        Assert.Equal("2", Text(info + "GoldText"));
        Assert.Equal("3", GameObject.Find("UIRoot/UI/" + BAG).transform.GetChild(Row(BAG, 1) - 1).Find("CountText").GetComponent<Text>().text);

        // Using all three empties the stack and closes the info panel. Using Healing Salves also
        // counts toward an achievement, which shows here as 20 achievement points.
        Do("click UseBT", "click UseBT", "click UseBT");
        Assert.Equal("使用成功！", Tip());
        Assert.Equal(0, Count(1));
        Assert.False(Shown(info));
        Assert.Equal(20, Global.instance.currChapterEntity.achievementPoint);

        // The blessing's Recruiting Banner sells for a tenth of its price (60).
        Do("click Item(Clone)", "click SellBT");
        Assert.Equal("出售成功！", Tip());
        // 120 + 60 / 10 = 126 gold. The bag is then empty, so no item row remains.
        Assert.Equal("126", Gold());
        Assert.Empty(ItemMgr.ItemList);
        Assert.False(Shown("Windows/ItemWd/ScrollRect/LayOutGroup/Item(Clone)"));
    }

    [Fact]
    public void M8_ItemEffects_PopulationResearchPartsMercenaryExpAndDoubleSell()
    {
        Enter(1);
        // Each id is added and then used once from the bag. The effects are checked together
        // afterwards.
        foreach (string id in new[] { "12", "13", "4", "7", "8" })
            Gm("AddItem", id);
        Do("click BagBT");
        foreach (int id in new[] { 12, 13, 4, 7, 8 })
            Do("click " + Cell(BAG, id), "click UseBT");
        Assert.Equal("0/10", Pop());
        Assert.Equal("本回合研究点数：50", Text("MineralTips/RoundGoldText"));
        // Using these items leaves the shared HammerMgr.parts at 20.
        Assert.Equal(20, HammerMgr.parts);
        Assert.Equal("Lv.2", Text("CommanderTips/LevelText"));
        Do("click ItemWd/CloseBT", "click BuildingBT", "toggle MercenaryBT");
        Assert.Equal("1", Text("BuildingSelectWd/BuildingBG/MercenaryLayout/Building(Clone)/CountBG/CountText"));

        Do("click BuildingBT");
        // The earlier items raised research points, so these four nodes can all be afforded in
        // this order. AddTotalHP comes first because the later nodes need its branch level.
        Research("EconomyToggle", "AddTotalHP", "IncreasePopulation1", "IncreaseRoundGold1", "DoubleSell");
        // Trade Routes (40 gold) doubles the sale: the blessing's second banner sells for a fifth of 60.
        Do("click BagBT", "click Item(Clone)", "click SellBT");
        // 120 − 40 + 60 / 5 = 92 gold.
        Assert.Equal("92", Gold());
    }

    [Fact]
    public void M9_Equipment_WearAndTakeOffChangeTheCommandersStats()
    {
        Enter(1);
        Gm("AddItem", "10");
        Do("click EquipBT");
        string wd = "Windows/EquipmentWd/";
        // The commander's physical attack without gear.
        Assert.Equal("30", Text(wd + "PropertyPage/PAText"));
        Assert.Equal("Lv.1", Text(wd + "LevelText"));

        Do("click Weapon");
        // The equipment bag opened from the weapon slot lists only the one weapon held.
        Assert.Equal(1, GameObject.Find("UIRoot/UI/" + wd + "EquipmentBag/EquipmentBagBG/LayOutGroup").transform.childCount);
        Do("press Equipment(Clone)");
        Assert.Equal("Iron Sword", Text("ItemTips/TitleText"));
        // Wearing it raises physical attack from 30 to 36 and replaces the slot's sample picture
        // with the item's icon.
        Do("release", "click WearBT");
        Assert.Equal("36", Text(wd + "PropertyPage/PAText"));
        Assert.True(Shown(wd + "Weapon/WeaponIcon"));
        Assert.False(Shown(wd + "Weapon/WeaponSample") || Shown(wd + "EquipmentBag"));

        // Taking it off restores 30 and the sample. BagMask closes the equipment bag without
        // wearing anything.
        Do("click Weapon", "click UnWearBT");
        Assert.Equal("30", Text(wd + "PropertyPage/PAText"));
        Assert.True(Shown(wd + "Weapon/WeaponSample"));
        Do("click Weapon", "click BagMask");
        Assert.False(Shown(wd + "EquipmentBag"));
        Do("click EquipmentWd/CloseBT");
    }

    [Fact]
    public void M9_EquipmentRules_WornGearLeavesTheBag_UnitGearRaisesPlacedUnits()
    {
        Enter(1);
        Research("CombatToggle", "UnlockSword");
        // Recruits one Swordsman before the armour is worn, to show that worn gear affects units
        // already placed.
        Do("click BuildingBT", "drag Building(Clone) 799 741", "click BuildingBT");
        Gm("AddItem", "11");
        Do("click EquipBT", "click Armour", "click WearBT", "click EquipmentWd/CloseBT");
        TowerCrl tower = Assert.Single(HeroMgr.towerList);
        // The worn armour raises the placed Swordsman's life from 300 to 330 and removes the
        // armour from the bag.
        Assert.Equal(330f, tower.heroInfo.combatInfo.life, 3);
        Do("click BagBT");
        Assert.Equal(0, Row(BAG, 11));

        // Taking it off lowers the life back to 300 and returns the armour to the bag.
        Do("click ItemWd/CloseBT", "click EquipBT", "click Armour", "click UnWearBT");
        Assert.Equal(300f, tower.heroInfo.combatInfo.life, 3);
        Do("click EquipmentWd/CloseBT", "click BagBT");
        Assert.NotEqual(0, Row(BAG, 11));
    }

    [Fact]
    public void M10_Hammer_RepairGivesTheGolemWhichPartsStrengthen()
    {
        Enter(2);
        // Chapter 2 shows the hammer button and hides the sacrifice button.
        Assert.True(Shown("Buttons/HammerBT"));
        Assert.False(Shown("Buttons/SacrificeBT"));
        Gm("AddParts", "90");
        Do("click HammerBT");
        string wd = "Windows/HammerWd/";
        Assert.Equal("90", Text(wd + "PartText"));
        // Each repair click spends 20 parts toward 80: after three clicks the progress is 60/80.
        Do("click RepairBT", "click RepairBT", "click RepairBT");
        Assert.Equal("修复进度：60/80", Text(wd + "RepairWd/RepairProgrssText"));
        // The fourth click finishes the repair and leaves 90 − 80 = 10 parts. The strengthen panel
        // stays locked until the golem is placed.
        Do("click RepairBT");
        Assert.Equal("10", Text(wd + "PartText"));
        Assert.False(Shown(wd + "RepairWd"));
        Assert.True(Shown(wd + "StrengthenWd/LockBG"));
        // The repair reward window lists the golem item in its first row. Using that item from the
        // bag adds the golem to the mercenary list.
        Assert.Equal(1, Row("Windows/RewardWd/ItemBG/LayOutGroup", 104));
        Do("click RewardWd/ConfirmBT", "click HammerWd/CloseBT", "click BagBT");
        Do("click " + Cell(BAG, 104), "click UseBT", "click ItemWd/CloseBT");

        // The golem takes a point; placing it lifts the lock, and it can't be sold.
        Do("click BuildingBT", "toggle MercenaryBT", "drag Building(Clone) 749 389", "touch 749 389");
        // The golem can't be sold, so its sell button is hidden.
        Assert.False(Shown("BuildingSelectWd/BuildingInfoTips/CancelBT"));
        Do("click BuildingInfoTips/Mask", "click BuildingBT", "click HammerBT");
        Assert.False(Shown(wd + "StrengthenWd/LockBG"));

        // 10 + 110 = 120 parts.
        Gm("AddParts", "110");
        // UpgradeBT2 puts 100 parts toward the 120 the level needs, leaving 20.
        Do("click UpgradeBT2");
        Assert.Equal("升级进度：100/120", Text(wd + "StrengthenWd/StrengthenProgrssText"));
        // UpgradeBT1 puts in the last 20, so the level is reached with 0 parts left. The golem's
        // life is then 1200.
        Do("click UpgradeBT1");
        Assert.Equal("蛮锤等级提升，属性得到增强!", Tip());
        Assert.Equal("Lv.2", Text(wd + "StrengthenWd/LevelText"));
        Assert.Equal("0", Text(wd + "PartText"));
        Assert.Equal(1200f, HammerMgr.hammerCrl.heroInfo.combatInfo.life, 3);
        // With 0 parts left, a further upgrade is refused.
        Do("click UpgradeBT1");
        Assert.Equal("零件数量不足！", Tip());

        Do("click DetailBT");
        Assert.Equal("Hammer Golem", Text("TowerInfoWd/NameText"));
    }

    /// <summary>
    /// The bag list inside the sacrifice window. Only offerable items appear in it.
    /// </summary>
    internal const string ALTAR_BAG = "Windows/SacrificeWd/ItemBag/ItemBagBG/LayOutGroup";

    // The items the three altars show, by their icons.
    internal static int[] Altars()
    {
        Transform wd = GameObject.Find("UIRoot/UI/Windows/SacrificeWd").transform;
        // Returns the three altar slots in order. Each value is an item id, or 0 for an empty
        // slot.
        return new[] { Icon(wd.Find("Grid1")), Icon(wd.Find("Grid2")), Icon(wd.Find("Grid3")) };
    }

    internal static void PutIn(params int[] itemIDs)
    {
        // Row is recomputed for every id, so a stack that empties and disappears shifts the rows
        // below it. An id with no row turns into "#0" and fails in Do.
        foreach (int id in itemIDs)
            Do("click PutInBT#" + Row(ALTAR_BAG, id));
    }

    [Fact]
    public void M11_Sacrifice_ThreeItemsOfferedForOneResultAndTakenOff()
    {
        // Chapter 3 shows the sacrifice button and hides the hammer button.
        Enter(3);
        Assert.True(Shown("Buttons/SacrificeBT"));
        Assert.False(Shown("Buttons/HammerBT"));
        // The blessing may already have given copies of item 12, so the later check counts
        // relative to this number.
        int banners = Count(12);
        foreach (string id in new[] { "1", "1", "14", "10" })
            Gm("AddItem", id);
        // Offering with empty altars is refused.
        Do("click SacrificeBT", "click SacrificeWd/SacrificeBT");
        Assert.Equal("请先放入合适的祭品！", Tip());

        Do("click Grid1");
        // After two Healing Salves are put in, item 1's row is gone from the altar bag.
        PutIn(1, 1, 14);
        Assert.Equal(0, Row(ALTAR_BAG, 1));
        // All three altars are full, so a fourth item is refused.
        PutIn(10);
        Assert.Equal("祭坛位置已满！", Tip());
        // Taking the third altar's item off empties that slot and returns item 14 to the list.
        Do("click Grid3/PutOutBT");
        Assert.Equal(new[] { 1, 1, 0 }, Altars());
        Assert.NotEqual(0, Row(ALTAR_BAG, 14));
        PutIn(14);

        // Three white items: the result is two steps up, blue (the pools' one blue item).
        Do("click SacrificeWd/SacrificeBT");
        // The result is shown in ResultItem. Offering clears all three altars and consumes the
        // offered items, while the fourth item, 10, stays in the bag.
        Assert.Equal(12, Icon(GameObject.Find("UIRoot/UI/Windows/SacrificeWd/ResultWd/ResultItem").transform));
        Assert.Equal(new[] { 0, 0, 0 }, Altars());
        Assert.Equal(new[] { 0, 0, 1 }, new[] { Count(1), Count(14), Count(10) });
        // The offering is reported: two of the three Healing Salves of "Offering".
        Assert.Equal(2, Global.instance.currChapterEntity.achievementList.Find(a => a.achievementInfo.condition == "Sacrifice").currProgress);
        // Collecting the reward adds the result item to the bag: one more of item 12.
        Do("click GetRewardBT");
        Assert.Equal("奖励已领取至包裹!", Tip());
        Assert.Equal(banners + 1, Count(12));
        Do("click SacrificeWd/CloseBT");
        Assert.False(Shown("Windows/SacrificeWd"));
    }

    [Fact]
    public void M11_SacrificeRules_PoolItemsOnly_ResultFromThePoorest_AltarsEmptyOnReopen()
    {
        Enter(3);
        foreach (string id in new[] { "4", "111", "13", "1", "8", "10" })
            Gm("AddItem", id);
        // Item 10 is worn before the altar opens, which keeps it out of the altar bag.
        Do("click EquipBT", "click Weapon", "click WearBT", "click EquipmentWd/CloseBT", "click SacrificeBT", "click Grid1");
        // Not in the chapter's pools (8), or worn (10): not offerable.
        Assert.Equal(0, Row(ALTAR_BAG, 8) + Row(ALTAR_BAG, 10));

        // Puts in two items, then closes the window before offering.
        PutIn(4, 111);
        // Reopening shows empty altars. The two items were not consumed, so they are offered again
        // below.
        Do("click SacrificeWd/CloseBT", "click SacrificeBT");
        Assert.Equal(new[] { 0, 0, 0 }, Altars());
        Do("click ItemBag/BagMask", "click Grid1");
        PutIn(4, 111, 1);
        Do("click SacrificeWd/SacrificeBT");
        // With item 1 as the third offering, the result is item 12, the same as in the three-white
        // case.
        Assert.Equal(12, SacrificeMgr.instance.resultItem.itemInfo.classID);

        // Three purples reach orange, which the pools lack: the nearest quality below, purple.
        Gm("AddItem", "13");
        Gm("AddItem", "13");
        // Collects the previous result first so the altars can be used again.
        Do("click GetRewardBT", "click Grid1");
        PutIn(13, 13, 13);
        Do("click SacrificeWd/SacrificeBT");
        // Item 13 is the result, and all three copies offered were consumed, leaving none.
        Assert.Equal(13, SacrificeMgr.instance.resultItem.itemInfo.classID);
        Assert.Equal(0, Count(13));

        // A stack removed through its own entry goes whole, and the next entry stays.
        Gm("AddItem", "13");
        Gm("AddItem", "13");
        Gm("AddItem", "1");
        // Removes the first stack of item 13. After two separate additions that stack should hold
        // both copies, so none remain. The item 1 stack stays untouched.
        ItemMgr.RemoveItem(ItemMgr.ItemList.Find(i => i.itemInfo.classID == 13));
        Assert.Equal(0, Count(13));
        Assert.Equal(1, Count(1));
    }

    // A shop or tavern roll as the end of a round makes it from round 11 on (Middle level); the seed
    // picks which one (1: the shop, 3: the tavern).
    internal static void ShopOrTavern(int seed)
    {
        // Sets the level directly instead of playing to round 11.
        GameMgr.currGameLevel = GameLevel.Middle;
        // Reseeds right before the roll. The roll's outcome depends only on this seed.
        Global.random = new Random((uint)seed);
        EventMgr.TavernOrShop();
    }

    const string SHOP = "Windows/EventWd/ShopWd/LayOutGroup";
    const string TAVERN = "Windows/EventWd/TavernWd/LayOutGroup";

    // The price a row shows, and taps on rows' buy buttons ("BuyBT#N" counts the shown ones).
    static string Price(string list, int row)
    {
        // Row is 1-based here, while GetChild is 0-based.
        return GameObject.Find("UIRoot/UI/" + list).transform.GetChild(row - 1).Find("GoldText").GetComponent<Text>().text;
    }

    static void Buy(string list, params int[] rows)
    {
        foreach (int row in rows)
        {
            Transform group = GameObject.Find("UIRoot/UI/" + list).transform;
            int n = 1;
            // Sold rows hide their BuyBT, so the click index counts only the visible buttons in
            // the earlier rows. For example, after row 1 sells out, row 5 becomes BuyBT#4.
            for (int i = 0; i < row - 1; i++)
                n += group.GetChild(i).Find("BuyBT").gameObject.activeSelf ? 1 : 0;
            Do("click BuyBT#" + n);
        }
    }

    [Fact]
    public void M12_Shop_RollsItemsAndSellsEachRowOnce()
    {
        Enter(1);
        ShopOrTavern(1);
        // The shop window opens as soon as it is rolled. It is closed and then reopened through
        // ShopBT.
        Do("click ShopWd/CloseBT", "click ShopBT");
        Transform group = GameObject.Find("UIRoot/UI/" + SHOP).transform;
        // Two items, two pieces of equipment, two research-point items.
        Assert.Equal(new[] { 4, 14, 11, 10, 8, 13 }, new[] { 0, 1, 2, 3, 4, 5 }.Select(i => Icon(group.GetChild(i))).ToArray());
        Assert.Equal(new[] { "30", "20", "50", "50", "40", "80" }, new[] { 1, 2, 3, 4, 5, 6 }.Select(r => Price(SHOP, r)).ToArray());
        // Row 5 is priced in research points, marked by its tech icon, while the others cost gold.
        Assert.True(group.GetChild(4).Find("TechIcon").gameObject.activeSelf);

        // 120 − 30 = 90 gold. The sold row shows Soldout and hides its buy button.
        Buy(SHOP, 1);
        Assert.Equal("购买成功！", Tip());
        Assert.Equal("90", Gold());
        Assert.Equal(1, Count(4));
        Assert.True(group.GetChild(0).Find("Soldout").gameObject.activeSelf);
        Assert.False(group.GetChild(0).Find("BuyBT").gameObject.activeSelf);
        // Research-priced: 100 − 40 = 60 points. Row 6's 80 points is then refused.
        Buy(SHOP, 5);
        Assert.Equal("60", Text("MineralTips/TechText"));
        Buy(SHOP, 6);
        Assert.Equal("研究点数不足！", Tip());
        // Row 3 costs 50 of the 90 gold, leaving 40, so row 4's 50 is refused. Only item 8 was
        // bought, so item 13 (refused) and item 10 have no entries.
        Buy(SHOP, 3, 4);
        Assert.Equal("源石不足！", Tip());
        Assert.Equal(new[] { 1, 0, 0 }, new[] { Count(8), Count(10), Count(13) });
        Do("click ShopWd/CloseBT");
        Assert.False(Shown("Windows/EventWd/ShopWd"));
    }

    [Fact]
    public void M13_Tavern_SellsItemsAndAppliesAPaidEvent()
    {
        Enter(1);
        // With seed 3 the roll gives the tavern: three rows at 60 gold and an event costing 80.
        ShopOrTavern(3);
        Do("click TavernWd/CloseBT", "click TavernBT");
        Assert.Equal(new[] { "60", "60", "60" }, new[] { 1, 2, 3 }.Select(r => Price(TAVERN, r)).ToArray());
        Assert.Equal("80", Text("Windows/EventWd/TavernWd/EventBT1/CostText1"));

        // 120 − 60 = 60 gold.
        Buy(TAVERN, 1);
        Assert.Equal("60", Gold());
        Assert.Equal(1, Count(7));
        // The event costs 80 of the 100 research points, leaving 20.
        Do("click EventBT1");
        Assert.Equal("20", Text("MineralTips/TechText"));
        Assert.Equal("Brute Raid", Text("Windows/EventWd/TavernWd/EventSample/TitleText"));
        Assert.Equal("<color=red>战役</color>", Text("Windows/EventWd/TavernWd/EventSample/TypeText"));
        // Confirming queues the event for the next fight: the round counter shows the event stage,
        // and the tavern's event slot locks.
        Do("click ComfirmBT");
        Assert.Equal("下次战斗将进入事件！", Tip());
        Assert.Equal(401, EventMgr.currEvent.classID);
        Assert.Equal("事件阶段", Text("RemindTips/RoundCountText"));
        Assert.True(Shown("Windows/EventWd/TavernWd/LockBG"));
        Assert.False(Shown("Windows/EventWd/TavernWd/EventSample"));
        // Only 20 research points remain, so the second event is refused.
        Do("click EventBT2");
        Assert.Equal("研究点数不足！", Tip());
        Do("click TavernWd/CloseBT");
    }

    [Fact]
    public void M12_M13_Prices_HagglingDiscountsBothAndLowLevelRollsNone()
    {
        Enter(1);
        // Without setting Middle level, the roll stays at the low level, where neither the shop
        // nor the tavern appears.
        Global.random = new Random(1);
        EventMgr.TavernOrShop();
        Assert.False(Shown("Buttons/ShopBT") || Shown("Buttons/TavernBT"));

        // Researching Discount (Haggling) costs 30 gold, leaving 90.
        Research("EconomyToggle", "Discount");
        ShopOrTavern(1);
        // A 10% discount applies to both currencies: 30 → 27, 20 → 18, 40 → 36.
        Assert.Equal(new[] { "27", "18", "36" }, new[] { 1, 2, 5 }.Select(r => Price(SHOP, r)).ToArray());
        Buy(SHOP, 1, 5);
        Do("click ShopWd/CloseBT");
        // 90 − 27 = 63 gold, and research points 100 − 36 = 64.
        Assert.Equal("63", Gold());
        Assert.Equal("64", Text("MineralTips/TechText"));

        ShopOrTavern(3);
        // The tavern price gets the same discount, 60 → 54: 63 − 54 = 9 gold.
        Assert.Equal("54", Price(TAVERN, 2));
        Buy(TAVERN, 2);
        Assert.Equal("9", Gold());
    }

    [Fact]
    public void M14_RoundRewards_ListedThenClosedIntoTheBag()
    {
        Enter(1);
        Research("CombatToggle", "UnlockSword");
        Do("click BuildingBT", "drag Building(Clone) 799 741", "click BuildingBT");
        // Makes the battle a certain win, so the reward window appears.
        Gm("Wudi", "0");
        // The adventure's fight pays a fixed reward (one Research Cache).
        Gm("AddEvent", "308");
        Do("click CombatBT");
        // Waits in steps of 5 until the fight leaves the combat state, at most 12 times (60 in
        // all). If the fight is still running, the next asserts fail.
        for (int i = 0; i < 12 && GameMgr.currGameState == GameMgr.GameState.Combat; i++)
            Do("wait 5");
        Assert.True(Shown("Windows/RewardWd"));
        string rows = "Windows/RewardWd/ItemBG/LayOutGroup";
        Assert.Equal(1, GameObject.Find("UIRoot/UI/" + rows).transform.childCount);
        Assert.Equal("1", Text(rows + "/Item(Clone)/CountText"));
        Assert.Equal(1, Row(rows, 111));

        // Confirming moves the listed rewards into the bag and empties EventMgr.RewardList.
        Do("click RewardWd/ConfirmBT");
        Assert.Equal("战利品已加入背包！", Tip());
        Assert.False(Shown("Windows/RewardWd"));
        Assert.Empty(EventMgr.RewardList);
        Assert.Equal(1, Count(111));
    }

    [Fact]
    public void M19_Quit_ShowsTheSummaryCreditsTheCityAndReturns()
    {
        Enter(1);
        // The city resources are read before quitting, so the amounts the summary credits can be
        // checked as differences.
        int[] before = { CityResourceMgr.instance.stone, CityResourceMgr.instance.magic, CityResourceMgr.instance.crystal };
        string log = "";
        Action<LogType, string> onLog = (type, line) => log += line + "\n";
        // Collects log lines only while the quit runs. The finally block unhooks the handler even
        // if Do fails.
        Debug.onLog += onLog;
        try
        {
            Do("click RemindTips/Icon", "click QuitBT");
        }
        finally
        {
            Debug.onLog -= onLog;
        }
        // Quitting reports a failed level, 101, through the logged analytics line.
        Assert.Contains("[Umeng] GA.FailLevel 101", log);
        Assert.False(Shown("RemindTips/LevelWd"));
        Assert.Equal("<color=red>探索失败</color>", Text("FaildWd/TitleText"));
        Assert.Equal("无", Text("FaildWd/DescText"));
        int[] shown = { int.Parse(Text("FaildWd/StoneText")), int.Parse(Text("FaildWd/MagicText")), int.Parse(Text("FaildWd/CrystalText")) };
        Assert.All(shown, amount => Assert.True(amount > 0));
        int[] after = { CityResourceMgr.instance.stone, CityResourceMgr.instance.magic, CityResourceMgr.instance.crystal };
        // Each city resource must rise by exactly the positive amount the summary shows.
        Assert.Equal(new[] { before[0] + shown[0], before[1] + shown[1], before[2] + shown[2] }, after);

        // Returning loads the City scene. The building list is cleared, and the stone text shows
        // the credited total.
        Do("click ReturnBT", "toggle CityTg");
        Assert.Equal("City", Engine.ActiveSceneName);
        Assert.Null(BuildingWindow.BuildingList);
        Assert.Equal(after[0].ToString(), GameObject.Find("UI/Resource/StoneText").GetComponent<Text>().text);
    }
}
