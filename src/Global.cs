/*
 * Keeps a single persistent Global object that starts the subsystems, ticks timers and play-time
 * analytics each frame, and tears down combat-scene systems on scene changes. The instance getter
 * creates the object on first use and marks it to survive scene loads. Init skips its work once
 * random is set. ExitCombatScene shuts down the combat managers and then restarts Timer and
 * ConfigManager, and EnterCityScene runs that teardown before loading the City scene. Role data is
 * saved on quit unless GM.isNoSave is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System;

public class Global : MonoBehaviour
{
    private static Global _instance = null;
    public static Global instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject globalObj = new GameObject("Global");
                DontDestroyOnLoad(globalObj);//场景切换的时候这个物体不执行销毁
                _instance = globalObj.AddComponent<Global>();
            }
            return _instance;
        }
    }

    public static Random random { get; set; }

    public void Init()
    {
        // random is assigned only after every Init call, so a non-null value means startup
        // finished and later calls return at once.
        if (random != null)
            return;


        currChapterEntity=null;
        currDetailEntity=null;
     
   
        Timer.Init();
        EventSystem.Init();
        ConfigManager.Init();

        RoleDataMgr.instance.Init();
        HeroEntityMgr.instance.Init();
        TowerEntityMgr.instance.Init();
        CityResourceMgr.instance.Init();
        CityBuildingMgr.instance.Init();
        ChapterMgr.instance.Init();
        AchievementMgr.instance.Init();

        random = new Random((uint)System.Guid.NewGuid().GetHashCode());


       
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "TapTap");
        Umeng.Analytics.AddUmengAndroidLifeCycleCallBack();

    }

    public ChapterEntity currChapterEntity=null;
    public ChapterDetailEntity currDetailEntity = null;

    /// <summary>
    /// Milestone thresholds in seconds, one to four hours.
    /// </summary>
    private const int oneHour = 3600;
    private const int twoHour = 3600*2;
    private const int threeHour = 3600*3;
    private const int fourHour = 3600*4;

    void Update()
    {
        Timer.Update(Time.deltaTime);

        // Play time accumulates on ChapterMgr, and each milestone below sends its analytics event
        // once, because its flag is set right after sending. At 3600.02 seconds with isOneHour
        // false, only the one-hour event goes out, and later frames skip it.
        ChapterMgr.instance.gameTime += Time.deltaTime;

        if(ChapterMgr.instance.gameTime>=oneHour&&(!ChapterMgr.instance.isOneHour))
        {
            Umeng.Analytics.Event("isOneHour");
            ChapterMgr.instance.isOneHour = true;
        }
        if (ChapterMgr.instance.gameTime >= twoHour && (!ChapterMgr.instance.isTwoHour))
        {
            Umeng.Analytics.Event("isTwoHour");
            ChapterMgr.instance.isTwoHour = true;
        }
        if (ChapterMgr.instance.gameTime >= threeHour && (!ChapterMgr.instance.isThreeHour))
        {
            Umeng.Analytics.Event("isThreeHour");
            ChapterMgr.instance.isThreeHour = true;
        }
        if (ChapterMgr.instance.gameTime >= fourHour && (!ChapterMgr.instance.isFourHour))
        {
            Umeng.Analytics.Event("isFourHour");
            ChapterMgr.instance.isFourHour = true;
        }
    }

    public void EnterCombatScene()
	{
        SceneManager.LoadScene("Main");
    }

    public void ExitCombatScene()
    {
        ResourceManager.Shutdown();
        EasyTouch.Shutdown();
        CameraCrl.ShutDown();
        BuildMeshMgr.ShutDown();
        MineralMgr.ShutDown();
        HeroMgr.ShutDown();
        CombatMgr.ShutDown();
        SkillMgr.ShutDown();
        GameMgr.ShutDown();
        BuildingWindow.instance.ShutDown();
        TechnologyWindow.ShutDown();
        HammerMgr.ShutDown();
        EquipmentMgr.ShutDown();
        EventMgr.ShutDown();
        EmergencyMgr.ShutDown();
        ItemMgr.ShutDown();
        TechEffects.ShutDown();
        GraceEffects.ShutDown();

        

        // Timer.Init replaces the timer list with an empty one, dropping any timers left running,
        // and ConfigManager.Init rereads every table.
        Timer.Init();
        ConfigManager.Init();
    }

    public void EnterCityScene()
    {
        ExitCombatScene();
 
        
        SceneManager.LoadScene("City");

    }

    public void SaveGameData()
    { 

    }

    public void LoadGameData()
    {
    }
        
    void test()
    {
        if (Input.GetKeyDown(KeyCode.Z))
        {

        }

        if (Input.GetKeyDown(KeyCode.Space))
        {

        }

        if (Input.GetKeyDown(KeyCode.A))
        {

        }
    }


    void OnApplicationQuit()
    {
        if(GM.isNoSave)
        {
            return;
        }

        RoleDataMgr.instance.SaveRoleData();
    }

}
