/*
 * Runs the build panel. It keeps placed buildings, an energy-sorted list of base buildings with
 * lock flags, and the mercenary stock in static lists, and fills two scroll lists with icons. A
 * mostly vertical drag from an icon becomes a placement on the map grid. InitData creates the
 * lists and subscribes the handlers, and ShutDown drops both. OnEnable raises the create events so
 * both icon lists rebuild each time the panel opens. OnDrag picks a target cell or four-cell
 * point, then OnEndDrag calls CreateBuilding, which checks overlap, places the icon, records it
 * through AddBuilding and charges gold and population.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BuildingWindow : MonoBehaviour
{
    private static BuildingWindow _instace;
    /// <summary>
    /// Looked up lazily from the BuildingSelectWd object held by UIMgr on first access, then cached
    /// in _instace.
    /// </summary>
    public static BuildingWindow instance
    {
        get
        {
            if (_instace == null)
            {
                _instace = UIMgr.BuildingSelectWd.GetComponent<BuildingWindow>();
            }
            return _instace;
        }
    }
    public static List<BuildingCrl> BuildingList;             //玩家已建造的建筑
    /// <summary>
    /// Kept sorted by ascending energy by AddBaseBuilding; its indices line up with LockList and
    /// with the lockPos each base icon receives.
    /// </summary>
    public static List<BuildingInfo> BaseBuildingList;        //建筑升级排序前的数据
    /// <summary>
    /// One flag per BaseBuildingList entry, matched by index; true shows the lock overlay and
    /// blocks dragging, and UnLockBuilding clears it.
    /// </summary>
    public static List<bool> LockList;                        //100%未研究，3%已研究但未升级
    public static List<MercenaryCrl> MercenaryList;           //雇佣兵
    private DataAdapter m_Adapter;
    public static SpriteAtlas BuildingSprite;
    private static GameObject m_Parent;                       //投放建筑模型的父对象
    private Transform m_BuildParent;            //投放建造图标的父对象
    private Transform m_MercenaryLayout;        //投放雇佣兵图标的父对象
    private Text m_TitleText;
    private Toggle m_BasebuildingBT;
    private Toggle m_MercenaryBT;
    private Vector3 m_OriPos;
    public static GameObject m_TowerInfoWd;
    public static BuildingInfo selectTower;
    private GameObject m_BuildingBG;
    private ScrollRect m_ScrollRect;
    public static GameObject meshSelector;      //网格的坐标指示器
    public static GameObject meshSelector2;     //建筑底部的坐标指示器
    private GameObject m_BuildingIcon;          //小于4格的建筑，需要对齐建设网格
    private GameObject m_BuildingIcon2;         //4格的建筑，需要对齐建筑面板
    private GameObject m_DragOb;                //暂时存储拖拽对象的变量
    private GameObject m_BuildingSample;
    /// <summary>
    /// Set while dragging or by SelectBuilding. AddBuilding reads the mesh for buildings whose
    /// space is not 4 and the point for those whose space is 4, then resets it to null.
    /// </summary>
    public static BuildMesh currBuildMesh;      //指示选中的建造与释放网格
    public static BuildPoint currBuildPoint;       //指示选中的网格点（每四个方格对应1个网格点）
    public static BuildingCrl currBuildingCrl;  //指示可建造格子的已有建筑
    /// <summary>
    /// Direction lock for the current drag: once horizontal the drag only scrolls, once vertical it
    /// places a building; OnEndDrag resets both.
    /// </summary>
    private bool m_IsVertical;
    private bool m_IsHorizontal;

    /// <summary>
    /// Resolves the panel widgets through DataAdapter names, and the selectors and icon templates
    /// under UIMgr.roles. InitCommader adds to BuildingList, so InitData must already have created
    /// the lists when this runs.
    /// </summary>
    private void Awake()
    {
        m_Adapter = GetComponent<DataAdapter>();
        BuildingSprite = GetComponent<SpriteAtlas>();

        m_Parent = UIMgr.roles;
        m_BuildParent = m_Adapter.FindComponent<Transform>("Content");
        m_MercenaryLayout = m_Adapter.FindComponent<Transform>("MercenaryLayout");
        m_TitleText = m_Adapter.FindComponent<Text>("TitleText");
        m_BasebuildingBT = m_Adapter.FindComponent<Toggle>("BasebuildingBT");
        m_MercenaryBT = m_Adapter.FindComponent<Toggle>("MercenaryBT");

        m_BuildingSample = m_Adapter.FindGameObject("Building");
        m_BuildingBG = m_Adapter.FindGameObject("BuildingBG");
        m_TowerInfoWd = m_Adapter.FindGameObject("TowerInfoWd");

        // Remembered so OnEndDrag can put the panel back after a placement drag has shifted it
        // sideways.
        m_OriPos = transform.position;
        m_ScrollRect = m_BuildingBG.GetComponent<ScrollRect>();
        meshSelector = m_Parent.transform.Find("MeshSelector").gameObject;
        meshSelector2 = m_Parent.transform.Find("MeshSelector2").gameObject;
        m_BuildingIcon = m_Parent.transform.Find("BuildingIcon").gameObject;
        m_BuildingIcon2 = m_Parent.transform.Find("BuildingIcon2").gameObject;

        InitCommader();
    }

    private void OnEnable()
    {
        // Both icon lists are rebuilt through the handlers InitData subscribed, so lock states,
        // prices and mercenary counts are current each time the panel is shown.
        EventSystem.Send(EventID.CreateBuilding);
        EventSystem.Send(EventID.CreateMercenary);
    }

    /// <summary>
    /// 初始化需要的变量
    /// </summary>
    public void InitData()
    {
        BuildingList = new List<BuildingCrl>();
        BaseBuildingList = new List<BuildingInfo>();
        MercenaryList = new List<MercenaryCrl>();
        LockList = new List<bool>();

        // AddBaseBuilding writes to BaseBuildingList and LockList, so the lists are created before
        // this loop adds each tower's classID.
        for (int i = 0; i < TowerEntityMgr.towerArray.Count; i++)
        {
            AddBaseBuilding(TowerEntityMgr.towerArray[i].buildingInfo.classID);
        }
        EventSystem.SubscribeToEvent(EventID.ET_TouchEnd, OnSelectBuilding);
        EventSystem.SubscribeToEvent(EventID.CreateBuilding, OnCreateBuilding);
        EventSystem.SubscribeToEvent(EventID.CreateMercenary, OnCreateMercenary);

        currBuildingCrl = null;
        m_IsVertical = false;
        m_IsHorizontal = false;
    }

    /// <summary>
    /// 结束建造状态，销毁游戏运行时的buildingCrl、buildMesh、currBuildingCrl的内存
    /// </summary>
    public void ShutDown()
    {
        // After this the static lists are null, so AddBaseBuilding, AddMercenary and
        // UnLockBuilding must not be called until InitData runs again.
        BuildingList = null;
        BaseBuildingList = null;
        MercenaryList = null;
        LockList = null;

        EventSystem.UnsubscribeFromEvent(EventID.ET_TouchEnd, OnSelectBuilding);
        EventSystem.UnsubscribeFromEvent(EventID.CreateBuilding, OnCreateBuilding);
        EventSystem.UnsubscribeFromEvent(EventID.CreateMercenary, OnCreateMercenary);

        currBuildingCrl = null;
        m_IsVertical = false;
        m_IsHorizontal = false;
    }

    /// <summary>
    /// 创建所有基础建筑图标
    /// </summary>
    private void CreateBaseBuilding()
    {
        for (int i = 0; i < BaseBuildingList.Count; i++)
        {
            CreateBuildingIcon(BaseBuildingList[i], i);
        }
    }

    private void CreateMercenary()
    {
        for (int i = 0; i < MercenaryList.Count; i++)
        {
            CreateMercenaryIcon(MercenaryList[i]);
        }
    }

    public static void AddBaseBuilding(int key)
    {
        // Appends the entry, then walks from the end toward the front. Each entry with higher
        // energy moves one slot right and the new entry takes its place, so the list stays
        // ascending and a tie lands after existing entries. Example: [A5, B10] plus C7 gives [A5,
        // B10, C7], then at index 1 B moves to 2 and C to 1, giving [A5, C7, B10]. The top index
        // compares the new entry with itself, so i + 1 never passes the end.
        BuildingInfo buildingInfo = ConfigManager.GetBuilding(key);
        BaseBuildingList.Add(buildingInfo);

        for (int i = BaseBuildingList.Count - 1; i >= 0; i--)
        {
            if (buildingInfo.energy < BaseBuildingList[i].energy)
            {
                BuildingInfo temp = BaseBuildingList[i];
                BaseBuildingList[i + 1] = temp;
                BaseBuildingList[i] = buildingInfo;
            }
        }

        // Every newly added building starts locked until UnLockBuilding clears its flag.
        LockList.Add(true);
    }

    private void CreateBuildingIcon(BuildingInfo buildingInfo, int lockPos)
    {
        GameObject buildingObj = Instantiate(m_BuildingSample, m_BuildParent);
        buildingObj.SetActive(true);
        DataAdapter buildingData = buildingObj.GetComponent<DataAdapter>();
        Image buildingIcon = buildingData.FindComponent<Image>("BuildingIcon");
        GameObject infoBT = buildingData.FindGameObject("InfoBT");
        GameObject lockBG = buildingData.FindGameObject("LockBG");
        GameObject skipBT = buildingData.FindGameObject("SkipBT");
        GameObject gold = buildingData.FindGameObject("Gold");
        GameObject pop = buildingData.FindGameObject("Pop");

        // lockPos is the entry's index in BaseBuildingList and LockList; a locked icon shows the
        // lock background and skip button in place of its gold and population costs.
        lockBG.SetActive(LockList[lockPos]);
        skipBT.SetActive(LockList[lockPos]);
        gold.SetActive(!LockList[lockPos]);
        pop.SetActive(!LockList[lockPos]);

        buildingIcon.sprite = BuildingSprite.GetSprite(buildingInfo.icon.ToString());
        // The shown price is the discounted gold truncated to int, the same figure OnDrag checks
        // and CreateBuilding charges.
        buildingData.FindComponent<Text>("GoldText").text = ((int)(buildingInfo.gold * GraceEffects.buildingDiscount)).ToString();
        buildingData.FindComponent<Text>("PopText").text = buildingInfo.pop.ToString();

        // Each lambda captures this entry's buildingInfo and lockPos, so every icon's info and
        // drag handlers act on its own building.
        EventTriggerListener.Get(infoBT).onPointerUp.AddListener((eventData) => { OnClickInfoBT(eventData, buildingInfo); });
        EventTriggerListener.Get(skipBT).onPointerUp.AddListener(OnClickSkipBT);
        EventTriggerListener.Get(buildingObj).onPointerDown.AddListener((eventData) => { OnClickDown(eventData, buildingInfo); });
        EventTriggerListener.Get(buildingObj).onPointerUp.AddListener(OnClickUp);
        EventTriggerListener.Get(buildingObj).onBeginDrag.AddListener((eventData) => { OnBeginDrag(eventData, buildingIcon.gameObject); });
        EventTriggerListener.Get(buildingObj).onDrag.AddListener((eventData) => { OnDrag(eventData, buildingInfo, lockPos); });
        EventTriggerListener.Get(buildingObj).onEndDrag.AddListener((eventData) => { OnEndDrag(eventData, buildingInfo); });
    }

    private void CreateMercenaryIcon(MercenaryCrl mercenaryCrl)
    {
        // Uses the same template as base icons but shows the remaining count. Its drag passes
        // isCount true, so OnDrag checks the stock instead of the lock flag and CreateBuilding
        // takes one from the stock.
        GameObject buildingObj = Instantiate(m_BuildingSample, m_MercenaryLayout);
        buildingObj.SetActive(true);

        BuildingInfo buildingInfo = mercenaryCrl.buildingInfo;
        DataAdapter buildingData = buildingObj.GetComponent<DataAdapter>();
        Image buildingIcon = buildingData.FindComponent<Image>("BuildingIcon");
        GameObject infoBT = buildingData.FindGameObject("InfoBT");
        Text countText = buildingData.FindComponent<Text>("CountText");
        GameObject countBG = buildingData.FindGameObject("CountBG");

        countBG.SetActive(true);

        buildingIcon.sprite = BuildingSprite.GetSprite(buildingInfo.icon.ToString());
        buildingData.FindComponent<Text>("GoldText").text = ((int)(buildingInfo.gold * GraceEffects.buildingDiscount)).ToString();
        buildingData.FindComponent<Text>("PopText").text = buildingInfo.pop.ToString();
        countText.text = mercenaryCrl.count.ToString();

        EventTriggerListener.Get(infoBT).onPointerUp.AddListener((eventData) => { OnClickInfoBT(eventData, buildingInfo); });
        EventTriggerListener.Get(buildingObj).onPointerDown.AddListener((eventData) => { OnClickDown(eventData, buildingInfo); });
        EventTriggerListener.Get(buildingObj).onPointerUp.AddListener(OnClickUp);
        EventTriggerListener.Get(buildingObj).onBeginDrag.AddListener((eventData) => { OnBeginDrag(eventData, buildingIcon.gameObject); });
        EventTriggerListener.Get(buildingObj).onDrag.AddListener((eventData) => { OnDrag(eventData, buildingInfo, 0 ,true); });
        EventTriggerListener.Get(buildingObj).onEndDrag.AddListener((eventData) => { OnEndDrag(eventData, buildingInfo, true); });
    }

    private void OnClickDown(PointerEventData eventData, BuildingInfo buildingInfo)
    {
        // Pressing an icon shows its info tip; OnClickUp and OnBeginDrag hide it again.
        BuildingInfoTips.ShowBuildingInfo(buildingInfo);
    }

    private void OnClickUp(PointerEventData eventData)
    {
        BuildingInfoTips.HideBuildingInfo();
    }

    private void OnBeginDrag(PointerEventData eventData, GameObject image)
    {
        // The dragged copy is parented to the panel and stays hidden until OnDrag confirms a
        // vertical drag.
        m_DragOb = Instantiate(image, image.transform.position, image.transform.rotation, transform);
        m_DragOb.SetActive(false);
        // The icon handles drag events itself, so begin, drag and end are passed on to
        // m_ScrollRect by hand to keep sideways drags scrolling the list.
        m_ScrollRect.OnBeginDrag(eventData);
        BuildingInfoTips.HideBuildingInfo();
    }

    private void OnDrag(PointerEventData eventData, BuildingInfo buildingInfo, int lockPos, bool isCount = false)
    {
        // The drag's direction is decided from each frame's delta until one flag is set: mostly
        // sideways motion locks it to scrolling, mostly vertical motion tries to start a
        // placement.
        if (!m_IsVertical)
        {
            if (m_IsHorizontal || Mathf.Abs(eventData.delta.y) < Mathf.Abs(eventData.delta.x))
            {
                m_ScrollRect.OnDrag(eventData);
                m_IsHorizontal = true;
            }
        }
        if (!m_IsVertical && !m_IsHorizontal)
        {
            // A failed check returns with neither flag set. Later vertical frames then run the
            // checks and show the tip again, and a sideways frame can still turn the drag into
            // scrolling.
            if (Mathf.Abs(eventData.delta.y) >= Mathf.Abs(eventData.delta.x))
            {
                // Mercenaries are limited by their stock; the lock flag only blocks base buildings
                // because isCount skips that test.
                if (isCount && MercenaryList.Find(x => x.buildingInfo.classID == buildingInfo.classID).count < 1)
                {
                    MessageMgr.SetTip("雇佣兵数量不足！");
                    return;
                }
                if (LockList[lockPos] && !isCount)
                {
                    MessageMgr.SetTip("需完成对应科技研究方可招募英灵！");
                    return;
                }
                // The gold check, the label and the charge all truncate the discounted cost, so
                // with gold 150 and discount 0.85 each uses 127.
                if (MineralMgr.gold < (int)(buildingInfo.gold * GraceEffects.buildingDiscount))
                {
                    MessageMgr.SetTip("源石不足！");
                    return;
                }
                if (MineralMgr.IsOverMaxPop(buildingInfo.pop))
                {
                    MessageMgr.SetTip("人口编制不足！");
                    return;
                }
                m_IsVertical = true;
            }
        }
        

        if (m_IsVertical)
        {
            m_DragOb.SetActive(true);
            // m_DragOb is a child of this panel. Setting it 1200 left of the pointer and then
            // shifting the panel 1200 right leaves the copy under the pointer while the panel
            // moves aside. The shift is added on every frame, and OnEndDrag restores m_OriPos.
            m_DragOb.transform.position = eventData.position + new Vector2(-1200, 0);
            gameObject.transform.position += new Vector3(1200, 0, 0);

            // Four-cell buildings snap to a build point shared by four cells, and smaller ones
            // snap to a single mesh; off the grid the target becomes null and the selector hides.
            if (buildingInfo.space == 4)
            {
                currBuildPoint = GetBuildPoint(eventData.position);
            }
            else
            {             
                currBuildMesh = GetBuildMesh(eventData.position);              
            }
        }    
    }

    private void OnEndDrag(PointerEventData eventData, BuildingInfo buildingInfo, bool isCount = false)
    {
        // A placement happens only if the drag reached vertical mode and a target is still set;
        // the panel position, selectors and flag are reset either way.
        if (m_IsVertical)
        {
            if (currBuildMesh != null || currBuildPoint != null)
            {
                CreateBuilding(BuildingSprite.GetSprite(buildingInfo.icon.ToString()), buildingInfo, isCount);
            }
            
            gameObject.transform.position = m_OriPos;
            meshSelector.SetActive(false);
            meshSelector2.SetActive(false);
            m_IsVertical = false;
        }
        // m_DragOb exists from OnBeginDrag even when the drag only scrolled, so it is destroyed in
        // both cases.
        if (m_DragOb != null)
        {
            Destroy(m_DragOb);
        }
        m_ScrollRect.OnEndDrag(eventData);
        m_IsHorizontal = false;
    }

    /// <summary>
    /// 移动一级建造指示器
    /// </summary>
    private static void MoveMeshSelector(Vector3 pos)
    {
        // Only x and z follow the target; the selector keeps its own height.
        meshSelector.SetActive(true);
        meshSelector.transform.position = new Vector3(pos.x, meshSelector.transform.position.y, pos.z);
    }

    /// <summary>
    /// 移动二级建造指示器
    /// </summary>
    private static void MoveMeshSelector2(Vector3 pos)
    {
        meshSelector2.SetActive(true);
        meshSelector2.transform.position = new Vector3(pos.x, meshSelector2.transform.position.y, pos.z);
    }

    /// <summary>
    /// 选择建造基座
    /// </summary>
    public static BuildMesh GetBuildMesh(Vector2 pos)
    {
        // BuildMeshMgr picks the mesh under the screen position. With none, the selector is hidden
        // and null is returned, which OnDrag and SelectBuilding take as having no target.
        BuildMesh buildMesh = BuildMeshMgr.SelectBuildMesh(pos);
        if (buildMesh == null)
        {
            meshSelector.SetActive(false);
            return null;
        }
        MoveMeshSelector(buildMesh.buildMesh.transform.position);     
        return buildMesh;
    }

    /// <summary>
    /// 选择四方格拼接点
    /// </summary>
    public static BuildPoint GetBuildPoint(Vector2 pos)
    {
        // Same as GetBuildMesh, but over four-cell points and the second selector.
        BuildPoint buildPoint = BuildMeshMgr.SelectBuildPoint(pos);
        if (buildPoint == null)
        {
            meshSelector2.SetActive(false);
            return null;
        }
        MoveMeshSelector2(buildPoint.buildPoint.transform.position);
        return buildPoint;
    }

    /// <summary>
    /// 在索引器指示器的位置创建建筑并添加进已建造的建筑列表中
    /// </summary>
    private void AddBuilding(Vector3 position, BuildingInfo buildingInfo, GameObject buildingSprite)
    {
        // Links the building and its grid slot in both directions and clears the current target,
        // so the next drag must choose a slot again.
        BuildingCrl buildingCrl = new BuildingCrl(position, buildingInfo, buildingSprite);

        BuildingList.Add(buildingCrl);

        if (buildingInfo.space == 4)
        {
            currBuildPoint.AddBuildingCrl(buildingCrl);
            buildingCrl.buildPoint = currBuildPoint;
            currBuildPoint = null;
        }
        else
        {
            currBuildMesh.buildingCrl = buildingCrl;
            buildingCrl.buildMesh = currBuildMesh;
            currBuildMesh = null;
        }
    }

    /// <summary>
    /// 初始化指挥官的建造状态
    /// </summary>
    private void InitCommader()
    {
        // Registers the commander hero as a building at the fixed spot (3.5, 3.5). Its symbol
        // comes from the BuildingIcon2 template and is linked to the nearest build point and to
        // the hero in both directions, so selecting it goes through the same paths as a placed
        // building.
        BuildPoint buildPoint = BuildMeshMgr.GetNearPoint(HeroMgr.commander.transform.position);
        BuildingInfo buildingInfo = ConfigManager.GetBuilding(HeroMgr.commander.heroInfo.classID);
        GameObject symbol = Instantiate(m_BuildingIcon2, m_Parent.transform, false);
        symbol.transform.position = new Vector3(3.5f, 0.11f, 3.5f);
        symbol.GetComponent<Image>().sprite = CommanderTips.m_Icon.sprite;
        // Icons are turned 180 degrees about z, as in CreateBuilding.
        symbol.transform.Rotate(new Vector3(0, 0, 180));
        symbol.SetActive(true);

        BuildingCrl build = new BuildingCrl(new Vector3(3.5f, 0f, 3.5f), buildingInfo, symbol);
        build.buildPoint = buildPoint;
        build.towerModel = HeroMgr.commander.gameObject;
        build.commanderCrl = HeroMgr.commander;

        HeroMgr.commander.buildingCrl = build;

        buildPoint.AddBuildingCrl(build);
        BuildingList.Add(build);
    }

    /// <summary>
    /// 创建建筑
    /// </summary>
    public void CreateBuilding(Sprite sprite, BuildingInfo buildingInfo, bool isCount = false)
    {
        GameObject buildingIcon;
        // The target and overlap are rechecked here because OnEndDrag only tests that some target
        // is set. AddBuilding reads and then clears currBuildPoint or currBuildMesh, so it must
        // run after these checks and after the icon is moved onto the selector.
        if (buildingInfo.space == 4)
        {
            if (currBuildPoint == null) { return; }
            // The overlap test uses the selector position, which GetBuildPoint last moved onto
            // currBuildPoint.
            if (IsBuildingInPoint(meshSelector2.transform.position) != null)
            {
                MessageMgr.SetTip("不能重叠建造！");
                return;
            }

            buildingIcon = Instantiate(m_BuildingIcon2, m_Parent.transform, false);
            buildingIcon.transform.position = meshSelector2.transform.position;
        }
        else
        {
            if (currBuildMesh == null) { return; }
            if (IsBuildingInMesh(meshSelector.transform.position) != null)
            {
                MessageMgr.SetTip("不能重叠建造！");
                return;
            }

            buildingIcon = Instantiate(m_BuildingIcon, m_Parent.transform, false);
            buildingIcon.transform.position = meshSelector.transform.position;
        }

        if (buildingInfo.classID == 1006)
        {             
            EventSystem.Send(EventID.BuildHammer, buildingInfo);
        }      

        // A mercenary placement takes one from the stock and raises CreateMercenary so the counts
        // shown in the list are redrawn.
        if (isCount)
        {
            ReduceMercenary(buildingInfo);
            EventSystem.Send(EventID.CreateMercenary);
        }

        buildingIcon.SetActive(true);
        buildingIcon.GetComponent<Image>().sprite = sprite;
        buildingIcon.transform.Rotate(new Vector3(0, 0, 180));
        AddBuilding(buildingIcon.transform.position, buildingInfo, buildingIcon);
        // The product is negated before the cast, and the cast rounds toward zero, so the charge
        // has the same size as the price shown on the icon.
        MineralMgr.ChangeGold(((int)-(buildingInfo.gold * GraceEffects.buildingDiscount)));
        MineralMgr.ChangePop(buildingInfo.pop);
        RemindTips.RefreshHeroPowerText();
    }

    /// <summary>
    /// 检测点击的方格上是否存在着建设点
    /// </summary>
    public static BuildingCrl IsBuildingInMesh(Vector3 pos)
    {
        // Finds the nearest mesh within distance 1 of pos by shrinking dist at each closer match,
        // then returns the building on it, or null if that mesh holds none.
        BuildMesh mesh = null;
        float dist = 1;
        for (int i = 0; i < BuildMeshMgr.meshList.Count; i++)
        {
            if (Vector3.Distance(BuildMeshMgr.meshList[i].buildMesh.transform.position, pos) < dist)
            {
                dist = Vector3.Distance(BuildMeshMgr.meshList[i].buildMesh.transform.position, pos);
                mesh = BuildMeshMgr.meshList[i];
            }
        }

        if (mesh.buildingCrl != null)
        {
            return mesh.buildingCrl;
        }
        return null;
    }

    /// <summary>
    /// 检测点击的方格中是否存在建筑
    /// </summary>
    public static List<BuildingCrl> IsBuildingInPoint(Vector3 pos)
    {
        // Same nearest search over build points; returns the buildingCrl of each entry the point
        // reports, or null when it reports none.
        BuildPoint point = null;
        List<BuildingCrl> buildingList = new List<BuildingCrl>();
        float dist = 1;
        for (int i = 0; i < BuildMeshMgr.pointList.Count; i++)
        {
            if (Vector3.Distance(BuildMeshMgr.pointList[i].buildPoint.transform.position, pos) < dist)
            {
                dist = Vector3.Distance(BuildMeshMgr.pointList[i].buildPoint.transform.position, pos);
                point = BuildMeshMgr.pointList[i];
            }
        }
        if (point.IsBuildingInpoint() != null)
        {
            for (int i = 0; i < point.IsBuildingInpoint().Count; i++)
            {
                buildingList.Add(point.IsBuildingInpoint()[i].buildingCrl);
            }
            return buildingList;
        }
        return null;
    }

    /// <summary>
    /// 选中建造基座和建筑
    /// </summary>
    public static void SelectBuilding(Vector2 pos)
    {
        // A mesh with a building shows that building's info and buttons. An empty mesh hides the
        // selector, and GetBuildMesh has already hidden it when no mesh is found.
        currBuildMesh = GetBuildMesh(pos);

        if (currBuildMesh != null)
        {
            if (IsBuildingInMesh(meshSelector.transform.position) != null)
            {
                currBuildingCrl = IsBuildingInMesh(meshSelector.transform.position);
                // For a four-cell building the display switches to the second selector, placed at
                // the building's own position.
                if (currBuildingCrl.buildingInfo.space == 4)
                {
                    meshSelector2.SetActive(true);
                    meshSelector.SetActive(false);
                    meshSelector2.transform.position = new Vector3(currBuildingCrl.position.x, meshSelector2.transform.position.y, currBuildingCrl.position.z);
                }
                BuildingInfoTips.ShowBuildingInfo(currBuildingCrl.buildingInfo);
                BuildingInfoTips.ShowButtons(currBuildingCrl);
                // In a Unity UI hierarchy the last sibling draws on top, which keeps the selectors
                // above building icons added under the same parent.
                meshSelector.transform.SetAsLastSibling();
                meshSelector2.transform.SetAsLastSibling();
            }
            else
            {
                meshSelector.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 取消索引标志
    /// </summary>
    public static void CancelSelect()
    {
        // Hides both selectors and forgets the selected building.
        meshSelector.SetActive(false);
        meshSelector2.SetActive(false);
        if (currBuildingCrl != null)
        {
            currBuildingCrl = null;
        }         
    }

    public static void AddMercenary(int buildingID, int count)
    {
        BuildingInfo buildingInfo = ConfigManager.GetBuilding(buildingID);
        // Merges by classID: an existing entry gains count, otherwise a new entry starts with it,
        // so the list holds one entry per building type.
        if (MercenaryList.FindIndex(x => x.buildingInfo.classID == buildingID) == -1)
        {
            MercenaryCrl mercenaryCrl = new MercenaryCrl(buildingInfo, count);
            MercenaryList.Add(mercenaryCrl);
        }
        else
        {
            MercenaryList.Find(x => x.buildingInfo.classID == buildingID).count += count;
        }
    }

    private void ReduceMercenary(BuildingInfo buildingInfo)
    {
        MercenaryCrl mercenaryCrl = MercenaryList.Find(x => x.buildingInfo.classID == buildingInfo.classID);
        // The count never goes below zero; OnDrag already refuses drags while it is under 1.
        if (mercenaryCrl.count < 1) { return; }
        mercenaryCrl.count--;
    }

    public static void UnLockBuilding(int towerID)
    {
        // Clears the flag at the first BaseBuildingList index with this classID; the icon shows
        // unlocked the next time the base list is rebuilt.
        for (int i = 0; i < BaseBuildingList.Count; i++)
        {
            if (BaseBuildingList[i].classID == towerID)
            {
                LockList[i] = false;
                break;
            }
        }
    }

    /// <summary>
    /// 选中建筑/建造案件
    /// </summary>
    private void OnSelectBuilding(EventID type, params object[] cookies)
    {
        // Touches are ignored outside the Building game state; cookies[0] is expected to be the
        // touch's EasyEventArgs.
        if (GameMgr.currGameState != GameMgr.GameState.Building) { return; }
        EasyEventArgs touchEvent = (EasyEventArgs)cookies[0];
        SelectBuilding(touchEvent.Position);
    }

    /// <summary>
    /// 开始建造状态
    /// </summary>
    private void OnCreateBuilding(EventID type, params object[] cookies)
    {
        // Clears m_BuildParent through PublicFuction.DeleteChildrens before rebuilding one icon
        // per BaseBuildingList entry.
        PublicFuction.DeleteChildrens(m_BuildParent);
        CreateBaseBuilding();
    }

    private void OnCreateMercenary(EventID type, params object[] cookies)
    {
        // While the mercenary toggle is not active in the hierarchy it is shown instead of
        // clearing the layout; otherwise the old icons are cleared before the rebuild.
        if (m_MercenaryBT.gameObject.activeInHierarchy)      
        {
            PublicFuction.DeleteChildrens(m_MercenaryLayout);
        }
        else
        {
            m_MercenaryBT.gameObject.SetActive(true);
        }
        CreateMercenary();
    }

    public void OnBuildingBTClick()
    {
        // When closing, the selectors are hidden first so no target marker stays on the map;
        // GameMgr.SwitchGameMode runs on every toggle.
        if (gameObject.activeSelf)
        {
            meshSelector.SetActive(false);
            meshSelector2.SetActive(false);
        }
        gameObject.SetActive(!gameObject.activeSelf);

       GameMgr.SwitchGameMode();
    }

    private void OnClickSkipBT(PointerEventData arg0)
    {
        // Shown only on locked icons: closes the panel and opens the technology window.
        OnBuildingBTClick();
        UIMgr.TechnologyWd.SetActive(true);
    }

    public void OnClickToggle()
    {
        // Does nothing until the mercenary toggle is shown. Each tab points m_ScrollRect.content
        // at its own layout so the drag forwarding scrolls the visible list.
        if (!m_MercenaryBT.gameObject.activeInHierarchy) { return; }
        if (m_BasebuildingBT.isOn)
        {
            m_TitleText.text = "英灵招募";
            m_ScrollRect.content = (RectTransform)m_BuildParent;
            m_BuildParent.gameObject.SetActive(true);
            m_MercenaryLayout.gameObject.SetActive(false);
        }
        else if (m_MercenaryBT.isOn)
        {
            m_TitleText.text = "雇佣兵";
            m_ScrollRect.content = (RectTransform)m_MercenaryLayout;
            m_BuildParent.gameObject.SetActive(false);
            m_MercenaryLayout.gameObject.SetActive(true);
        }
    }

    private void OnClickInfoBT(PointerEventData eventData, BuildingInfo buildingInfo)
    {
        // Stores the chosen info in the static selectTower before opening m_TowerInfoWd.
        selectTower = buildingInfo;
        m_TowerInfoWd.SetActive(true);
    }
}
