// host/: stand-in for the Unity player — registers the scenes "City" and "Main" and the prefabs with the engine stand-in.
using UnityEngine;

public static class HostContent
{
    public static void Register()
    {
        Engine.RegisterScene("City", CityScene.Build);
        Engine.RegisterScene("Main", MainScene.Build);
        Prefabs.Register();
    }
}
