// host/: stand-in for the Unity player — small helpers that build scene objects the way the editor would
// (names, parents, components, tags, layers, active states, inspector listeners).
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class SceneKit
{
    // A plain object under parent (a root when parent is null), keeping its local pose.
    public static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent, false);
        if (!active)
            go.SetActive(false);
        return go;
    }

    // A UI object: like Obj, with a RectTransform.
    public static GameObject Ui(string name, Transform parent = null, bool active = true)
    {
        GameObject go = Obj(name, parent, active);
        go.AddComponent<RectTransform>();
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component
    {
        return go.AddComponent<T>();
    }

    public static Text Txt(string name, Transform parent, string text = "", bool active = true)
    {
        Text t = Ui(name, parent, active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Image Img(string name, Transform parent, bool active = true)
    {
        return Ui(name, parent, active).AddComponent<Image>();
    }

    // A button with an Image; onClick is the inspector-wired handler, if any.
    public static Button Btn(string name, Transform parent, UnityAction onClick = null, bool active = true)
    {
        GameObject go = Ui(name, parent, active);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        if (onClick != null)
            button.onClick.AddListener(onClick);
        return button;
    }

    // A toggle in group (may be null), starting isOn (set before the group and the listener, so nothing fires);
    // onChange is the inspector-wired handler.
    public static Toggle Tg(string name, Transform parent, ToggleGroup group, bool isOn, UnityAction<bool> onChange = null, bool active = true)
    {
        GameObject go = Ui(name, parent, active);
        go.AddComponent<Image>();
        Toggle toggle = go.AddComponent<Toggle>();
        toggle.isOn = isOn;
        if (group != null)
            toggle.group = group;
        if (onChange != null)
            toggle.onValueChanged.AddListener(onChange);
        return toggle;
    }

    public static InputField Input(string name, Transform parent, bool active = true)
    {
        GameObject go = Ui(name, parent, active);
        go.AddComponent<Image>();
        return go.AddComponent<InputField>();
    }

    public static Slider Sld(string name, Transform parent, float min = 0f, float max = 1f, bool active = true)
    {
        Slider slider = Ui(name, parent, active).AddComponent<Slider>();
        slider.minValue = min;
        slider.maxValue = max;
        return slider;
    }

    public static GameObject SetTag(GameObject go, string tag)
    {
        go.tag = tag;
        return go;
    }

    // Sets the layer by name on the object and, if recursive, on all its children.
    public static GameObject SetLayer(GameObject go, string layerName, bool recursive = false)
    {
        go.layer = LayerMask.NameToLayer(layerName);
        if (recursive)
            foreach (Transform child in go.transform)
                SetLayer(child.gameObject, layerName, true);
        return go;
    }

    public static GameObject At(GameObject go, float x, float y, float z)
    {
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }
}
