using System.Collections.Generic;

/// <summary>
/// Seeded random numbers for the game's rolls. Global.random holds the one instance.
/// </summary>
public class Random
{
    private System.Random m_Random;

    public Random(uint seed)
    {
        m_Random = new System.Random((int)seed);
    }

    /// <summary>
    /// min included, max excluded, as Unity's int Range; min when the range is empty.
    /// </summary>
    public int Range(int min, int max)
    {
        if (max <= min)
            return min;

        return m_Random.Next(min, max);
    }

    /// <summary>
    /// A float between min and max.
    /// </summary>
    public float Range(float min, float max)
    {
        return min + (float)m_Random.NextDouble() * (max - min);
    }

    /// <summary>
    /// Draws count elements of pool at distinct positions, in random order. When count is more
    /// than the pool holds, the whole pool comes back shuffled.
    /// </summary>
    public int[] NoRepeatRange(int[] pool, int count)
    {
        List<int> left = new List<int>(pool);
        if (count > left.Count)
            count = left.Count;

        int[] result = new int[count];
        for (int i = 0; i < count; i++)
        {
            int index = m_Random.Next(left.Count);
            result[i] = left[index];
            left.RemoveAt(index);
        }
        return result;
    }
}
