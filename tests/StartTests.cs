using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Job C1: Global.Init reads the tables and starts a new game, or loads the save.
public class StartTests
{
    [Fact]
    public void NewGameSetsUpChaptersHeroTowersAndBuildings()
    {
        Fresh.Process(wipeSave: true);
        Global.instance.Init();

        Assert.Equal(3, ChapterMgr.instance.chapterList.Count);
        Assert.All(ChapterMgr.instance.chapterList, c => Assert.Equal(4, c.chapterDetailList.Count));
        Assert.Equal(10001, HeroEntityMgr.hero.heroInfo.classID);
        Assert.Equal(new[] { 1, 3 }, TowerEntityMgr.towerArray.ConvertAll(t => t.heroInfo.classID));
        Assert.Equal(11, CityBuildingMgr.buildingEntityList.Count);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SavedGameLoadsWithTheSameValues()
    {
        Fresh.Process(wipeSave: true);
        Global.instance.Init();
        CityResourceMgr.instance.stone = 4321;
        CityBuildingMgr.buildingEntityList[2].level = 2;
        ChapterMgr.instance.gameTime = 99f;
        RoleDataMgr.instance.SaveRoleData();

        Fresh.Process(wipeSave: false);
        CityResourceMgr.instance.stone = 0;
        Global.instance.Init();

        Assert.Equal(4321, CityResourceMgr.instance.stone);
        Assert.Equal(2, CityBuildingMgr.buildingEntityList[2].level);
        Assert.Equal(99f, ChapterMgr.instance.gameTime);
    }

    [Fact]
    public void ConfigIntKeysAreConvertedAndMissingKeysGiveDefault()
    {
        Fresh.Process(wipeSave: true);
        ConfigManager.Init();

        Dictionary<int, HeroInfo> heroes = ConfigManager.ReadDict<int, HeroInfo>("HeroInfo");
        Assert.Equal(10001, heroes[10001].classID);
        Assert.Null(ConfigManager.GetHero(-5));
        Assert.Equal(0f, ConfigManager.GetAnimTime("no such key"));
        Assert.NotNull(ConfigManager.ReadDict<string, TechnologyInfo>("TechnologyInfo"));
        Assert.Null(ConfigManager.ReadDict<long, HeroInfo>("HeroInfo"));
    }

    [Fact]
    public void RandomRangesExcludeMaxAndNoRepeatDrawsDistinct()
    {
        Random random = new Random(7);
        HashSet<int> seen = new HashSet<int>();
        for (int i = 0; i < 200; i++)
        {
            int value = random.Range(0, 3);
            Assert.InRange(value, 0, 2);
            seen.Add(value);
            Assert.InRange(random.Range(1.5f, 2f), 1.5f, 2f);
        }
        Assert.Equal(3, seen.Count);
        Assert.Equal(5, random.Range(5, 5));

        int[] pool = { 10, 20, 30, 40 };
        int[] drawn = random.NoRepeatRange(pool, 3);
        Assert.Equal(3, new HashSet<int>(drawn).Count);
        Assert.All(drawn, d => Assert.Contains(d, pool));
        Assert.Equal(new[] { 10, 20, 30, 40 }, SortedCopy(random.NoRepeatRange(pool, 9)));
    }

    [Fact]
    public void DataAdapterFindsTheShallowestNamedDescendantActiveOrNot()
    {
        Fresh.Process(wipeSave: true);
        GameObject root = new GameObject("Window");
        DataAdapter adapter = root.AddComponent<DataAdapter>();
        GameObject deep = new GameObject("Panel");
        deep.transform.SetParent(root.transform);
        GameObject deepText = new GameObject("Title");
        deepText.transform.SetParent(deep.transform);
        GameObject shallow = new GameObject("Title");
        shallow.transform.SetParent(root.transform);
        shallow.AddComponent<UnityEngine.UI.Text>();
        shallow.SetActive(false);

        Assert.Same(shallow, adapter.FindGameObject("Title"));
        Assert.NotNull(adapter.FindComponent<UnityEngine.UI.Text>("Title"));
        Assert.Null(adapter.FindGameObject("Missing"));
        Assert.Null(adapter.FindComponent<UnityEngine.UI.Image>("Title"));
    }

    static int[] SortedCopy(int[] values)
    {
        int[] copy = (int[])values.Clone();
        System.Array.Sort(copy);
        return copy;
    }
}
