// host/: stand-in for the Unity player — placeholder for the prefabs (the Main helper replaces this file).
public static class Prefabs { public static void Register() {} }
