/*
 * Holds the city's stone, magic, crystal and vitality counts. Vitality regenerates one point per
 * six minutes of UTC time since lastTime, capped at max_vitality. Offline time is applied when
 * saved data loads. The other resources change freely and raise a refresh event.
 */
using UnityEngine;
using System;

public class CityResourceMgr
{
    private static CityResourceMgr _instace;

    public int stone;               //石料
    public int magic;               //魔纹
    public int crystal;             //紫晶
    public int vitality;            //体力

    public const int max_vitality = 120;     //最大体力
    public const int vitalityInterval = 6;  //分钟数

    public DateTime lastTime;       //上次体力增长时间

    public static CityResourceMgr instance
    {
        get
        {
            if (_instace == null)
            {
                _instace = new CityResourceMgr();
            }
            return _instace;
        }
    }
    public CityResourceMgr()
    {

    }

    public void Init()
    {
        if (RoleDataMgr.instance.isLoad)
        {
            stone = RoleDataMgr.instance.roleData.stone;
            magic = RoleDataMgr.instance.roleData.magic;
            crystal = RoleDataMgr.instance.roleData.crystal;
            vitality = RoleDataMgr.instance.roleData.vitality;
            lastTime = RoleDataMgr.instance.roleData.lastTime;
            VitalityGrow();//体力计算离线时间
        }
        else
        {
            stone = 0;
            magic = 0;
            crystal = 0;
            vitality = max_vitality;
            // A new save starts with full vitality and measures regeneration from now.
            lastTime = DateTime.UtcNow;
        }
    }

    public void ChangeStone(int count)
    {
        stone = stone + count;
        EventSystem.Send(EventID.RefreshResourceTips);
    }
    public void ChangeMagic(int count)
    {
        magic = magic + count;
        EventSystem.Send(EventID.RefreshResourceTips);
    }
    public void ChangeCrystal(int count)
    {
        crystal = crystal + count;
        EventSystem.Send(EventID.RefreshResourceTips);
    }
    public void ChangeVitality(int count)
    {
        vitality = vitality + count;

        // Keeps vitality within 0 to 120, so surplus gains and excess costs are cut off.
        vitality = Mathf.Clamp(vitality, 0, max_vitality);
    }

    public bool VitalityGrow()
    {
        TimeSpan ts = DateTime.UtcNow - lastTime;
        // Counts whole minutes elapsed; a clock set back gives a negative count and no change.
        int totalMinutes = ts.Days * 1440 + ts.Hours * 60 + ts.Minutes;
        if (totalMinutes <= 0)
        {
            return false;
        }
        // Example: 20 minutes gives 3 points, and since lastTime resets to now, the other 2
        // minutes are not carried over.
        int addCount = totalMinutes / vitalityInterval;
        if (addCount <= 0)
        {
            return false;
        }
        ChangeVitality(addCount);
        lastTime = DateTime.UtcNow;//体力转换时间刷新
        return true;
    }

}
