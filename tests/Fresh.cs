using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Puts the process back to a new start: the stand-in's objects gone, Global.Init allowed to run
/// again, and PlayerPrefs in a file of the test's own.
/// </summary>
public static class Fresh
{
    static readonly string s_Prefs = Path.Combine(Path.GetTempPath(), "td-tests-" + Environment.ProcessId, "PlayerPrefs.json");

    /// <summary>A process start; the save survives unless wipeSave.</summary>
    public static void Process(bool wipeSave)
    {
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", s_Prefs);
        Engine.Reset();
        Global.random = null;
        GM.isNoSave = false;
        // A run's level and round type start over (GameMgr rolls the first wave before it resets them).
        GameMgr.ShutDown();
        if (wipeSave)
            PlayerPrefs.DeleteAll();
    }

    /// <summary>Plays typed commands as the host program does; returns what it printed (tips, reminders, log).</summary>
    public static string Play(params string[] commands)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            foreach (string command in commands)
                Program.Run(command);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }
}
