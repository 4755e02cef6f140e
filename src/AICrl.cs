/*
 * Shared AI fields: a search timer handle and its interval.
 */
using UnityEngine;

public class AICrl
{
    /// <summary>
    /// Handle to the running search timer; null after CommanderAI.StopTimer.
    /// </summary>
    public Timer.TimerObject searchTimer;
    public float searchInternal = 0.5f;
}
