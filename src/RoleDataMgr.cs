/*
 * Saves and loads the whole game state as one JSON string in PlayerPrefs under the key RoleData.
 * Every manager's Init checks whether that key exists to choose between restoring from roleData
 * and starting fresh. For that reason, Init here must run first to fill roleData. Saving gathers
 * current values from all managers into a new RoleDataEntity.
 */
using UnityEngine;

public class RoleDataMgr
{
    private static RoleDataMgr _instace;
    public const string DATAKEY = "RoleData";

    public RoleDataEntity roleData;

    public static RoleDataMgr instance
    {
        get
        {
            if (_instace == null)
            {
                _instace = new RoleDataMgr();
            }
            return _instace;
        }
    }

    public RoleDataMgr()
    {

    }

    /// <summary>
    /// True once any save has been written; the stored content is not checked.
    /// </summary>
    public bool isLoad
    {
        get {
            return PlayerPrefs.HasKey(DATAKEY);
        }
    }

    public void Init()
    {
        if (!isLoad)
        {
            return;
        }

        // Without this call, roleData stays null while isLoad is true, and other managers' Init
        // would then read from null.
        LoadRoleData();
    }

    /// <summary>
    /// 保存角色数据
    /// </summary>
    public void SaveRoleData()
    {
        string str = Json.SaveTo(InitRoleData());
        PlayerPrefs.SetString(DATAKEY, str);
    }

    /// <summary>
    /// 加载角色数据
    /// </summary>
    public void LoadRoleData()
    {
        if (!isLoad)
        {
            return;
        }
        string str = PlayerPrefs.GetString(DATAKEY);
        // Replaces roleData with a newly parsed object on each call.
        roleData = Json.RestoreFrom<RoleDataEntity>(str);
    }

    public RoleDataEntity InitRoleData()
    {
        RoleDataEntity dataEntity = new RoleDataEntity();
        // Lists and entities are assigned by reference, not copied, so the snapshot points at the
        // managers' live objects.
        dataEntity.buildingEntityList = CityBuildingMgr.buildingEntityList;
        dataEntity.economyTechLevel = CityBuildingMgr.economyTechLevel;
        dataEntity.towerTechLevel = CityBuildingMgr.towerTechLevel;
        dataEntity.heroTechLevel = CityBuildingMgr.heroTechLevel;
        dataEntity.oriGold = CityBuildingMgr.oriGold;
        dataEntity.oriTech = CityBuildingMgr.oriTech;
        dataEntity.resourceRate = CityBuildingMgr.resourceRate;

        dataEntity.stone = CityResourceMgr.instance.stone;
        dataEntity.magic = CityResourceMgr.instance.magic;
        dataEntity.crystal = CityResourceMgr.instance.crystal;
        dataEntity.vitality = CityResourceMgr.instance.vitality;
        dataEntity.lastTime = CityResourceMgr.instance.lastTime;

        dataEntity.towerEntityList = TowerEntityMgr.towerEntityList;
        dataEntity.towerArray = TowerEntityMgr.towerArray;
        dataEntity.towerArrCount = TowerEntityMgr.towerArrCount;

        dataEntity.mercenaryList = TowerEntityMgr.mercenaryList;
        dataEntity.maxTowerLevel = TowerEntityMgr.maxTowerLevel;

        dataEntity.hero = HeroEntityMgr.hero;
        dataEntity.maxDeviceLevel = HeroEntityMgr.maxDeviceLevel;

        dataEntity.chapterList = ChapterMgr.instance.chapterList;
        dataEntity.gameTime = ChapterMgr.instance.gameTime;

        dataEntity.isOneHour = ChapterMgr.instance.isOneHour;
        dataEntity.isTwoHour = ChapterMgr.instance.isTwoHour;
        dataEntity.isThreeHour = ChapterMgr.instance.isThreeHour;
        dataEntity.isFourHour = ChapterMgr.instance.isFourHour;
        return dataEntity;
    }
}
