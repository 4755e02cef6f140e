// host/: stand-in for the Unity player — placeholder for the "Main" scene (the Main helper replaces this file).
public static class MainScene { public static void Build() {} }
