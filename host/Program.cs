// host/: stand-in for the Unity player — the command loop.
public static class Program { public static void Main(string[] args) {} }
