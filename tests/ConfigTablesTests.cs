/*
 * Cross-checks the loaded config tables against each other. Each table is read as a dictionary
 * keyed by id, and the test then walks the rows, following every id field into the table it names.
 * It asserts that each target key exists and that each parsed string names a member of its enum.
 * It runs once, after a fresh process start with a wiped save, so the check does not depend on
 * whatever earlier tests left behind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

// The config tables: every id the code follows from one row to another resolves, and every string
// it parses names an enum member.
public class ConfigTablesTests
{
    /// <summary>
    /// Every table except TechnologyInfo is keyed by int, so this wrapper fixes the key type and
    /// leaves only the row type to choose.
    /// </summary>
    static Dictionary<int, T> Table<T>(string name) { return ConfigManager.ReadDict<int, T>(name); }

    [Fact]
    public void EveryLinkResolvesAndEveryParsedStringIsAnEnumMember()
    {
        // Starts a fresh process with the save wiped before any table is read.
        Fresh.Process(wipeSave: true);
        var heroes = Table<HeroInfo>("HeroInfo");
        var buildings = Table<BuildingInfo>("BuildingInfo");
        var skills = Table<SkillInfo>("SkillInfo");
        var items = Table<ItemInfo>("ItemInfo");
        var events = Table<EventInfo>("EventInfo");
        var chapters = Table<ChapterInfo>("ChapterInfo");
        var details = Table<ChapterDetailInfo>("ChapterDetailInfo");
        var achievements = Table<AchievementInfo>("AchievementInfo");
        // The technology table is keyed by string, so it is read directly rather than through
        // Table.
        var techs = ConfigManager.ReadDict<string, TechnologyInfo>("TechnologyInfo");
        // Only the row count of the city building table is checked. None of its fields are
        // followed.
        Assert.Equal(11, Table<CityBuildingInfo>("CityBuildingInfo").Count);

        foreach (var hero in heroes)
        {
            // The dictionary key and the row's classID must agree, because the other tables look
            // heroes up by this key.
            Assert.Equal(hero.Key, hero.Value.classID);
            Assert.All(hero.Value.skillID, id => Assert.True(skills.ContainsKey(id), "skill " + id));
        }
        foreach (var building in buildings.Values)
        {
            Assert.True(heroes.ContainsKey(building.heroID), "hero of building " + building.classID);
            // A zero upgradeID means the building has no upgrade. Otherwise the upgrade row's
            // classID must be exactly one more, e.g. 1001 must upgrade to 1002.
            if (building.upgradeID != 0)
                Assert.Equal(building.classID + 1, buildings[building.upgradeID].classID);
        }
        foreach (var item in items)
        {
            Assert.Equal(item.Key, item.Value.classID);
            // Enum.Parse throws on a string that names no member, so an unknown quality or type
            // fails the test without an Assert.
            Enum.Parse(typeof(ItemQuality), item.Value.quality);
            Enum.Parse(typeof(ItemType), item.Value.type);
        }
        foreach (var ev in events.Values)
            if (ev.reward != null)
                Assert.All(ev.reward, id => Assert.True(items.ContainsKey(id), "reward " + id));

        // Sorting makes the comparison independent of dictionary order. Exactly chapters 1, 2 and
        // 3 must exist, with no gaps and no extras.
        Assert.Equal(new[] { 1, 2, 3 }, chapters.Keys.OrderBy(k => k));
        foreach (ChapterInfo chapter in chapters.Values)
        {
            Enum.Parse(typeof(ChapterTheme), chapter.theme);
            Assert.Equal(4, chapter.chapterDetailID.Length);
            Assert.All(chapter.chapterDetailID, id => Assert.True(details.ContainsKey(id), "detail " + id));
            // Every achievement a chapter lists must point back to that same chapter.
            Assert.All(chapter.achievementID, id => Assert.Equal(chapter.classID, achievements[id].chapterID));
            // Each array in a group of pools must hold only ids of one table: first heroes, then
            // items, then events.
            foreach (int[] pool in new[] { chapter.monster_low, chapter.monster_middle, chapter.monster_high, chapter.elite, chapter.boss })
                Assert.All(pool, id => Assert.True(heroes.ContainsKey(id), "monster " + id));
            foreach (int[] pool in new[] { chapter.item_low, chapter.item_middle, chapter.item_high, chapter.equipment_low, chapter.equipment_middle, chapter.equipment_high,
                chapter.shopItem_middle, chapter.shopItem_high, chapter.tavern_middle, chapter.tavern_high, chapter.techItem_middle, chapter.techItem_high })
                Assert.All(pool, id => Assert.True(items.ContainsKey(id), "item " + id));
            foreach (int[] pool in new[] { chapter.reward_low, chapter.reward_middle, chapter.reward_high, chapter.event_middle, chapter.event_high,
                chapter.battle_low, chapter.battle_middle, chapter.battle_high, chapter.trial_middle, chapter.trial_high,
                chapter.adventure_middle, chapter.adventure_high, chapter.Grace_Item, chapter.Grace_Prop, chapter.Grace_Buff })
                Assert.All(pool, id => Assert.True(events.ContainsKey(id), "event " + id));
        }
        foreach (TechnologyInfo tech in techs.Values)
            if (tech.combineTower != 0)
                Assert.True(heroes.ContainsKey(tech.combineTower), "tower " + tech.combineTower);
        // Each unit-unlock effect must be granted by at least one technology, or that unit could
        // never be recruited.
        foreach (string unlock in new[] { "UnlockSword", "UnlockArcher", "UnlockJinweijun", "UnlockJiaoma", "UnlockTiemoxiang", "UnlockRenzaoren", "UnlockDruid", "UnlockAngel" })
            Assert.Contains(techs.Values, t => t.effect == unlock);
    }
}
