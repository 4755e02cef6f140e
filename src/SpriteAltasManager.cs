/*
 * Loads the UIs/SpriteAtlas prefab once in Init and keeps its DataAdapter; Get finds a SpriteAtlas
 * component on it by name, so Init must come before any Get.
 */
using UnityEngine;

internal class SpriteAltasManager
{
    private static DataAdapter s_DataAdapter;

    public static void Init()
    {
        LoadingRequest request = ResourceManager.LoadSync("UIs/SpriteAtlas", null);
        GameObject rawObj = request.GetRawObject<GameObject>();
        s_DataAdapter = rawObj.GetComponent<DataAdapter>();
    }

    public static void Shutdown()
    {
        s_DataAdapter = null;
    }
    public static SpriteAtlas Get(string name)
    {
        return s_DataAdapter.FindComponent<SpriteAtlas>(name);
    }
}
