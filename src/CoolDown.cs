using System.Collections.Generic;

/// <summary>
/// Seconds left before each named skill can be used again. UpdateTime counts them down to 0.
/// </summary>
public class CoolDown
{
    public Dictionary<string, float> coolDownDic = new Dictionary<string, float>();

    public void UpdateTime(float deltaTime)
    {
        // The keys are copied first because the dictionary is written while they are walked.
        List<string> keys = new List<string>(coolDownDic.Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            float time = coolDownDic[keys[i]] - deltaTime;
            coolDownDic[keys[i]] = time > 0 ? time : 0;
        }
    }

    public void SetCoolDown(string name, float time)
    {
        coolDownDic[name] = time;
    }

    /// <summary>
    /// Adds a new entry; the name must not be present yet.
    /// </summary>
    public void AddCoolDown(string name, float time)
    {
        coolDownDic.Add(name, time);
    }

    /// <summary>
    /// The seconds left, or 0 for a name that has no entry.
    /// </summary>
    public float GetCoolDown(string name)
    {
        float time;
        if (coolDownDic.TryGetValue(name, out time))
            return time;

        return 0;
    }
}
