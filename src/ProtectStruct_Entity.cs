/*
 * Runtime state objects that pair a config record with progress, such as lock and finish flags,
 * levels and counters. RoleDataEntity is the snapshot of every manager's state that is saved and
 * loaded as JSON.
 */
using System.Collections.Generic;
using System;

public class AchievementEntity
{
    public AchievementInfo achievementInfo;
    /// <summary>
    /// Counts up from 0 to achievementInfo.maxCount.
    /// </summary>
    public int currProgress;
    public bool isComplete;
}

public class ChapterDetailEntity
{
    public ChapterDetailInfo chapterDetailInfo;
    public bool isLock;
    public bool isFinish;
    /// <summary>
    /// Lock text or recommended-level text, rewritten on each lock refresh.
    /// </summary>
    public string lockDesc;
}

public class ChapterEntity
{
    public ChapterInfo chapterInfo;
    public List<ChapterDetailEntity> chapterDetailList;
    public List<AchievementEntity> achievementList;
    /// <summary>
    /// Sum of points from completed achievements in this chapter; compared against stage
    /// thresholds.
    /// </summary>
    public int achievementPoint;
    /// <summary>
    /// Five claim flags indexed by reward ID minus 1.
    /// </summary>
    public List<bool> rewardList;
}

public class CityBuildingEntity
{
    public CityBuildingInfo cityBuildingInfo;
    /// <summary>
    /// Index into cityBuildingInfo.effectRate; starts at 0 for all buildings except 1 and 2.
    /// </summary>
    public int level;
}

public class DeviceEntity
{
    public int deviceID;
    public string name;
    public int level;
    public string desc;
    public float life;
    public float pAttack;
    public float lifeGrow;
    public float pAttackGrow;
}

public class HeroEntity
{
    public HeroInfo heroInfo;
    public List<DeviceEntity> deviceList;
}

public class RoleDataEntity
{
    public List<CityBuildingEntity> buildingEntityList;
    public int economyTechLevel;
    public int towerTechLevel;
    public int heroTechLevel;
    public int oriGold;
    public int oriTech;
    public float resourceRate;

    public int stone;
    public int magic;
    public int crystal;
    public int vitality;
    /// <summary>
    /// UTC time of the last vitality gain.
    /// </summary>
    public DateTime lastTime;

    public List<TowerEntity> towerEntityList;
    public List<TowerEntity> towerArray;
    public int towerArrCount;

    public List<TowerEntity> mercenaryList;
    public int maxTowerLevel;

    public HeroEntity hero;
    public int maxDeviceLevel;

    public List<ChapterEntity> chapterList;
    public float gameTime;

    public bool isOneHour;
    public bool isTwoHour;
    public bool isThreeHour;
    public bool isFourHour;
}

public class TowerEntity
{
    public HeroInfo heroInfo;
    public HeroInfo upHeroInfo;
    public BuildingInfo buildingInfo;
    public BuildingInfo upBuildingInfo;
    public int level;
}
