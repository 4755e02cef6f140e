/// <summary>
/// Singleton over static lists: owned towers, the active formation (towerArray, capped at
/// towerArrCount) and hireable mercenaries. Tower IDs below 1000 are owned towers, 1000 and up are
/// mercenaries.
/// </summary>
public class TowerEntityMgr
{
    private static TowerEntityMgr _instace;

    public static System.Collections.Generic.List<TowerEntity> towerEntityList;
    public static System.Collections.Generic.List<TowerEntity> towerArray;
    public static int towerArrCount;
    public static System.Collections.Generic.List<TowerEntity> mercenaryList;
    public static int maxTowerLevel;

    public static TowerEntityMgr instance
    {
        get
        {
            if (_instace == null)
            {
                _instace = new TowerEntityMgr();
            }
            return _instace;
        }
    }

    /// <summary>
    /// With saved role data the lists are shared by reference with roleData, so edits here change
    /// the saved data. Without it, a default set is built: two towers, both placed in the
    /// formation, and nine mercenaries.
    /// </summary>
    public void Init()
    {
        if (RoleDataMgr.instance.isLoad)
        {
            maxTowerLevel = RoleDataMgr.instance.roleData.maxTowerLevel;
            towerEntityList = RoleDataMgr.instance.roleData.towerEntityList;
            towerArray = RoleDataMgr.instance.roleData.towerArray;
            mercenaryList = RoleDataMgr.instance.roleData.mercenaryList;
            towerArrCount = RoleDataMgr.instance.roleData.towerArrCount;
        }
        else
        {
            maxTowerLevel = 4;
            towerEntityList = new System.Collections.Generic.List<TowerEntity>();
            towerArray = new System.Collections.Generic.List<TowerEntity>();
            mercenaryList = new System.Collections.Generic.List<TowerEntity>();
            towerArrCount = 3;
            GetTower(1);
            GetTower(3);
            // Must come after GetTower; indexes 0 and 1 exist only because the two calls above
            // just filled the list.
            AddTowerArray(towerEntityList[0]);
            AddTowerArray(towerEntityList[1]);
            InitMercenary();
        }
    }

    private void InitMercenary()
    {
        AddMercenary(1001);
        AddMercenary(1003);
        AddMercenary(1005);
        AddMercenary(1006);
        AddMercenary(1007);
        AddMercenary(1009);
        AddMercenary(1011);
        AddMercenary(1013);
        AddMercenary(1014);
    }

    /// <summary>
    /// Adds a level-1 tower. The upgrade form is always read from config ID heroID + 1, so every
    /// owned tower needs a config entry at that ID.
    /// </summary>
    public void GetTower(int heroID)
    {
        TowerEntity _towerEntity = new TowerEntity();
        _towerEntity.level = 1;
        _towerEntity.buildingInfo = new BuildingInfo();
        PublicFuction.CopyProp(_towerEntity.buildingInfo, ConfigManager.GetBuilding(heroID));

        _towerEntity.heroInfo = PublicFuction.CopyHeroConfig(heroID);

        _towerEntity.upBuildingInfo = new BuildingInfo();
        PublicFuction.CopyProp(_towerEntity.upBuildingInfo, ConfigManager.GetBuilding(heroID + 1));
        _towerEntity.upHeroInfo = PublicFuction.CopyHeroConfig(heroID + 1);

        towerEntityList.Add(_towerEntity);
    }

    /// <summary>
    /// Deep copy of a tower. The upgrade data is copied only when upgradeID is non-zero; otherwise
    /// it stays null on the copy.
    /// </summary>
    public TowerEntity CopyTowerEntity(TowerEntity sourceTower)
    {
        TowerEntity _towerEntity = new TowerEntity();
        _towerEntity.level = sourceTower.level;
        _towerEntity.buildingInfo = new BuildingInfo();
        PublicFuction.CopyProp(_towerEntity.buildingInfo, sourceTower.buildingInfo);
        _towerEntity.heroInfo = PublicFuction.CopyHeroInfo(sourceTower.heroInfo);

        if (_towerEntity.buildingInfo.upgradeID != 0)
        {
            _towerEntity.upBuildingInfo = new BuildingInfo();
            PublicFuction.CopyProp(_towerEntity.upBuildingInfo, sourceTower.upBuildingInfo);
            _towerEntity.upHeroInfo = PublicFuction.CopyHeroInfo(sourceTower.upHeroInfo);
        }
        return _towerEntity;
    }

    /// <summary>
    /// Same as GetTower, except the upgrade form (heroID + 1) is loaded only when upgradeID is
    /// non-zero, so upHeroInfo can be null for mercenaries.
    /// </summary>
    public void AddMercenary(int heroID)
    {
        TowerEntity _towerEntity = new TowerEntity();
        _towerEntity.level = 1;
        _towerEntity.buildingInfo = new BuildingInfo();
        PublicFuction.CopyProp(_towerEntity.buildingInfo, ConfigManager.GetBuilding(heroID));
        _towerEntity.heroInfo = PublicFuction.CopyHeroConfig(heroID);

        if (_towerEntity.buildingInfo.upgradeID != 0)
        {
            _towerEntity.upBuildingInfo = new BuildingInfo();
            PublicFuction.CopyProp(_towerEntity.upBuildingInfo, ConfigManager.GetBuilding(heroID + 1));
            _towerEntity.upHeroInfo = PublicFuction.CopyHeroConfig(heroID + 1);
        }


        mercenaryList.Add(_towerEntity);
    }

    /// <summary>
    /// Only reports fullness; AddTowerArray does not check it, so callers must.
    /// </summary>
    public bool IsArrayFull()
    {
        return towerArray.Count >= towerArrCount;
    }

    public void AddTowerArray(TowerEntity towerEntity)
    {
        towerArray.Add(towerEntity);
    }

    /// <summary>
    /// Matches by classID rather than by reference and removes only the first match.
    /// </summary>
    public void RemoveTowerArray(TowerEntity towerEntity)
    {
        for (int i = 0; i < towerArray.Count; i++)
        {
            if (towerArray[i].buildingInfo.classID == towerEntity.buildingInfo.classID)
            {
                towerArray.Remove(towerArray[i]);
                break;
            }
        }
    }

    /// <summary>
    /// Rebuilds stats from config at the new level. Needs a non-null upBuildingInfo, which GetTower
    /// always provides.
    /// </summary>
    public void TowerUpgrade(TowerEntity towerEntity)
    {
        towerEntity.level++;
        towerEntity.heroInfo = GetTowerProperty(towerEntity.buildingInfo.classID, towerEntity.level);
        towerEntity.upHeroInfo = GetTowerProperty(towerEntity.upBuildingInfo.classID, towerEntity.level);
    }

    /// <summary>
    /// Linear growth of 5% per level over config values, for life and both attacks only. Example:
    /// level 5 gives 1 + 4 * 0.05 = 1.2, so 100 life becomes 120.
    /// </summary>
    public HeroInfo GetTowerProperty(int heroID, int level)
    {
        float rate = 0.05f;
        HeroInfo _heroInfo = PublicFuction.CopyHeroConfig(heroID);
        _heroInfo.combatInfo.life = _heroInfo.combatInfo.life * (1 + (level - 1) * rate);
        _heroInfo.combatInfo.pAttack = _heroInfo.combatInfo.pAttack * (1 + (level - 1) * rate);
        _heroInfo.combatInfo.mAttack = _heroInfo.combatInfo.mAttack * (1 + (level - 1) * rate);
        return _heroInfo;
    }

    public void RefreshMercenaryProperty()
    {
        // With an empty formation, mercenaries fall back to level 1.
        int _avarageLevel = 1;
        int _currTotalLevel = 0;
        if (towerArray.Count != 0)
        {
            for (int i = 0; i < towerArray.Count; i++)
            {
                _currTotalLevel += towerArray[i].level;
            }
            // Integer division rounds down. Example: levels 3, 4 and 4 give 11 / 3 = 3.
            _avarageLevel = _currTotalLevel / towerArray.Count;
        }
        for (int i = 0; i < mercenaryList.Count; i++)
        {
            mercenaryList[i].level = _avarageLevel;
            mercenaryList[i].heroInfo = GetTowerProperty(mercenaryList[i].buildingInfo.classID, _avarageLevel);
            // A null upHeroInfo marks a mercenary with no upgrade form, so that form is skipped.
            if (mercenaryList[i].upHeroInfo != null)
            {
                mercenaryList[i].upHeroInfo = GetTowerProperty(mercenaryList[i].upBuildingInfo.classID, _avarageLevel);
            }
        }
    }

    /// <summary>
    /// Indexed directly by level, with 19 entries: valid levels are 0 to 18 and anything higher
    /// throws.
    /// </summary>
    public int GetUpgradeCost(int level)
    {
        int[] costs = { 200, 400, 600, 800, 1200, 1600, 2000, 2400, 2800, 3200, 3600, 4200, 5000, 5800, 6600, 7400, 8200, 9000, 9800 };
        return costs[level];
    }

    /// <summary>
    /// Returns null if no entry matches.
    /// </summary>
    public TowerEntity GetTowerEntity(int towerID)
    {
        TowerEntity _towerEntity = null;
        if (towerID < 1000)
        {
            for (int i = 0; i < towerEntityList.Count; i++)
            {
                if (towerEntityList[i].buildingInfo.classID == towerID)
                {
                    _towerEntity = towerEntityList[i];
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < mercenaryList.Count; i++)
            {
                if (mercenaryList[i].buildingInfo.classID == towerID)
                {
                    _towerEntity = mercenaryList[i];
                    break;
                }
            }
        }
        return _towerEntity;
    }

    public bool IsInArray(int towerID)
    {
        bool isIn = false;
        for (int i = 0; i < towerArray.Count; i++)
        {
            if (towerArray[i].buildingInfo.classID == towerID)
            {
                isIn = true;
                break;
            }
        }
        return isIn;
    }
}
