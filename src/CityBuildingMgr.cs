/*
 * Keeps city building levels and the research, tower, device and resource limits that buildings
 * unlock. All of this lives in static fields, either restored from saved role data or set to
 * defaults. BuildingTakeEffect reads a building's effect name and the rate for its current level.
 * It writes that rate into these fields or into HeroEntityMgr and TowerEntityMgr.
 */
using System.Collections.Generic;

public class CityBuildingMgr
{
    private static CityBuildingMgr _instace;
    public static List<CityBuildingEntity> buildingEntityList;
    public static int economyTechLevel;
    public static int towerTechLevel;
    public static int heroTechLevel;
    public static int oriGold;
    public static int oriTech;
    public static float resourceRate;

    public static CityBuildingMgr instance
    {
        get
        {
            if (_instace == null)
            {
                _instace = new CityBuildingMgr();
            }
            return _instace;
        }
    }

    public CityBuildingMgr()
    {
      
    }

    public void Init()
    {
        if (RoleDataMgr.instance.isLoad)
        {
            buildingEntityList = RoleDataMgr.instance.roleData.buildingEntityList;
            economyTechLevel = RoleDataMgr.instance.roleData.economyTechLevel;
            towerTechLevel = RoleDataMgr.instance.roleData.towerTechLevel;
            heroTechLevel = RoleDataMgr.instance.roleData.heroTechLevel;
            oriGold = RoleDataMgr.instance.roleData.oriGold;
            oriTech = RoleDataMgr.instance.roleData.oriTech;
            resourceRate = RoleDataMgr.instance.roleData.resourceRate;
        }
        else
        {
            InitBuildingList();
            economyTechLevel = 2;
            towerTechLevel = 1;
            heroTechLevel = 0;
            oriGold = 120;
            oriTech = 100;
            resourceRate = 1;
        }
    }

    private void InitBuildingList()
    {
        //开始加载建筑，解锁就是建造
        int totalCount = 11;
        buildingEntityList = new List<CityBuildingEntity>();
        for (int i = 0; i < totalCount; i++)
        {
            if (i == 0 || i == 1)
            {
                AddCityBuilding(i + 1, 1);
            }
            else {
                AddCityBuilding(i + 1, 0);
            }
        }
    }

    private void AddCityBuilding(int buildingID, int level)
    {
        CityBuildingEntity entity = new CityBuildingEntity();
        entity.cityBuildingInfo = ConfigManager.GetCityBuilding(buildingID);
        entity.level = level;
        buildingEntityList.Add(entity);
    }

    public void BuildingTakeEffect(CityBuildingEntity buildingEntity)
    {
        // effectRate is indexed by the current level, so it needs an entry for every level from 0
        // to maxLevel.
        float rate = buildingEntity.cityBuildingInfo.effectRate[buildingEntity.level];
        // Most cases overwrite their target with the rate truncated to int; an effect name not
        // listed changes nothing.
        switch (buildingEntity.cityBuildingInfo.effect)
        {
            case "UnlockEconomyResearch":
                economyTechLevel = (int)rate;
                break;
            case "UnlockTowerResearch":
                towerTechLevel = (int)rate;
                break;
            case "UnlockHeroResearch":
                heroTechLevel = (int)rate;
                break;
            case "UnlockDevice":
                // Rate 1 upgrades device 0, and rate 4 upgrades device 3.
                HeroEntityMgr.instance.UpgradeDevice((int)rate - 1);
                break;
            case "UnlockTowerArray":
                // Example: rate 2 gives towerArrCount 5.
                TowerEntityMgr.towerArrCount = (int)rate+3;
                break;
            case "IncreaseDeviceLevel":
                HeroEntityMgr.maxDeviceLevel = (int)rate + 3;
                break;
            case "IncreaseTowerLevel":
                TowerEntityMgr.maxTowerLevel = (int)rate + 4;
                break;
            case "IncreaseOriGold":
                // These two add onto the current value instead of replacing it, so calling this
                // again at the same level adds the rate a second time.
                oriGold = oriGold + (int)rate;
                break;
            case "IncreaseOriTech":
                oriTech = oriTech + (int)rate;
                break;
            case "IncreaseResource":
                resourceRate = rate;
                break;
        }
    }
}
