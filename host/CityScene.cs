// host/: stand-in for the Unity player — the "City" scene: the objects, names, components, tags, active states
// and inspector wiring that the city scripts (CityUI, CityResourceTips, CityBuildingWd, CityExploreWd, CityHeroWd,
// CityTowerWd, MessageMgr, GM) look up. No layout, no art.
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Build is the only public member; each private builder hangs one page or panel under the canvas,
/// and the order of its calls sets the sibling order under UI.
/// </summary>
public static class CityScene
{
    // The table's towers, by classID: the roster icons are named after them (CityTowerWd matches by name).
    static readonly int[] s_TowerIDs = { 1, 3, 5, 7, 9, 11, 13, 15 };

    // Everything hangs under the canvas "UI", whose CityUI wakes first and runs Global.Init. The game opens on
    // the Explore page: CityExploreWd must be awake before the Tower page opens (it owns the tower atlas
    // CityTowerWd reads), so Explore is the page that is active at load.
    public static void Build()
    {
        GameObject ui = Ui("UI");
        CityUI cityUI = Add<CityUI>(ui);
        // The canvas gets a DataAdapter of its own beside CityUI; most panels below carry one as
        // well.
        Add<DataAdapter>(ui);

        // The pages are all built before the toggles, so every page object exists by the time the
        // toggle group is made.
        BuildResource(ui.transform);
        BuildCityPage(ui.transform);
        BuildExplorePage(ui.transform);
        BuildHeroPage(ui.transform);
        BuildTowerPage(ui.transform);

        // The page toggles, each inspector-wired to CityUI.ChangeToggle.
        GameObject toggles = Ui("Toggles", ui.transform);
        // The four toggles share one ToggleGroup, so turning one on turns the others off.
        ToggleGroup group = Add<ToggleGroup>(toggles);
        // ExploreTg alone starts on, matching Explore as the one page created active; each handler
        // drops the isOn value, so ChangeToggle gets no hint of which toggle changed and has to
        // read the toggles itself.
        Tg("CityTg", toggles.transform, group, false, on => cityUI.ChangeToggle());
        Tg("ExploreTg", toggles.transform, group, true, on => cityUI.ChangeToggle());
        Tg("HeroTg", toggles.transform, group, false, on => cityUI.ChangeToggle());
        Tg("TowerTg", toggles.transform, group, false, on => cityUI.ChangeToggle());

        // MessageMgr and the GM console come last, after the pages and toggles among UI's
        // children; the roots these two builders return go unused here.
        BuildMessageMgr(ui.transform);
        BuildGM(ui.transform);
    }

    // The resource bar (hidden on the Explore page, where the game opens).
    static void BuildResource(Transform parent)
    {
        // CityResourceTips and its DataAdapter share the object that holds the three resource
        // texts.
        GameObject resource = Ui("Resource", parent, false);
        Add<CityResourceTips>(resource);
        Add<DataAdapter>(resource);
        Txt("StoneText", resource.transform);
        Txt("MagicText", resource.transform);
        Txt("CrystalText", resource.transform);
    }

    // A help window: DataAdapter with Mask and CloseBT (the scripts add their pointer handlers).
    static GameObject HelpWd(Transform parent, string name = "HelpWd")
    {
        // The window and everything in it starts hidden; Explore calls this twice, the second time
        // as GameExplainWd, so the two windows differ only by name.
        GameObject wd = Ui(name, parent, false);
        Add<DataAdapter>(wd);
        Img("Mask", wd.transform);
        Img("CloseBT", wd.transform);
        return wd;
    }

    /// <summary>
    /// A sprite with no image, only a name; building icons get 1 to 11 and tower icons their
    /// classID, the same text as the tower object's own name.
    /// </summary>
    static Sprite Named(string name)
    {
        Sprite sprite = new Sprite();
        sprite.name = name;
        return sprite;
    }

    // City page: the 11 buildings (tag BuildingObj, in CityBuildingInfo order 1-11), the info and help windows.
    static void BuildCityPage(Transform parent)
    {
        // Hidden at load, like every page except Explore.
        GameObject page = Ui("City", parent, false);
        Add<CityBuildingWd>(page);
        Add<DataAdapter>(page);

        GameObject scroll = Ui("ScrollRect", page.transform);
        // ScrollRect.content has to point at the scrolled child for the scroll view to move it.
        ScrollRect scrollRect = Add<ScrollRect>(scroll);
        GameObject content = Ui("Content", scroll.transform);
        // The buildings go under Content, the scrolled child, not under the ScrollRect object
        // itself.
        scrollRect.content = content.transform as RectTransform;
        // Building1 to Building11, each an image tagged BuildingObj, with an Icon whose sprite is
        // named 1 to 11 and two texts.
        for (int i = 1; i <= 11; i++)
        {
            GameObject building = SetTag(Img("Building" + i, content.transform).gameObject, "BuildingObj");
            Img("Icon", building.transform).sprite = Named(i.ToString());
            Txt("NameText", building.transform);
            Txt("LevelText", building.transform);
        }

        // Each page pairs a HelpBT with a hidden window built by HelpWd.
        Btn("HelpBT", page.transform);
        HelpWd(page.transform);

        // The info window opens in its upgrade layout: LevelChange, EffectChange and Need are
        // active, and FullLevel with its two texts is created hidden.
        GameObject info = Ui("BuildingInfoWd", page.transform, false);
        Add<DataAdapter>(info);
        Img("Mask", info.transform);
        Img("CloseBT", info.transform);
        Txt("NameText", info.transform);
        Img("Icon", info.transform);
        Txt("DescText", info.transform);
        Img("BuildButton", info.transform);
        Txt("StoneText", info.transform);
        GameObject levelChange = Ui("LevelChange", info.transform);
        Txt("LevelText1", levelChange.transform);
        Txt("LevelText2", levelChange.transform);
        GameObject effectChange = Ui("EffectChange", info.transform);
        Txt("EffectText1", effectChange.transform);
        Txt("EffectText2", effectChange.transform);
        GameObject need = Ui("Need", info.transform);
        Txt("NeedText", need.transform);
        GameObject fullLevel = Ui("FullLevel", info.transform, false);
        Txt("FullEffectText", fullLevel.transform);
        Txt("FullLevelText", fullLevel.transform);
    }

    // A chapter theme button: Icon, Text and OrderText (CityExploreWd recolours them once the theme unlocks).
    static void ThemeBT(string name, Transform parent, string caption)
    {
        // The theme button itself is an image; its Icon starts dimmed to 0.4 on each colour
        // channel, with alpha 1.
        GameObject bt = Img(name, parent).gameObject;
        Img("Icon", bt.transform).color = new Color(0.4f, 0.4f, 0.4f);
        Txt("Text", bt.transform, caption);
        Txt("OrderText", bt.transform);
    }

    // Explore page: stamina, the three themes, and the chapter, depart and achievement windows.
    static void BuildExplorePage(Transform parent)
    {
        // Created active (no third argument), unlike the other three pages; this page and its
        // ExploreWd each carry their own SpriteAtlas.
        GameObject page = Ui("Explore", parent);
        Add<CityExploreWd>(page);
        Add<DataAdapter>(page);
        Add<SpriteAtlas>(page);

        Txt("VitalityText", page.transform);
        ThemeBT("PracticeBT", page.transform, "Practice");
        ThemeBT("HammerBT", page.transform, "Hammer");
        ThemeBT("SacrificeBT", page.transform, "Sacrifice");
        Btn("HelpBT", page.transform);
        Btn("ExplainBT", page.transform);
        HelpWd(page.transform);
        HelpWd(page.transform, "GameExplainWd");

        // The chapter window: four entries, Enter1 to Enter4, each with name and description
        // texts, and a LockBG group that starts hidden.
        GameObject explore = Ui("ExploreWd", page.transform, false);
        Add<DataAdapter>(explore);
        Add<SpriteAtlas>(explore);
        Img("ExploreMask", explore.transform);
        Img("ExploreCloseBT", explore.transform);
        Txt("ExploreTitleText", explore.transform);
        Img("Icon", explore.transform);
        for (int i = 1; i <= 4; i++)
        {
            GameObject enter = Img("Enter" + i, explore.transform).gameObject;
            Txt("NameText", enter.transform);
            Txt("DescText", enter.transform);
        }
        GameObject achievementBT = Img("AchievementBT", explore.transform).gameObject;
        Txt("AchievementBTText", achievementBT.transform);
        GameObject lockBG = Img("LockBG", explore.transform, false).gameObject;
        Txt("LockText", lockBG.transform);
        Txt("InfoText", lockBG.transform);

        // The depart window keeps ArrayLayout as an empty container and IconSample hidden beside
        // it.
        GameObject depart = Ui("DepartWd", page.transform, false);
        Add<DataAdapter>(depart);
        Img("DepartMask", depart.transform);
        Img("DepartCloseBT", depart.transform);
        Txt("DepartTitleText", depart.transform);
        Txt("StrengthText", depart.transform);
        Ui("ArrayLayout", depart.transform);
        Img("IconSample", depart.transform, false);
        Img("ArrayBT", depart.transform);
        Img("DepartBT", depart.transform);

        GameObject achievement = Ui("AchievementWd", page.transform, false);
        Add<DataAdapter>(achievement);
        Img("AchievementMask", achievement.transform);
        Img("AchievementCloseBT", achievement.transform);
        Txt("AchievementTitleText", achievement.transform);
        // Names such as ExploreProgrssText are matched as strings, so they stay exactly as
        // written.
        Txt("ExploreProgrssText", achievement.transform);
        Sld("ExploreProgress", achievement.transform);
        // Each reward is an image with an Icon image under it; Img returns the Image, and its
        // transform becomes the parent.
        foreach (string reward in new[] { "CrystalReward", "StrengthReward", "StoneReward", "MagicReward", "QuestionReward" })
            Img("Icon", Img(reward, achievement.transform).transform);
        Ui("LayoutGroup", achievement.transform);
        // A hidden sample item next to the empty LayoutGroup, with its description and progress
        // texts.
        GameObject item = Ui("AchievementItem", achievement.transform, false);
        Txt("DescText", item.transform);
        Txt("ProgressText", item.transform);
    }

    // Hero page: info, property and device pages switched by toggles wired to CityHeroWd.ChangePage.
    static void BuildHeroPage(Transform parent)
    {
        // Hidden at load; heroWd is kept so the page toggles below can call it.
        GameObject page = Ui("Hero", parent, false);
        CityHeroWd heroWd = Add<CityHeroWd>(page);
        Add<DataAdapter>(page);

        GameObject toggles = Ui("PageToggles", page.transform);
        // As on the canvas, one ToggleGroup keeps a single page toggle on at a time.
        ToggleGroup group = Add<ToggleGroup>(toggles);
        // InfoToggle starts on, matching InfoPage as the only one of the three pages created
        // active.
        Tg("InfoToggle", toggles.transform, group, true, on => heroWd.ChangePage());
        Tg("PropertyToggle", toggles.transform, group, false, on => heroWd.ChangePage());
        Tg("DeviceToggle", toggles.transform, group, false, on => heroWd.ChangePage());

        Btn("HelpBT", page.transform);
        HelpWd(page.transform);

        // InfoPage holds four skill images, Skill1 to Skill4, and a SkillWd that starts hidden.
        GameObject info = Ui("InfoPage", page.transform);
        Add<DataAdapter>(info);
        Txt("DescText", info.transform);
        for (int i = 1; i <= 4; i++)
            Img("Skill" + i, info.transform);
        GameObject skillWd = Ui("SkillWd", info.transform, false);
        Txt("SkillTitleText", skillWd.transform);
        Txt("SkillDescText", skillWd.transform);

        GameObject property = Ui("PropertyPage", page.transform, false);
        Add<DataAdapter>(property);
        // Ten texts in base and grow pairs, one pair per stat.
        foreach (string name in new[] { "LifeText", "LifeGrowText", "PAText", "PAGrowText", "MAText", "MAGrowText", "PDText", "PDGrowText", "MDText", "MDGrowText" })
            Txt(name, property.transform);

        // Device slots in deviceList order; a device below level 1 keeps its lock showing.
        GameObject device = Ui("DevicePage", page.transform, false);
        Add<DataAdapter>(device);
        // Four device items in the listed order; each starts in its locked look, with LevelText
        // and EnhanceBT hidden and LockMask and the Locked text showing.
        foreach (string name in new[] { "HPItem", "AttackItem", "HPGrowItem", "AttackGrowItem" })
        {
            GameObject item = Ui(name, device.transform);
            Add<DataAdapter>(item);
            Txt("TitleText", item.transform);
            Txt("LevelText", item.transform, "", false);
            Txt("EffectText", item.transform);
            GameObject enhance = Img("EnhanceBT", item.transform, false).gameObject;
            Txt("MagicText", enhance.transform);
            Img("LockMask", item.transform);
            Txt("LockText", item.transform, "Locked");
        }
    }

    // Tower page: the roster (tag TowerObj, named by classID), the lineup slots (tag GridObj), the choose
    // overlay, and the tower info window with pages wired to CityTowerWd.ChangePage.
    static void BuildTowerPage(Transform parent)
    {
        // Hidden at load; its scroll object is named Scrollrect, which differs in case from the
        // City page's ScrollRect.
        GameObject page = Ui("Tower", parent, false);
        CityTowerWd towerWd = Add<CityTowerWd>(page);
        Add<DataAdapter>(page);

        GameObject scroll = Ui("Scrollrect", page.transform);
        // Same pattern as the City page: the roster entries go under ListLayout, the ScrollRect's
        // content.
        ScrollRect scrollRect = Add<ScrollRect>(scroll);
        GameObject list = Ui("ListLayout", scroll.transform);
        scrollRect.content = list.transform as RectTransform;
        // Eight roster entries named 1, 3, 5 and so on up to 15, each tagged TowerObj, with an
        // IsInArray image that starts hidden.
        foreach (int id in s_TowerIDs)
        {
            GameObject tower = SetTag(Img(id.ToString(), list.transform).gameObject, "TowerObj");
            Img("Icon", tower.transform).sprite = Named(id.ToString());
            GameObject level = Ui("Level", tower.transform);
            Txt("Text", level.transform);
            Img("IsInArray", tower.transform, false);
        }

        // Lineup slots in order; slots 3-5 are locked until TowerEntityMgr.towerArrCount reaches them.
        GameObject grids = Ui("ArrayGrid", page.transform);
        // Grid1 to Grid5 are tagged GridObj; only Grid3 to Grid5 get a Lock child (i > 2), and
        // Grid1 and Grid2 have none.
        for (int i = 1; i <= 5; i++)
        {
            GameObject grid = SetTag(Img("Grid" + i, grids.transform).gameObject, "GridObj");
            Img("Icon", grid.transform);
            if (i > 2)
                Img("Lock", grid.transform);
        }

        // The choose overlay starts hidden, with its mask, centre icon, join button and info
        // button.
        GameObject choose = Ui("ChooseIcon", page.transform, false);
        Img("ChooseMask", choose.transform);
        Img("CenterIcon", choose.transform);
        GameObject join = Img("JoinBT", choose.transform).gameObject;
        Txt("Text", join.transform);
        Img("InfoBT", choose.transform);

        Btn("HelpBT", page.transform);
        HelpWd(page.transform);

        // The info window starts hidden; inside it BackBT is hidden and FinalText shows, while
        // InfoPage is active and PropertyPage hidden to match InfoToggle being on.
        GameObject info = Ui("TowerInfoWd", page.transform, false);
        Add<DataAdapter>(info);
        Img("Mask", info.transform);
        Img("CloseBT", info.transform);
        Txt("NameText", info.transform);
        Txt("LevelText", info.transform);
        GameObject upInfo = Ui("UpInfo", info.transform);
        Img("UpIcon", upInfo.transform);
        Img("CheckBT", upInfo.transform);
        Txt("FinalText", info.transform, "Final form");
        Img("BackBT", info.transform, false);
        GameObject toggles = Ui("PageToggles", info.transform);
        // The two info-window toggles share a group, and both call ChangePage.
        ToggleGroup group = Add<ToggleGroup>(toggles);
        Tg("InfoToggle", toggles.transform, group, true, on => towerWd.ChangePage());
        Tg("PropertyToggle", toggles.transform, group, false, on => towerWd.ChangePage());

        GameObject infoPage = Ui("InfoPage", info.transform);
        Add<DataAdapter>(infoPage);
        Img("Icon", infoPage.transform);
        Txt("RealNameText", infoPage.transform);
        Txt("DescText", infoPage.transform);
        Img("Skill1", infoPage.transform);
        Img("Skill2", infoPage.transform);
        // NoskillText gets the text No skill but starts hidden (fourth argument false).
        Txt("NoskillText", infoPage.transform, "No skill", false);
        GameObject skillWd = Ui("SkillWd", infoPage.transform, false);
        Txt("SkillTitleText", skillWd.transform);
        Txt("SkillDescText", skillWd.transform);
        foreach (string name in new[] { "CostText", "SpaceText", "PopText", "EnergyText" })
            Txt(name, infoPage.transform);

        GameObject propertyPage = Ui("PropertyPage", info.transform, false);
        Add<DataAdapter>(propertyPage);
        // LevelText2 sits on the page, while LevelText1 sits inside EnhanceBT next to its
        // CrystalText.
        foreach (string name in new[] { "DutyText", "LifeText", "PAText", "PDText", "MAText", "MDText", "ARText", "ASText", "RSText", "LevelText2" })
            Txt(name, propertyPage.transform);
        GameObject enhance = Img("EnhanceBT", propertyPage.transform).gameObject;
        Txt("CrystalText", enhance.transform);
        Txt("LevelText1", enhance.transform);
    }

    // The tip line and the reminder window (MessageMgr; its own SpriteAtlas gives the chapter icon).
    static GameObject BuildMessageMgr(Transform parent)
    {
        // The atlas and adapter are added before MessageMgr; Layout, Content and RemindWd all
        // start hidden.
        GameObject mgr = Ui("MessageMgr", parent);
        Add<SpriteAtlas>(mgr);
        Add<DataAdapter>(mgr);
        MessageMgr messageMgr = Add<MessageMgr>(mgr);
        Ui("Layout", mgr.transform, false);
        GameObject content = Ui("Content", mgr.transform, false);
        Txt("MessageText", content.transform);
        GameObject remind = Ui("RemindWd", mgr.transform, false);
        Txt("TitleText", remind.transform);
        Txt("RemindText", remind.transform);
        Img("Icon", remind.transform);
        // CloseBT is bound straight to CloseRemindWd on this same MessageMgr instance.
        Btn("CloseBT", remind.transform, messageMgr.CloseRemindWd);
        return mgr;
    }

    // The GM console: GMBT opens the menu (CityBT / ExploreBT), each opens its panel and the InputField;
    // every button is inspector-wired to the GM handler of the same name.
    static GameObject BuildGM(Transform parent)
    {
        // Only GMBT starts visible: the menu buttons, the InputField and both panels are created
        // hidden, and each Btn binds one method on the single GM added here.
        GameObject root = Ui("GM", parent);
        Add<DataAdapter>(root);
        GM gm = Add<GM>(root);
        Btn("GMBT", root.transform, gm.OpenGM);
        Btn("CityBT", root.transform, gm.CityGM, false);
        Btn("ExploreBT", root.transform, gm.ExploreGM, false);
        SceneKit.Input("InputField", root.transform, false);

        GameObject city = Ui("CityGM", root.transform, false);
        Btn("AddCrystal", city.transform, gm.AddCrystal);
        Btn("AddStone", city.transform, gm.AddStone);
        Btn("AddMagic", city.transform, gm.AddMagic);
        Btn("AddVitality", city.transform, gm.AddVitality);
        Btn("AddTower", city.transform, gm.AddTower);
        Btn("SaveData", city.transform, gm.SaveData);
        Btn("ClearData", city.transform, gm.ClearData);
        Btn("GetAchievementPoint", city.transform, gm.GetAchievementPoint);
        Btn("FinishChapter", city.transform, gm.FinishChapter);
        Btn("GetAll", city.transform, gm.GetAll);

        GameObject explore = Ui("ExploreGM", root.transform, false);
        Btn("AddGold", explore.transform, gm.AddGold);
        Btn("AddTech", explore.transform, gm.AddTech);
        Btn("AddParts", explore.transform, gm.AddParts);
        Btn("AddExp", explore.transform, gm.AddExp);
        Btn("AddItem", explore.transform, gm.AddItem);
        Btn("AddEvent", explore.transform, gm.AddEvent);
        Btn("AddMonster", explore.transform, gm.AddMonster);
        Btn("Wudi", explore.transform, gm.Wudi);
        Btn("ChangeRound", explore.transform, gm.ChangeRound);
        Btn("AddGrace", explore.transform, gm.AddGrace);
        Btn("UnlockArray", explore.transform, gm.UnlockArray);
        Btn("UnlockDevice", explore.transform, gm.UnlockDevice);
        return root;
    }
}
