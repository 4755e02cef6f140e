// host/: stand-in for the Unity player — the prefabs the scripts load from Resources: the units
// (Characters/), the effects (Effects/), the float text and the sprite atlases.
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static SceneKit;

public static class Prefabs
{
    // HeroInfo.icon of the towers and mercenaries (TowerCrl) and of the monsters (MonsterCrl).
    static readonly int[] s_TowerIcons = { 1, 3, 5, 7, 9, 11, 13, 15, 21, 23, 25, 26, 27, 29, 31, 33, 34 };
    static readonly int[] s_MonsterIcons = { 41, 43, 45, 47 };

    // SkillInfo.effect of every skill, and the effect ids named in src (level up, Star Power, emergencies,
    // Stone Skin, Commander's Kit).
    static readonly int[] s_EffectIds =
    {
        10028, 20009, 20033, 30001, 30002, 30003, 40001, 40002, 40003, 40004, 40005, 40006, 40007, 40008,
        40152, 50030, 90010, 91004, 91008,
    };

    public static void Register()
    {
        foreach (int icon in s_TowerIcons)
        {
            int i = icon;
            Engine.RegisterPrefab("Characters/Character_00" + i, () => Unit<TowerCrl>("Character_00" + i));
        }
        foreach (int icon in s_MonsterIcons)
        {
            int i = icon;
            Engine.RegisterPrefab("Characters/Character_00" + i, () => Unit<MonsterCrl>("Character_00" + i));
        }
        foreach (int id in s_EffectIds)
        {
            string name = string.Format("Effect_{0:D6}", id);
            Engine.RegisterPrefab("Effects/" + name, () => Effect(name));
        }
        Engine.RegisterPrefab("Demo/UI/Widget/FloatText", FloatText);
        Engine.RegisterPrefab("UIs/SpriteAtlas", SpriteAtlases);
    }

    static GameObject Unit<T>(string name) where T : HeroCrl
    {
        GameObject unit = SetLayer(Obj(name), "Model");
        Add<T>(unit);
        AddUnitParts(unit);
        return unit;
    }

    // What every unit (and the scene's commander) carries besides its HeroCrl: the nav agent (off while it
    // stands) and obstacle, the Animator AnimCrl drives, a collider on the Model layer, and the LifeBar
    // children LifeBar.cs finds.
    public static void AddUnitParts(GameObject unit)
    {
        Add<NavMeshAgent>(unit).enabled = false;
        Add<NavMeshObstacle>(unit);
        Add<Animator>(unit);
        BoxCollider collider = Add<BoxCollider>(unit);
        collider.center = new Vector3(0f, 1f, 0f);
        collider.size = new Vector3(1f, 2f, 1f);
        Transform lifeBar = At(Obj("LifeBar", unit.transform), 0f, 2.2f, 0f).transform;
        Slider slider = Sld("Slider", lifeBar);
        slider.value = 1f;
        Img("LifeImage", slider.transform);
        GameObject delta = Ui("DeltaPrefab", lifeBar, false);
        Txt("Text", delta.transform);
    }

    // Effect.Load instantiates this under its own empty object and takes that object's one child.
    static GameObject Effect(string name)
    {
        GameObject effect = Obj(name);
        Obj("Fx", effect.transform);
        return effect;
    }

    static GameObject FloatText()
    {
        GameObject floatText = Ui("FloatText");
        Text text = Txt("Text", floatText.transform);
        Add<Animator>(text.gameObject);
        return floatText;
    }

    // SpriteAltasManager's atlases, found by name under one DataAdapter: the same atlases the windows
    // carry (item, unit, skill and chapter icons). Blank sprites stand in for the icons.
    static GameObject SpriteAtlases()
    {
        GameObject root = Obj("SpriteAtlas");
        Add<DataAdapter>(root);
        foreach (string name in new[] { "ItemSprite", "BuildingSprite", "SkillSprite", "ExploreIconSprite", "TowerSprite" })
            Add<SpriteAtlas>(Obj(name, root.transform));
        return root;
    }
}
