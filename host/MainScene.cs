// host/: stand-in for the Unity player — the "Main" scene (the run reached by departing from the city): the
// objects, names, components, tags, layers, positions, active states and inspector wiring its scripts look up.
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Build is the one public method; each private builder makes one region, and the call order in
/// Build sets both the sibling order under each parent and the order in which components are added.
/// </summary>
public static class MainScene
{
    // The build grid: BuildMesh cells at whole coordinates, MeshPoint corners (shared by four cells) between
    // them. The commander stands on the corner (3.5, 3.5), where BuildingWindow and CommanderCrl put it.
    public const int GRID_SIZE = 8;

    // The selectors and unit icons float just above the cells (the commander's icon is at this height too).
    const float ICON_HEIGHT = 0.11f;

    // Where the recruit window sits on screen: its unit icons are dragged up from here onto the grid.
    static readonly Vector3 s_RecruitPanelPos = new Vector3(960f, 60f, 0f);

    public static void Build()
    {
        // Tagged MainCamera, the tag Unity's Camera.main looks up.
        GameObject cameraObj = SetTag(Obj("Main Camera"), "MainCamera");
        Add<Camera>(cameraObj);
        // GameMgr starts in Normal: CameraCrl.SetCamera's Normal pose.
        cameraObj.transform.position = new Vector3(3.5f, 12f, -2f);
        // With a 60° pitch from height 12, the view's centre line meets the ground at z = -2 + 12
        // / tan 60° ≈ 4.9, on the column x = 3.5 through the commander.
        cameraObj.transform.eulerAngles = new Vector3(60f, 0f, 0f);

        // An EventSystem dispatches the pointer events for the HUD and windows.
        Add<UnityEngine.EventSystems.EventSystem>(Obj("EventSystem"));

        // The grid's colliders exist before UIMgr and GameMgr are added.
        BuildGrid();

        // UIMgr's object holds both the world units (Roles) and the screen (UI); UIMgr.Awake runs first.
        GameObject root = Obj("UIRoot");
        UIMgr uiMgr = Add<UIMgr>(root);
        Add<DataAdapter>(root);
        BuildRoles(root.transform);

        // UI is created after Roles, so it is the second child of UIRoot.
        Transform ui = Ui("UI", root.transform).transform;
        BuildMineralTips(ui);
        BuildRemindTips(ui);
        BuildCommanderTips(ui);
        // Buttons is created here, so it comes before the windows among UI's children, but it is
        // filled only at the end of Build, once every window script it binds to exists.
        Transform buttons = Ui("Buttons", ui).transform;
        // The recruit window sits directly under UI, not under Windows.
        BuildingWindow buildingWindow = BuildBuildingSelectWd(ui);
        Transform windows = Ui("Windows", ui).transform;
        TechnologyWindow technologyWindow = BuildTechnologyWd(windows);
        ItemWd itemWd = BuildItemWd(windows);
        EquipmentWd equipmentWd = BuildEquipmentWd(windows);
        SkillWd skillWd = BuildSkillWd(windows);
        HammerWd hammerWd = BuildHammerWd(windows);
        SacrificeWd sacrificeWd = BuildSacrificeWd(windows);
        // ShopWd and TavernWd are built inside EventWd and handed back through out parameters for
        // the ShopBT and TavernBT buttons.
        ShopWd shopWd;
        TavernWd tavernWd;
        BuildEventWd(windows, out shopWd, out tavernWd);
        BuildRewardWd(windows);
        // ItemTips and FaildWd sit under UI, outside Windows.
        BuildItemTips(ui);
        // The failure window needs the UIMgr instance to bind its ReturnBT.
        BuildFaildWd(ui, uiMgr);
        BuildMessageMgr(ui);
        BuildGM(ui);

        // GameMgr wakes after UIMgr (HeroMgr.Init reads UIMgr.roles).
        GameMgr gameMgr = Add<GameMgr>(Obj("GameMgr"));

        BuildButtons(buttons, buildingWindow, gameMgr, technologyWindow, itemWd, equipmentWd, skillWd, hammerWd, sacrificeWd, shopWd, tavernWd);
    }

    // ---- world ----

    static void BuildGrid()
    {
        Transform grid = Obj("BuildGrid").transform;
        // 64 cells named BuildMesh_x_z at (x, 0, z), with x and z from 0 to 7, each tagged and
        // layered BuildMesh; At, SetTag and SetLayer each return the object, which lets the calls
        // nest.
        for (int x = 0; x < GRID_SIZE; x++)
        {
            for (int z = 0; z < GRID_SIZE; z++)
            {
                GameObject mesh = SetLayer(SetTag(At(Obj(string.Format("BuildMesh_{0}_{1}", x, z), grid), x, 0f, z), "BuildMesh"), "BuildMesh");
                // A flat 1 × 0.02 × 1 box, the full cell footprint, so the cells tile the area
                // from -0.5 to 7.5 on x and z with no gaps.
                Add<BoxCollider>(mesh).size = new Vector3(1f, 0.02f, 1f);
            }
        }
        // 49 corners, 7 × 7, at (x + 0.5, 0, z + 0.5); MeshPoint_3_3 is the commander's corner at
        // (3.5, 0, 3.5).
        for (int x = 0; x < GRID_SIZE - 1; x++)
        {
            for (int z = 0; z < GRID_SIZE - 1; z++)
            {
                GameObject point = SetLayer(SetTag(At(Obj(string.Format("MeshPoint_{0}_{1}", x, z), grid), x + 0.5f, 0f, z + 0.5f), "MeshPoint"), "MeshPoint");
                // A corner's box is also 1 × 1, so it covers a quarter of each of its four cells
                // (MeshPoint_3_3 spans 3 to 4 on x and z); its own tag and layer let raycasts
                // filtered by layer tell corners from cells.
                Add<BoxCollider>(point).size = new Vector3(1f, 0.02f, 1f);
            }
        }
    }

    static void BuildRoles(Transform parent)
    {
        // Roles is a plain object under UIRoot that holds the world units and points.
        Transform roles = Obj("Roles", parent).transform;

        // The commander is the scene's own unit (not loaded from Characters/).
        GameObject commander = SetLayer(At(Obj("Commander", roles), 3.5f, 0f, 3.5f), "Model");
        Add<CommanderCrl>(commander);
        Prefabs.AddUnitParts(commander);

        // Waves come from the far side of the field and walk to the grid; MonsterPos3 is behind it (Strike).
        Transform monsterPos = Obj("MonsterPos", roles).transform;
        Add<DataAdapter>(monsterPos.gameObject);
        At(Obj("MonsterPos1", monsterPos), 3.5f, 0f, 16f);
        At(Obj("MonsterPos2", monsterPos), -3f, 0f, 14f);
        At(Obj("MonsterPos3", monsterPos), 3.5f, 0f, -8f);
        // Trials surround the commander; reinforcements also appear at TrialPos4.
        At(Obj("TrialPos1", monsterPos), -5f, 0f, 3.5f);
        At(Obj("TrialPos2", monsterPos), 12f, 0f, 3.5f);
        At(Obj("TrialPos3", monsterPos), 3.5f, 0f, -5f);
        At(Obj("TrialPos4", monsterPos), 3.5f, 0f, 12f);

        // Four points 2 units either side of x 3.5 (at 1.5 and 5.5): one pair at z 8, just past
        // the last cell row, and one pair at z 1.5.
        Transform emergencyPos = Obj("EmergencyPos", roles).transform;
        Add<DataAdapter>(emergencyPos.gameObject);
        At(Obj("Pos1", emergencyPos), 1.5f, 0f, 8f);
        At(Obj("Pos2", emergencyPos), 5.5f, 0f, 8f);
        At(Obj("Pos3", emergencyPos), 1.5f, 0f, 1.5f);
        At(Obj("Pos4", emergencyPos), 5.5f, 0f, 1.5f);

        // The two selectors and two unit icons start hidden at the origin, raised to ICON_HEIGHT;
        // the icons are images even though they hang under Roles, not under UI.
        At(Obj("MeshSelector", roles, false), 0f, ICON_HEIGHT, 0f);
        At(Obj("MeshSelector2", roles, false), 0f, ICON_HEIGHT, 0f);
        At(Img("BuildingIcon", roles, false).gameObject, 0f, ICON_HEIGHT, 0f);
        At(Img("BuildingIcon2", roles, false).gameObject, 0f, ICON_HEIGHT, 0f);
    }

    // ---- HUD ----

    static void BuildMineralTips(Transform ui)
    {
        // Only a DataAdapter here, no script of its own; the four texts are direct children.
        GameObject tips = Ui("MineralTips", ui);
        Add<DataAdapter>(tips);
        Txt("GoldText", tips.transform);
        Txt("TechText", tips.transform);
        Txt("RoundGoldText", tips.transform);
        Txt("PopText", tips.transform);
    }

    static void BuildRemindTips(Transform ui)
    {
        // RemindTips and its DataAdapter share this object; its children follow the order that the
        // notes below call for.
        GameObject tips = Ui("RemindTips", ui);
        Add<RemindTips>(tips);
        Add<DataAdapter>(tips);
        Transform t = tips.transform;
        // The level icon comes before MonsterInfoBT, whose own "Icon" is deeper.
        Img("Icon", t);
        Txt("RoundCountText", t);
        Txt("CurrRoundText", t);
        Txt("MaxRoundText", t);
        Txt("PowerText", t);
        Sld("LifeBar", t);
        Txt("LifeText", t);
        // MonsterInfoBT holds its own BG and Icon images; the tips panel after it starts hidden.
        GameObject infoBT = Img("MonsterInfoBT", t).gameObject;
        Img("BG", infoBT.transform);
        Img("Icon", infoBT.transform);
        // MosterInfoTips keeps its spelling, since names are matched as strings; it and its
        // Emergency group start hidden.
        GameObject infoTips = Ui("MosterInfoTips", t, false);
        Txt("MonsterName", infoTips.transform);
        Txt("MonsterDuty", infoTips.transform);
        Txt("MonsterPowerText", infoTips.transform);
        GameObject emergency = Ui("Emergency", infoTips.transform, false);
        Txt("EmergencyText", emergency.transform);
        Btn("HelpBT", t);
        // LevelWd comes before HelpWd: RemindTips takes the first "Mask" and "CloseBT" for the level window.
        GameObject levelWd = Ui("LevelWd", t, false);
        Img("Mask", levelWd.transform);
        Txt("TitleText", levelWd.transform);
        Img("CloseBT", levelWd.transform);
        // QuitBT belongs to the level window; the level window has no DataAdapter, while the help
        // window after it has one.
        Img("QuitBT", levelWd.transform);
        GameObject helpWd = Ui("HelpWd", t, false);
        Add<DataAdapter>(helpWd);
        Img("Mask", helpWd.transform);
        Img("CloseBT", helpWd.transform);
    }

    static void BuildCommanderTips(Transform ui)
    {
        // Each of the three bars is a slider followed by its text: life, mana and experience.
        GameObject tips = Ui("CommanderTips", ui);
        Add<CommanderTips>(tips);
        Add<DataAdapter>(tips);
        Transform t = tips.transform;
        Img("Icon", t);
        Txt("LevelText", t);
        Sld("LifeBar", t);
        Txt("LifeText", t);
        Sld("ManaBar", t);
        Txt("ManaText", t);
        Sld("ExpBar", t);
        Txt("ExpText", t);
    }

    static void BuildButtons(Transform buttons, BuildingWindow buildingWindow, GameMgr gameMgr, TechnologyWindow technologyWindow,
        ItemWd itemWd, EquipmentWd equipmentWd, SkillWd skillWd, HammerWd hammerWd, SacrificeWd sacrificeWd, ShopWd shopWd, TavernWd tavernWd)
    {
        // Each Btn call binds the given method on a window or manager passed in, so those scripts
        // have to be built first; the recruit button also gets a caption text child.
        Button buildingBT = Btn("BuildingBT", buttons, buildingWindow.OnBuildingBTClick);
        Txt("Text", buildingBT.transform, "招 募");
        Btn("CombatBT", buttons, gameMgr.EnterCombat);
        Btn("TechBT", buttons, technologyWindow.OpenTechnologyWd);
        Btn("BagBT", buttons, itemWd.OpenWd);
        Btn("EquipBT", buttons, equipmentWd.OpenWindow);
        Button skillBT = Btn("SkillBT", buttons, skillWd.OpenWd);
        // The commander starts with one skill point.
        Img("Redpoint", skillBT.transform);
        Btn("HammerBT", buttons, hammerWd.OpenWd);
        Btn("SacrificeBT", buttons, sacrificeWd.OpenSacrificeWd);
        Btn("ShopBT", buttons, shopWd.OpenWd, false);
        Btn("TavernBT", buttons, tavernWd.OpenWd, false);
        // The commander's skill buttons: skill slots 1, 3 and 4 (UIMgr.ShowSkillBT shows them in combat).
        SkillButton("Skill1", buttons, 1);
        SkillButton("Skill2", buttons, 3);
        SkillButton("Skill3", buttons, 4);
    }

    static void SkillButton(string name, Transform parent, int skillIndex)
    {
        // Created hidden, so skillIndex is set right after AddComponent, before the SkillBT wakes
        // when the button is first shown.
        GameObject go = Img(name, parent, false).gameObject;
        Add<DataAdapter>(go);
        Add<SkillBT>(go).skillIndex = skillIndex;
        Txt("ManaText", go.transform);
        // CoolDown has to be a Filled image for its fillAmount to draw a partial overlay; it and
        // NoMana start hidden.
        Img("CoolDown", go.transform, false).type = Image.Type.Filled;
        Img("NoMana", go.transform, false);
    }

    // ---- recruiting ----

    static BuildingWindow BuildBuildingSelectWd(Transform ui)
    {
        GameObject wd = Ui("BuildingSelectWd", ui, false);
        wd.transform.position = s_RecruitPanelPos;
        // BuildingWindow is added after the move, so the window already stands at
        // s_RecruitPanelPos when the script is attached.
        BuildingWindow window = Add<BuildingWindow>(wd);
        Add<DataAdapter>(wd);
        Add<SpriteAtlas>(wd);
        Transform t = wd.transform;

        // The selected unit's panel; its Mask lies under the list and takes taps and drags on the field.
        BuildBuildingInfoTips(t);

        Txt("TitleText", t, "英灵招募");
        GameObject tabs = Ui("Tabs", t);
        ToggleGroup group = Add<ToggleGroup>(tabs);
        Tg("BasebuildingBT", tabs.transform, group, true, isOn => window.OnClickToggle());
        // Only the base-building tab starts on; the mercenary tab is created hidden (last argument
        // false), and both tabs call OnClickToggle without the new state.
        Tg("MercenaryBT", tabs.transform, group, false, isOn => window.OnClickToggle(), false);
        GameObject bg = Ui("BuildingBG", t);
        ScrollRect scroll = Add<ScrollRect>(bg);
        RectTransform content = (RectTransform)Ui("Content", bg.transform).transform;
        // Content is the scrolled child; MercenaryLayout, hidden, is its sibling outside the
        // scrolled area.
        scroll.content = content;
        Ui("MercenaryLayout", bg.transform, false);

        // The unit card the lists clone.
        Transform templates = Ui("Templates", t).transform;
        // The card starts hidden under Templates; among its parts only CountBG starts hidden as
        // well.
        GameObject card = Img("Building", templates, false).gameObject;
        Add<DataAdapter>(card);
        Transform c = card.transform;
        Img("BuildingIcon", c);
        Img("InfoBT", c);
        Img("LockBG", c);
        // The card's parts are icon, info, lock and skip images, plus gold and population texts in
        // their own groups.
        Img("SkipBT", c);
        GameObject gold = Ui("Gold", c);
        Txt("GoldText", gold.transform);
        GameObject pop = Ui("Pop", c);
        Txt("PopText", pop.transform);
        GameObject countBG = Img("CountBG", c, false).gameObject;
        Txt("CountText", countBG.transform);

        // The unit info popup lies outside the window (the hammer window opens it in Normal mode, when
        // this window is hidden); the window's adapter links it.
        wd.GetComponent<DataAdapter>().links.Add(BuildTowerInfoWd(ui));
        return window;
    }

    static void BuildBuildingInfoTips(Transform parent)
    {
        // Everything but the Mask starts hidden: the info block, TextBG, the upgrade and cancel
        // buttons and the sell reminder.
        GameObject tips = Ui("BuildingInfoTips", parent);
        BuildingInfoTips script = Add<BuildingInfoTips>(tips);
        Add<DataAdapter>(tips);
        Transform t = tips.transform;
        Img("Mask", t);
        GameObject info = Ui("BuildingInfo", t, false);
        Img("Icon", info.transform);
        Txt("Name", info.transform);
        Txt("Duty", info.transform);
        Txt("AttackRange", info.transform);
        Txt("Speed", info.transform);
        Img("TextBG", t, false);
        // Both buttons bind to this BuildingInfoTips instance, as do the reminder's confirm and
        // cancel buttons below.
        Button upgrade = Btn("UpgradeBT", t, script.UpgradeBuilding, false);
        Txt("GoldText", upgrade.transform);
        Txt("PopText", upgrade.transform);
        Btn("CancelBT", t, script.OpenSellRemind, false);
        GameObject remind = Ui("RemindWd", t, false);
        Add<DataAdapter>(remind);
        Img("RemindMask", remind.transform);
        Txt("RemindText", remind.transform);
        Btn("SellConfirmBT", remind.transform, script.SellBuilding);
        Btn("SellCancelBT", remind.transform, script.CloseSellRemind);
    }

    static GameObject BuildTowerInfoWd(Transform parent)
    {
        // Created hidden under the parent passed in (UI, not the recruit window); InfoToggle
        // starts on and PropertyPage starts hidden to match, while BackBT and FinalText show.
        GameObject wd = Ui("TowerInfoWd", parent, false);
        TowerInfoWindow script = Add<TowerInfoWindow>(wd);
        Add<DataAdapter>(wd);
        Transform t = wd.transform;
        Img("Mask", t);
        Img("CloseBT", t);
        Txt("NameText", t);
        Txt("LevelText", t);
        GameObject tabs = Ui("Tabs", t);
        ToggleGroup group = Add<ToggleGroup>(tabs);
        Tg("InfoToggle", tabs.transform, group, true, isOn => script.ChangePage());
        Tg("PropertyToggle", tabs.transform, group, false, isOn => script.ChangePage());
        GameObject upInfo = Ui("UpInfo", t);
        Img("UpIcon", upInfo.transform);
        Img("CheckBT", upInfo.transform);
        Txt("FinalText", t, "已达到最高阶");
        Img("BackBT", t);

        GameObject infoPage = Ui("InfoPage", t);
        Add<DataAdapter>(infoPage);
        Transform ip = infoPage.transform;
        Img("Icon", ip);
        Txt("RealNameText", ip);
        Txt("DescText", ip);
        Txt("CostText", ip);
        Txt("SpaceText", ip);
        Txt("PopText", ip);
        Txt("EnergyText", ip);
        Img("Skill1", ip);
        Img("Skill2", ip);
        // Unlike the city's tower window, NoskillText starts visible here, and the property page
        // has nine texts and no enhance button.
        Txt("NoskillText", ip, "无");
        GameObject skillWd = Ui("SkillWd", ip, false);
        Txt("SkillTitleText", skillWd.transform);
        Txt("SkillDescText", skillWd.transform);

        GameObject propertyPage = Ui("PropertyPage", t, false);
        Add<DataAdapter>(propertyPage);
        foreach (string name in new[] { "DutyText", "LifeText", "PAText", "PDText", "MAText", "MDText", "ARText", "ASText", "RSText" })
            Txt(name, propertyPage.transform);
        return wd;
    }

    // ---- research ----

    static readonly string[] s_EconomyNodes =
    {
        "IncreaseRoundGold1", "IncreasePopulation1", "AddTotalHP", "IncreaseGoldDrop", "Discount",
        "IncreaseRoundGold2", "IncreasePopulation2", "DoubleSell", "IncreaseRoundGold3", "IncreasePopulation3",
    };

    /// <summary>
    /// 23 combat nodes; TechPage places node i at x = 120 × i, so the last one, EnhanceAngel, sits
    /// at 2640.
    /// </summary>
    static readonly string[] s_CombatNodes =
    {
        "UnlockSword", "UnlockArcher", "UnlockJinweijun", "UnlockJiaoma", "UnlockTiemoxiang", "UnlockRenzaoren",
        "UnlockDruid", "UnlockAngel", "AddAttack_P", "AddAttack_M", "AddDefence_P", "AddDefence_M", "AddLife",
        "PopulationGain", "TechPower", "EnhanceSword", "EnhanceArcher", "EnhanceJinweijun", "EnhanceJiaoma",
        "EnhanceMoxiang", "EnhanceRenzaoren", "EnhanceDruid", "EnhanceAngel",
    };

    /// <summary>
    /// 15 hero nodes, the last at x 1680; the 10 economy nodes above end at 1080.
    /// </summary>
    static readonly string[] s_HeroNodes =
    {
        "HeroAttack_P", "HeroDefence_P", "HeroDefence_M", "HeroLife", "HeroLifeRecover", "HeroManaRecover",
        "ExpGetMore", "EliteKiller", "DamageReduce", "ExpAdd", "ManaReduce", "MoreTarget", "ReduceHPLost",
        "EnhanceEquip", "DamageMore",
    };

    static TechnologyWindow BuildTechnologyWd(Transform windows)
    {
        // The close and research buttons bind to this TechnologyWindow; the detail window starts
        // hidden, while LockCombat and LockHero start visible.
        GameObject wd = Ui("TechnologyWd", windows, false);
        TechnologyWindow script = Add<TechnologyWindow>(wd);
        Add<DataAdapter>(wd);
        Transform t = wd.transform;
        Img("Mask", t);
        Btn("CloseBT", t, script.CloseTechnologyWd);
        Txt("DepartText", t);
        Txt("DepartLevelText", t);
        Sld("Progress", t);
        Txt("ProgrssText", t);

        GameObject tabs = Ui("Tabs", t);
        ToggleGroup group = Add<ToggleGroup>(tabs);
        foreach (string name in new[] { "EconomyToggle", "CombatToggle", "HeroToggle" })
        {
            // Only EconomyToggle starts on (the name test); all three toggles call OpenPages, and
            // each gets an Icon.
            Toggle toggle = Tg(name, tabs.transform, group, name == "EconomyToggle", isOn => script.OpenPages());
            Img("Icon", toggle.transform);
        }

        GameObject contentBG = Ui("ContentBG", t);
        // All three pages are created active under ContentBG; only the toggle state marks Economy
        // as the open one.
        Add<ScrollRect>(contentBG);
        TechPage("EconomyPage", contentBG.transform, s_EconomyNodes);
        TechPage("CombatPage", contentBG.transform, s_CombatNodes);
        TechPage("HeroPage", contentBG.transform, s_HeroNodes);
        Img("LockCombat", t);
        Img("LockHero", t);

        // The detail window: cost texts under Gold and Tech, the round requirement under
        // RoundCount, and ResearchBT bound to Research.
        GameObject detail = Ui("DetailWd", t, false);
        Add<DataAdapter>(detail);
        Transform d = detail.transform;
        Img("Mask", d);
        Btn("CloseBT", d, script.CloseDetailWd);
        Img("Icon", d);
        Txt("TitleText", d);
        Txt("LevelText", d);
        Txt("DescText", d);
        Txt("NeedText", d);
        GameObject gold = Ui("Gold", d);
        Txt("GoldText", gold.transform);
        GameObject tech = Ui("Tech", d);
        Txt("TechText", tech.transform);
        GameObject round = Ui("RoundCount", d);
        Img("NeedIcon", round.transform);
        Txt("RoundText", round.transform);
        Btn("ResearchBT", d, script.Research);
        return script;
    }

    // Every child of a page is a tech node named as its TechnologyInfo key, laid out along x.
    static void TechPage(string name, Transform parent, string[] nodes)
    {
        Transform page = Ui(name, parent).transform;
        for (int i = 0; i < nodes.Length; i++)
        {
            // Nodes are images spaced 120 apart in local x, each with Level, Name and Icon
            // children.
            GameObject node = Img(nodes[i], page).gameObject;
            node.transform.localPosition = new Vector3(120f * i, 0f, 0f);
            Txt("Level", node.transform);
            Txt("Name", node.transform);
            Img("Icon", node.transform);
        }
    }

    // ---- bag, equipment, skills ----

    // An item cell as the windows clone it: icon, quality frame and count, plus the named extra children.
    static GameObject ItemCell(string name, Transform parent, bool active, params string[] extras)
    {
        // The cell's active flag comes from the caller; each extra name becomes an empty image
        // child after CountText, so for example the shop's cell gets BuyBT and GoldIcon.
        GameObject cell = Img(name, parent, active).gameObject;
        Add<DataAdapter>(cell);
        Img("Icon", cell.transform);
        Img("Frame", cell.transform);
        Txt("CountText", cell.transform);
        foreach (string extra in extras)
            Img(extra, cell.transform);
        return cell;
    }

    static ItemWd BuildItemWd(Transform windows)
    {
        GameObject wd = Ui("ItemWd", windows, false);
        ItemWd script = Add<ItemWd>(wd);
        Add<DataAdapter>(wd);
        Transform t = wd.transform;
        Img("Mask", t);
        Btn("CloseBT", t, script.CloseWd);
        GameObject scroll = Ui("ScrollRect", t);
        Add<ScrollRect>(scroll);
        Ui("LayOutGroup", scroll.transform);
        // Selector and ItemInfo start hidden; the cell template sits hidden under Templates.
        Img("Selector", t, false);
        GameObject info = Ui("ItemInfo", t, false);
        Img("Icon", info.transform);
        Txt("TitleText", info.transform);
        // UseBT and SellBT are plain images; no handler is bound to them here.
        Txt("QualityText", info.transform);
        Txt("DescText", info.transform);
        Txt("GoldText", info.transform);
        Img("UseBT", info.transform);
        Img("SellBT", info.transform);
        ItemCell("Item", Ui("Templates", t).transform, false);
        return script;
    }

    static EquipmentWd BuildEquipmentWd(Transform windows)
    {
        GameObject wd = Ui("EquipmentWd", windows, false);
        EquipmentWd script = Add<EquipmentWd>(wd);
        Add<DataAdapter>(wd);
        Transform t = wd.transform;
        Img("Mask", t);
        Btn("CloseBT", t, script.CloseWindow);
        // LevelText sits on the window itself, outside the property page.
        Txt("LevelText", t);
        // Six slots, each with a visible <slot>Sample and a hidden <slot>Icon (for example
        // WeaponSample and WeaponIcon), so every slot starts in its empty look.
        foreach (string slot in new[] { "Weapon", "Armour", "Helmet", "Pant", "Ring", "Necklace" })
        {
            GameObject go = Img(slot, t).gameObject;
            Img(slot + "Sample", go.transform);
            Img(slot + "Icon", go.transform, false);
        }
        GameObject page = Ui("PropertyPage", t);
        Add<DataAdapter>(page);
        foreach (string name in new[] { "LifeText", "LifeGrowText", "PAText", "PAGrowText", "MAText", "MAGrowText", "PDText", "PDGrowText", "MDText", "MDGrowText" })
            Txt(name, page.transform);

        GameObject bag = Ui("EquipmentBag", t, false);
        Add<DataAdapter>(bag);
        Img("BagMask", bag.transform);
        GameObject bagBG = Ui("EquipmentBagBG", bag.transform);
        Add<ScrollRect>(bagBG);
        Ui("LayOutGroup", bagBG.transform);
        // The bag's cell adds WearBT and UnWearBT as buttons with no handler bound here.
        GameObject equipment = ItemCell("Equipment", Ui("Templates", bag.transform).transform, false);
        Btn("WearBT", equipment.transform);
        Btn("UnWearBT", equipment.transform);
        return script;
    }

    static SkillWd BuildSkillWd(Transform windows)
    {
        GameObject wd = Ui("SkillWd", windows, false);
        SkillWd script = Add<SkillWd>(wd);
        Add<DataAdapter>(wd);
        Add<SpriteAtlas>(wd);
        Transform t = wd.transform;
        Img("Mask", t);
        Btn("CloseBT", t, script.CloseWd);
        Txt("SkillPointText", t);
        Ui("SkillLayout", t);
        // The skill template sits hidden under Templates, beside the empty SkillLayout; the window
        // has its own SpriteAtlas.
        GameObject skill = Ui("Skill", Ui("Templates", t).transform, false);
        Add<DataAdapter>(skill);
        Img("SkillIcon", skill.transform);
        Txt("SkillNameText", skill.transform);
        Txt("SkillLevelText", skill.transform);
        Txt("DescText", skill.transform);
        Img("AddBG", skill.transform);
        return script;
    }

    // ---- chapter themes ----

    static HammerWd BuildHammerWd(Transform windows)
    {
        GameObject wd = Ui("HammerWd", windows, false);
        HammerWd script = Add<HammerWd>(wd);
        Add<DataAdapter>(wd);
        Transform t = wd.transform;
        Img("Mask", t);
        // Only CloseBT is bound here; the repair and upgrade buttons are plain images.
        Btn("CloseBT", t, script.CloseWd);
        Txt("TitleText", t, "蛮锤");
        Txt("PartText", t);

        // The repair view is active and the strengthen view hidden, so the window opens on repair.
        GameObject repair = Ui("RepairWd", t);
        Txt("RepairDescText", repair.transform);
        Sld("RepairProgress", repair.transform);
        Txt("RepairProgrssText", repair.transform);
        GameObject repairBT = Img("RepairBT", repair.transform).gameObject;
        Txt("RepairBTText", repairBT.transform);

        GameObject strengthen = Ui("StrengthenWd", t, false);
        Transform s = strengthen.transform;
        Txt("StrengthenDescText", s);
        Txt("LevelText", s, "Lv.1");
        Sld("StrengthenProgress", s);
        Txt("StrengthenProgrssText", s);
        Img("DetailBT", s);
        GameObject up1 = Img("UpgradeBT1", s).gameObject;
        Txt("UpgradeBTText1", up1.transform);
        GameObject up2 = Img("UpgradeBT2", s).gameObject;
        Txt("UpgradeBTText2", up2.transform);
        // Covers the strengthening until the golem is placed (EventID.BuildHammer).
        Img("LockBG", s);
        return script;
    }

    static SacrificeWd BuildSacrificeWd(Transform windows)
    {
        GameObject wd = Ui("SacrificeWd", windows, false);
        SacrificeWd script = Add<SacrificeWd>(wd);
        Add<DataAdapter>(wd);
        Transform t = wd.transform;
        Img("Mask", t);
        Img("CloseBT", t);
        // Three grids, each with a hidden Icon and PutOutBT, so all three start empty; ResultWd
        // and ItemBag start hidden.
        foreach (string grid in new[] { "Grid1", "Grid2", "Grid3" })
        {
            GameObject go = Img(grid, t).gameObject;
            Img("Icon", go.transform, false);
            Img("PutOutBT", go.transform, false);
        }
        Img("SacrificeBT", t);

        GameObject result = Ui("ResultWd", t, false);
        // The result cell is created active (true), but its ResultWd is hidden.
        ItemCell("ResultItem", result.transform, true);
        Img("GetRewardBT", result.transform);

        GameObject bag = Ui("ItemBag", t, false);
        Img("BagMask", bag.transform);
        GameObject bagBG = Ui("ItemBagBG", bag.transform);
        Add<ScrollRect>(bagBG);
        Ui("LayOutGroup", bagBG.transform);
        // The bag's cell template also gets a PutInBT image.
        ItemCell("Item", Ui("Templates", bag.transform).transform, false, "PutInBT");
        return script;
    }

    // ---- events, shop, tavern, blessings, rewards ----

    static void BuildEventWd(Transform windows, out ShopWd shopWd, out TavernWd tavernWd)
    {
        // Created active, unlike the other windows, while its select and grace panels start
        // hidden.
        GameObject wd = Ui("EventWd", windows);
        Add<EventWd>(wd);
        Add<DataAdapter>(wd);
        Transform t = wd.transform;

        // SelectEventWd comes first: EventWd takes the first "EventSample" (TavernWd holds another).
        GameObject select = Ui("SelectEventWd", t, false);
        Ui("EventLayout", select.transform);
        // The sample is hidden; ComfirmBT keeps its spelling, since names are matched as strings.
        GameObject eventSample = Ui("EventSample", select.transform, false);
        Add<DataAdapter>(eventSample);
        Transform e = eventSample.transform;
        Txt("TitleText", e);
        Txt("TypeText", e);
        Txt("EventDesc", e);
        Txt("DropDesc", e);
        Ui("LayOutGroup", e);
        ItemCell("Item", e, false);
        Img("ComfirmBT", e);

        // The grace sample mirrors the event sample, without TypeText and DropDesc.
        GameObject grace = Ui("GraceWd", t, false);
        Ui("GraceLayout", grace.transform);
        GameObject graceSample = Ui("GraceSample", grace.transform, false);
        Add<DataAdapter>(graceSample);
        Transform g = graceSample.transform;
        Txt("TitleText", g);
        Txt("EventDesc", g);
        Ui("LayOutGroup", g);
        ItemCell("Item", g, false);
        Img("ComfirmBT", g);

        // Shop and tavern are children of EventWd, after SelectEventWd and GraceWd.
        shopWd = BuildShopWd(t);
        tavernWd = BuildTavernWd(t);
    }

    static ShopWd BuildShopWd(Transform parent)
    {
        GameObject wd = Ui("ShopWd", parent, false);
        ShopWd script = Add<ShopWd>(wd);
        Add<DataAdapter>(wd);
        Transform t = wd.transform;
        Img("Mask", t);
        Btn("CloseBT", t, script.CloseWd);
        Ui("LayOutGroup", t);
        // The shop cell shows GoldIcon; TechIcon and Soldout start hidden.
        GameObject item = ItemCell("Item", Ui("Templates", t).transform, false, "BuyBT", "GoldIcon");
        Txt("GoldText", item.transform);
        Img("TechIcon", item.transform, false);
        Img("Soldout", item.transform, false);
        return script;
    }

    static TavernWd BuildTavernWd(Transform parent)
    {
        GameObject wd = Ui("TavernWd", parent, false);
        TavernWd script = Add<TavernWd>(wd);
        Add<DataAdapter>(wd);
        Transform t = wd.transform;
        Img("Mask", t);
        Btn("CloseBT", t, script.CloseWd);
        Ui("LayOutGroup", t);
        GameObject item = ItemCell("Item", Ui("Templates", t).transform, false, "BuyBT");
        Txt("GoldText", item.transform);
        Img("Soldout", item.transform, false);
        // EventBT1 to EventBT3 each hold the matching CostText1 to CostText3; LockBG starts
        // hidden.
        for (int i = 1; i <= 3; i++)
        {
            GameObject bt = Img("EventBT" + i, t).gameObject;
            Txt("CostText" + i, bt.transform);
        }
        Img("LockBG", t, false);
        // This second EventSample adds a GiveUpBT and has no item group.
        GameObject eventSample = Ui("EventSample", t, false);
        Add<DataAdapter>(eventSample);
        Transform e = eventSample.transform;
        Txt("TitleText", e);
        Txt("TypeText", e);
        Txt("EventDesc", e);
        Txt("DropDesc", e);
        Img("ComfirmBT", e);
        Img("GiveUpBT", e);
        return script;
    }

    static void BuildRewardWd(Transform windows)
    {
        GameObject wd = Ui("RewardWd", windows, false);
        RewardWd script = Add<RewardWd>(wd);
        Add<DataAdapter>(wd);
        Transform t = wd.transform;
        // The reward list is a ScrollRect holding LayOutGroup; the item template sits hidden under
        // Templates.
        GameObject bg = Ui("ItemBG", t);
        Add<ScrollRect>(bg);
        Ui("LayOutGroup", bg.transform);
        ItemCell("Item", Ui("Templates", t).transform, false);
        // ConfirmBT is bound to CloseWindow on this RewardWd.
        Btn("ConfirmBT", t, script.CloseWindow);
    }

    // ---- shared panels ----

    static void BuildItemTips(Transform ui)
    {
        GameObject tips = Ui("ItemTips", ui, false);
        Add<DataAdapter>(tips);
        // The item icons' atlas (UIMgr.ItemSprite).
        Add<SpriteAtlas>(tips);
        Img("Icon", tips.transform);
        Txt("TitleText", tips.transform);
        Txt("QualityText", tips.transform);
        Txt("ItemDescText", tips.transform);
    }

    static void BuildFaildWd(Transform ui, UIMgr uiMgr)
    {
        // Hidden at load; it holds Stone, Magic and Crystal texts, the same three as the city's
        // resource bar, and ReturnBT is bound to the UIMgr built in Build.
        GameObject wd = Ui("FaildWd", ui, false);
        Add<DataAdapter>(wd);
        Transform t = wd.transform;
        Txt("TitleText", t);
        Txt("StoneText", t);
        Txt("MagicText", t);
        Txt("CrystalText", t);
        Txt("DescText", t);
        Btn("ReturnBT", t, uiMgr.QuitGame);
    }

    static void BuildMessageMgr(Transform ui)
    {
        GameObject mgr = Ui("MessageMgr", ui);
        // MessageMgr is added before its adapter and atlas here, the reverse of the city scene;
        // RemindWd holds the icon and both texts and starts hidden.
        MessageMgr script = Add<MessageMgr>(mgr);
        Add<DataAdapter>(mgr);
        // The chapter icons' atlas.
        Add<SpriteAtlas>(mgr);
        Transform t = mgr.transform;
        // Layout starts hidden and empty; Content, the tip line, is an image here and a plain
        // object in the city scene.
        Ui("Layout", t, false);
        // The tip line MessageMgr clones into Layout.
        GameObject content = Img("Content", t, false).gameObject;
        Txt("MessageText", content.transform);
        GameObject remind = Ui("RemindWd", t, false);
        Img("Icon", remind.transform);
        Txt("TitleText", remind.transform);
        Txt("RemindText", remind.transform);
        Btn("CloseBT", remind.transform, script.CloseRemindWd);
    }

    // The developer console, as in the city: a number typed in its InputField, then a button.
    static void BuildGM(Transform ui)
    {
        GameObject go = Ui("GM", ui);
        // The same tree as the city's GM console: only GMBT starts visible, and every button binds
        // to the one GM instance added here.
        GM gm = Add<GM>(go);
        Add<DataAdapter>(go);
        Transform t = go.transform;
        Btn("GMBT", t, gm.OpenGM);
        Btn("CityBT", t, gm.CityGM, false);
        Btn("ExploreBT", t, gm.ExploreGM, false);
        Input("InputField", t, false);
        Transform city = Ui("CityGM", t, false).transform;
        Btn("AddCrystal", city, gm.AddCrystal);
        Btn("AddStone", city, gm.AddStone);
        Btn("AddMagic", city, gm.AddMagic);
        Btn("AddVitality", city, gm.AddVitality);
        Btn("AddTower", city, gm.AddTower);
        Btn("SaveData", city, gm.SaveData);
        Btn("ClearData", city, gm.ClearData);
        Btn("GetAchievementPoint", city, gm.GetAchievementPoint);
        Btn("FinishChapter", city, gm.FinishChapter);
        Btn("GetAll", city, gm.GetAll);
        Transform explore = Ui("ExploreGM", t, false).transform;
        Btn("AddGold", explore, gm.AddGold);
        Btn("AddTech", explore, gm.AddTech);
        Btn("AddParts", explore, gm.AddParts);
        Btn("AddExp", explore, gm.AddExp);
        Btn("AddItem", explore, gm.AddItem);
        Btn("AddEvent", explore, gm.AddEvent);
        Btn("AddMonster", explore, gm.AddMonster);
        Btn("Wudi", explore, gm.Wudi);
        Btn("ChangeRound", explore, gm.ChangeRound);
        Btn("AddGrace", explore, gm.AddGrace);
        Btn("UnlockArray", explore, gm.UnlockArray);
        Btn("UnlockDevice", explore, gm.UnlockDevice);
    }
}
