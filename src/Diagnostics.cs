using System;
using UnityEngine;

/// <summary>
/// Checks and warnings that go to the Unity log; RaiseException stops the caller with an exception.
/// </summary>
public static class Diagnostics
{
    public static void Assert(bool condition)
    {
        if (!condition)
            Debug.LogError("Assertion failed.");
    }

    public static void LogWarning(string format, params object[] args)
    {
        Debug.LogWarning(string.Format(format, args));
    }

    public static void RaiseException(string format, params object[] args)
    {
        throw new Exception(string.Format(format, args));
    }
}
