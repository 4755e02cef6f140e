/*
 * Owns the single player hero and its four stat devices, either restored from saved role data or
 * built fresh from hero config 10001. UpgradeDevice raises one device's level and recomputes its
 * bonus and name. RefreshHeroProperty then rebuilds the hero's stats as a fresh config copy plus
 * the sum of all device bonuses. maxDeviceLevel is a static limit that CityBuildingMgr raises, and
 * GetDeviceUpCost gives the price for a level.
 */
using System.Collections.Generic;

public class HeroEntityMgr
{
    private static HeroEntityMgr _instace;
    public static HeroEntity hero;
    /// <summary>
    /// RefreshHeroProperty always rebuilds from this ID, not from the heroID given to InitHero.
    /// </summary>
    private int heroClassID = 10001;

    public static int maxDeviceLevel;

    public static HeroEntityMgr instance
    {
        get
        {
            if (_instace == null)
            {
                _instace = new HeroEntityMgr();
            }
            return _instace;
        }
    }
    public HeroEntityMgr()
    {
        
    }

    public void Init()
    {
        InitHero(heroClassID);
    }

    public void InitHero(int heroID)
    {
        if (RoleDataMgr.instance.isLoad)
        {
            hero = RoleDataMgr.instance.roleData.hero;
            // The saved hero already holds its device bonuses in heroInfo, so nothing is
            // recomputed on load.
            maxDeviceLevel = RoleDataMgr.instance.roleData.maxDeviceLevel;
        }
        else
        {
            hero = new HeroEntity();
            hero.deviceList = new List<DeviceEntity>();
            maxDeviceLevel = 3;
            // deviceList must exist before InitDevice adds to it.
            InitDevice();
            hero.heroInfo = PublicFuction.CopyHeroConfig(heroID);
        }
    }

    public void InitDevice()
    {
        // Creates four placeholder devices with IDs 0 to 3, level 0 and no bonus. List position
        // must equal deviceID because UpgradeDevice indexes the list by ID.
        DeviceEntity device0 = new DeviceEntity();
        device0.deviceID = 0;
        device0.name = "？？？？";
        device0.desc = "？？？？？？";
        device0.level = 0;
        device0.life = 0;
        device0.pAttack = 0;
        device0.lifeGrow = 0;
        device0.pAttackGrow = 0;

        DeviceEntity device1 = new DeviceEntity();
        device1.deviceID = 1;
        device1.name = "？？？？";
        device1.desc = "？？？？？？";
        device1.level = 0;
        device1.life = 0;
        device1.pAttack = 0;
        device1.lifeGrow = 0;
        device1.pAttackGrow = 0;

        DeviceEntity device2 = new DeviceEntity();
        device2.deviceID = 2;
        device2.name = "？？？？";
        device2.desc = "？？？？？？";
        device2.level = 0;
        device2.life = 0;
        device2.pAttack = 0;
        device2.lifeGrow = 0;
        device2.pAttackGrow = 0;

        DeviceEntity device3 = new DeviceEntity();
        device3.deviceID = 3;
        device3.name = "？？？？";
        device3.desc = "？？？？？？";
        device3.level = 0;
        device3.life = 0;
        device3.pAttack = 0;
        device3.lifeGrow = 0;
        device3.pAttackGrow = 0;

        hero.deviceList.Add(device0);
        hero.deviceList.Add(device1);
        hero.deviceList.Add(device2);
        hero.deviceList.Add(device3);
    }

    public void UpgradeDevice(int deviceID)
    {
        float levelOne = 0;
        float growOne = 0;

        switch (deviceID)
        {
            case 0:
                {
                    levelOne = 40f;
                    growOne = 40f;
                    hero.deviceList[deviceID].level++;
                    // levelOne equals growOne in every case, so the bonus is that value times the
                    // level; example: device 0 at level 3 gives 40 + 40 * 2 = 120 life.
                    hero.deviceList[deviceID].life = levelOne + growOne * (hero.deviceList[deviceID].level - 1);
                    hero.deviceList[deviceID].desc = string.Format("主将生命 +{0}", hero.deviceList[deviceID].life);
                    hero.deviceList[deviceID].name = "生命构装";
                }
                break;
            case 1:
                {
                    levelOne = 10f;
                    growOne = 10f;
                    hero.deviceList[deviceID].level++;
                    hero.deviceList[deviceID].pAttack = levelOne + growOne * (hero.deviceList[deviceID].level - 1);
                    hero.deviceList[deviceID].desc = string.Format("主将物理攻击 +{0}", hero.deviceList[deviceID].pAttack);
                    hero.deviceList[deviceID].name = "蛮力构装";
                }
                break;
            case 2:
                {
                    levelOne = 20f;
                    growOne = 20f;
                    hero.deviceList[deviceID].level++;
                    hero.deviceList[deviceID].lifeGrow = levelOne + growOne * (hero.deviceList[deviceID].level - 1);
                    hero.deviceList[deviceID].desc = string.Format("主将生命成长 +{0}", hero.deviceList[deviceID].lifeGrow);
                    hero.deviceList[deviceID].name = "活力构装";
                }
                break;
            case 3:
                {
                    levelOne = 4f;
                    growOne = 4f;
                    hero.deviceList[deviceID].level++;
                    hero.deviceList[deviceID].pAttackGrow = levelOne + growOne * (hero.deviceList[deviceID].level - 1);
                    hero.deviceList[deviceID].desc = string.Format("主将物理攻击成长 +{0}", hero.deviceList[deviceID].pAttackGrow);
                    hero.deviceList[deviceID].name = "勇气构装";
                }
                break;
        }
        // Runs for every ID, even one with no matching case.
        RefreshHeroProperty();
    }

    public int GetDeviceUpCost(int level)
    {
        int[] costArr = { 200, 500, 1200, 1600, 2000, 2600, 3200, 4000, 5000, 6000, 7200, 8400, 9600, 10800 };
        // Fourteen entries, so level must be 0 to 13; level 2 costs 1200.
        return costArr[level];
    }

    private void RefreshHeroProperty()
    {
        // Starting from a new config copy each time keeps bonuses from stacking across upgrades;
        // each device adds only its own stat, since its other three fields stay 0.
        HeroInfo info = PublicFuction.CopyHeroConfig(heroClassID);
        for (int i = 0; i < hero.deviceList.Count; i++)
        {
            info.combatInfo.life = info.combatInfo.life + hero.deviceList[i].life;
            info.combatInfo.pAttack = info.combatInfo.pAttack + hero.deviceList[i].pAttack;
            info.combatInfo.lifeGrow = info.combatInfo.lifeGrow + hero.deviceList[i].lifeGrow;
            info.combatInfo.pAttackGrow = info.combatInfo.pAttackGrow + hero.deviceList[i].pAttackGrow;
        }
        hero.heroInfo = info;
    }
}
