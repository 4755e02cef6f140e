/*
 * Runs frame-driven timers from one static list that Update walks each frame with that frame's
 * delta time. Start makes a repeating timer, while StartOnce and StartDisposable make timers that
 * stop themselves after a set number of calls. Each TimerObject stores its list position in Index,
 * which Stop, Suspend and Resume use to reach it directly. Stop keeps those positions correct by
 * moving the last timer into the freed slot. Init must run before any Start call.
 */
using System;
using System.Collections.Generic;

public class Timer
{
    public class TimerObject
    {
        public TimerObject(string name, int index, bool dispossable, float delayTime, float duration, int count, TimerCallback callback, object userData)
        {
            Diagnostics.Assert(delayTime >= 0 && duration >= 0 && count >= 0);

            this.Name = name;
            this.Index = index;
            this.IsSuspend = false;
            this.IsDispossed = false;
            this.IsDispossable = dispossable;
            // The first callback comes after delay plus one duration: delay 2 and duration 5 fire
            // at 7 seconds, then every 5.
            this.Time = duration + delayTime;
            this.Duration = duration;
            this.Count = count;
            this.Callback = callback;
            this.UserData = userData;
        }

        public string Name { get; set; }

        public int Index { get; set; }

        public bool IsSuspend { get; set; }

        public bool IsDispossed { get; set; }

        public bool IsDispossable { get; set; }

        public float Time { get; set; }

        public float Duration { get; set; }

        public int Count { get; set; }

        public TimerCallback Callback { get; set; }

        public object UserData { get; set; }
    }

    /// <summary>
    /// 定时器回调
    /// </summary>
    /// <param name="userData">用户数据</param>
    public delegate void TimerCallback(object userData);

    private static List<TimerObject> s_TimerObs;


    public static void Init()
    {
        s_TimerObs = new List<TimerObject>();
    }

    public static void Shutdown()
    {
        if (s_TimerObs == null)
            return;

        // Each timer still in the list at shutdown is logged by name as not disposed.
        for (int i = 0; i < s_TimerObs.Count; ++i)
        {
            UnityEngine.Debug.LogErrorFormat("Timer({0}) not disposed!", s_TimerObs[i].Name);
        }
        Diagnostics.Assert(s_TimerObs.Count == 0);
        s_TimerObs = null;
    }

    /// <summary>
    /// 每帧刷新定时器
    /// </summary>
    /// <param name="deltaTime"></param>
    public static void Update(float deltaTime)
    {
        if (s_TimerObs == null)
            return;

        for (int i = 0; i < s_TimerObs.Count; ++i)
        {
            TimerObject timer = s_TimerObs[i];
            if (timer.IsSuspend)
                continue;

            timer.Time -= deltaTime;
            // The loop catches up when a frame is longer than the period. With Time 0.5, period
            // 0.5 and deltaTime 1.2, the callback runs at -0.7 and again at -0.2, and Time ends at
            // 0.3. A repeating timer needs a positive duration for this loop to end.
            while (timer.Time <= 0)
            {
                timer.Callback(timer.UserData);
                if (timer.IsDispossable)
                {
                    // Count 0 still gives one call, since the first decrement already drops it
                    // below one.
                    if (--timer.Count <= 0)
                    {
                        Stop(timer);
                        break;
                    }
                }

                timer.Time += timer.Duration;
            }
        }
    }

    /// <summary>
    /// 启动定时器
    /// </summary>
    /// <param name="name"></param>
    /// <param name="delayTime"></param>
    /// <param name="duration"></param>
    /// <param name="callback"></param>
    /// <param name="userData"></param>
    /// <returns></returns>
    public static TimerObject Start(string name, float delayTime, float duration, TimerCallback callback, object userData = null)
    {
        // The new timer's Index is the list count before Add, which is the slot it lands in.
        TimerObject timer = new TimerObject(name, s_TimerObs.Count, false, delayTime, duration, 0, callback, userData);
        s_TimerObs.Add(timer);
        return timer;
    }

    /// <summary>
    /// 启动单次响应定时器
    /// </summary>
    /// <param name="name"></param>
    /// <param name="delayTime"></param>
    /// <param name="callback"></param>
    /// <param name="userData"></param>
    /// <returns></returns>
    public static TimerObject StartOnce(string name, float delayTime, TimerCallback callback, object userData = null)
    {
        // Count 1 with duration 0 makes a single call once the delay has passed.
        TimerObject timer = new TimerObject(name, s_TimerObs.Count, true, delayTime, 0, 1, callback, userData);
        s_TimerObs.Add(timer);
        return timer;
    }

    /// <summary>
    /// 启动一次性定时器
    /// </summary>
    /// <param name="name"></param>
    /// <param name="delayTime"></param>
    /// <param name="duration"></param>
    /// <param name="count"></param>
    /// <param name="callback"></param>
    /// <param name="userData"></param>
    /// <returns></returns>
    public static TimerObject StartDisposable(string name, float delayTime, float duration, int count, TimerCallback callback, object userData = null)
    {
        TimerObject timer = new TimerObject(name, s_TimerObs.Count, true, delayTime, duration, count, callback, userData);
        s_TimerObs.Add(timer);
        return timer;
    }

    /// <summary>
    /// 销毁定时器
    /// </summary>
    /// <param name="timer"></param>
    public static void Stop(TimerObject timer)
    {
        if (timer == null)
            return;

        if (timer.IsDispossed)
        {
            Diagnostics.LogWarning("Destroy timer({0}) was failed when it is dispossed.", timer.Name);
            return;
        }

        // Swap-remove: stopping A in [A, B, C] sets C.Index to 0, puts C in slot 0 and removes the
        // tail, leaving [C, B] in constant time.
        int index = timer.Index;
        Diagnostics.Assert(object.ReferenceEquals(s_TimerObs[index], timer));

        int timerCount = s_TimerObs.Count;
        s_TimerObs[timerCount - 1].Index = index;
        s_TimerObs[index] = s_TimerObs[timerCount - 1];
        s_TimerObs.RemoveAt(timerCount - 1);
        timer.IsDispossed = true;
    }

    /// <summary>
    /// 挂起
    /// </summary>
    /// <param name="timer"></param>
    public static void Suspend(TimerObject timer)
    {
        if (timer.IsDispossed)
        {
            Diagnostics.LogWarning("Suspend timer({0}) was failed when it is dispossed.", timer.Name);
            return;
        }

        Diagnostics.Assert(object.ReferenceEquals(s_TimerObs[timer.Index], timer));
        // A suspended timer keeps its remaining Time, because Update skips it without subtracting,
        // so Resume picks up where it stopped.
        timer.IsSuspend = true;
    }

    /// <summary>
    /// 恢复挂起状态
    /// </summary>
    /// <param name="timer"></param>
    public static void Resume(TimerObject timer)
    {
        if (timer.IsDispossed)
        {
            Diagnostics.LogWarning("Resume timer({0}) was failed when it is dispossed.", timer.Name);
            return;
        }

        Diagnostics.Assert(object.ReferenceEquals(s_TimerObs[timer.Index], timer));
        timer.IsSuspend = false;
    }
}
