/*
 * Checks two things the start relies on: a seeded Random's ranges and no-repeat draws, and
 * DataAdapter's look-up of named descendants. Each test builds its own objects; the DataAdapter
 * test first resets the game with a wiped save.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Rules the start (C1) rests on: Random's ranges and draws, DataAdapter's look-up by name.
public class StartTests
{
    [Fact]
    public void RandomRangesExcludeMaxAndNoRepeatDrawsDistinct()
    {
        Random random = new Random(7);
        HashSet<int> seen = new HashSet<int>();
        for (int i = 0; i < 200; i++)
        {
            // Over 200 draws, every value stays in 0..2 and all three appear, so the maximum is
            // excluded.
            int value = random.Range(0, 3);
            Assert.InRange(value, 0, 2);
            seen.Add(value);
            Assert.InRange(random.Range(1.5f, 2f), 1.5f, 2f);
        }
        Assert.Equal(3, seen.Count);
        Assert.Equal(5, random.Range(5, 5));

        int[] pool = { 10, 20, 30, 40 };
        int[] drawn = random.NoRepeatRange(pool, 3);
        Assert.Equal(3, new HashSet<int>(drawn).Count);
        Assert.All(drawn, d => Assert.Contains(d, pool));
        // Asking for 9 from a pool of 4 returns the whole pool once each; sorting makes the check
        // ignore draw order.
        Assert.Equal(new[] { 10, 20, 30, 40 }, SortedCopy(random.NoRepeatRange(pool, 9)));
    }

    [Fact]
    public void DataAdapterFindsTheShallowestNamedDescendantActiveOrNot()
    {
        Fresh.Process(wipeSave: true);
        GameObject root = new GameObject("Window");
        DataAdapter adapter = root.AddComponent<DataAdapter>();
        GameObject deep = new GameObject("Panel");
        deep.transform.SetParent(root.transform);
        GameObject deepText = new GameObject("Title");
        deepText.transform.SetParent(deep.transform);
        // This Title is a direct child and is made inactive, yet it must win over the deeper Title
        // under Panel.
        GameObject shallow = new GameObject("Title");
        shallow.transform.SetParent(root.transform);
        shallow.AddComponent<UnityEngine.UI.Text>();
        shallow.SetActive(false);

        Assert.Same(shallow, adapter.FindGameObject("Title"));
        Assert.NotNull(adapter.FindComponent<UnityEngine.UI.Text>("Title"));
        Assert.Null(adapter.FindGameObject("Missing"));
        Assert.Null(adapter.FindComponent<UnityEngine.UI.Image>("Title"));
    }

    static int[] SortedCopy(int[] values)
    {
        int[] copy = (int[])values.Clone();
        System.Array.Sort(copy);
        return copy;
    }
}
