using System;
using System.Collections.Generic;

/// <summary>
/// The sacrifice altar of the Sacrifice chapter: the bag items that can be offered, those put in,
/// and the item the offering gives back.
/// </summary>
public class SacrificeMgr
{
    private static SacrificeMgr _instance;

    public static SacrificeMgr instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SacrificeMgr();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Copies of the offerable bag entries, each counting what is still free to put in.
    /// </summary>
    public List<ItemCrl> sacrificeItemList = new List<ItemCrl>();
    /// <summary>
    /// Copies on the altars, one entry per classID with its count. The bag entries are left alone:
    /// SacrificeWd removes the offered items from the bag after the offering.
    /// </summary>
    public List<ItemCrl> putInItemList = new List<ItemCrl>();
    public ItemCrl resultItem;

    /// <summary>
    /// Fills sacrificeItemList with the bag items that can be offered.
    /// </summary>
    public void GetSacrificeItemList()
    {
        // The window shows empty altars when it opens, so whatever was left on them goes back.
        putInItemList.Clear();
        RefreshSacrificeItemList();
    }

    /// <summary>
    /// How many items are put in.
    /// </summary>
    public int GetSacrificeItemCount()
    {
        int count = 0;
        for (int i = 0; i < putInItemList.Count; i++)
        {
            count += putInItemList[i].count;
        }
        return count;
    }

    /// <summary>
    /// Moves one of the item onto the altars. SacrificeWd refuses a fourth item before calling.
    /// </summary>
    public void PutInItem(ItemCrl item)
    {
        ItemCrl putIn = putInItemList.Find(x => x.itemInfo.classID == item.itemInfo.classID);
        if (putIn == null)
        {
            putInItemList.Add(new ItemCrl(item.itemInfo, 1));
        }
        else
        {
            putIn.count++;
        }
        RefreshSacrificeItemList();
    }

    /// <summary>
    /// Moves one of the item from the altars back to the offerable list.
    /// </summary>
    public void PutOutItem(ItemCrl item)
    {
        ItemCrl putIn = putInItemList.Find(x => x.itemInfo.classID == item.itemInfo.classID);
        putIn.count--;
        if (putIn.count < 1)
        {
            putInItemList.Remove(putIn);
        }
        RefreshSacrificeItemList();
    }

    /// <summary>
    /// Offers the items put in and sets resultItem.
    /// </summary>
    public void SacrificeItem()
    {
        // The result quality is the poorest offering's, one step up for each item beyond the
        // first. For example, three white items give a blue one.
        int lowest = (int)ItemQuality.orange;
        for (int i = 0; i < putInItemList.Count; i++)
        {
            lowest = Math.Min(lowest, GetQualityRank(putInItemList[i].itemInfo));
        }
        int quality = Math.Min(lowest + GetSacrificeItemCount() - 1, (int)ItemQuality.orange);

        resultItem = new ItemCrl(ConfigManager.GetItem(GetResultID(quality)), 1);

        // Every offered item counts once, as every use counts for UseItem.
        for (int i = 0; i < putInItemList.Count; i++)
        {
            for (int j = 0; j < putInItemList[i].count; j++)
            {
                AchievementMgr.instance.FinishProgress(AchievementCondition.Sacrifice, putInItemList[i].itemInfo.classID);
            }
        }
    }

    /// <summary>
    /// Rebuilds the offerable list from the bag: items of the chapter's item and equipment pools,
    /// less a worn copy and what is on the altars.
    /// </summary>
    private void RefreshSacrificeItemList()
    {
        sacrificeItemList.Clear();
        List<int> poolIDs = GetPoolIDs();
        for (int i = 0; i < ItemMgr.ItemList.Count; i++)
        {
            ItemCrl item = ItemMgr.ItemList[i];
            if (!poolIDs.Contains(item.itemInfo.classID)) continue;

            int count = item.count;
            if (item.isWearing)
            {
                count--;
            }
            ItemCrl putIn = putInItemList.Find(x => x.itemInfo.classID == item.itemInfo.classID);
            if (putIn != null)
            {
                count -= putIn.count;
            }
            if (count > 0)
            {
                sacrificeItemList.Add(new ItemCrl(item.itemInfo, count));
            }
        }
    }

    /// <summary>
    /// A random id of the chapter's pools with the given quality. When the pools hold none, the
    /// nearest quality below is taken, then the nearest above.
    /// </summary>
    private int GetResultID(int quality)
    {
        List<int> poolIDs = GetPoolIDs();
        for (int step = 0; step <= (int)ItemQuality.orange; step++)
        {
            List<int> ids = poolIDs.FindAll(x => GetQualityRank(ConfigManager.GetItem(x)) == quality - step);
            if (ids.Count == 0)
            {
                ids = poolIDs.FindAll(x => GetQualityRank(ConfigManager.GetItem(x)) == quality + step);
            }
            if (ids.Count > 0)
            {
                return ids[Global.random.Range(0, ids.Count)];
            }
        }
        return poolIDs[0];
    }

    /// <summary>
    /// The ids of the current chapter's item_* and equipment_* pools, each once.
    /// </summary>
    private List<int> GetPoolIDs()
    {
        ChapterInfo chapterInfo = Global.instance.currChapterEntity.chapterInfo;
        int[][] pools =
        {
            chapterInfo.item_low, chapterInfo.item_middle, chapterInfo.item_high,
            chapterInfo.equipment_low, chapterInfo.equipment_middle, chapterInfo.equipment_high,
        };
        List<int> ids = new List<int>();
        for (int i = 0; i < pools.Length; i++)
        {
            for (int j = 0; j < pools[i].Length; j++)
            {
                if (!ids.Contains(pools[i][j]))
                {
                    ids.Add(pools[i][j]);
                }
            }
        }
        return ids;
    }

    private static int GetQualityRank(ItemInfo itemInfo)
    {
        return (int)(ItemQuality)Enum.Parse(typeof(ItemQuality), itemInfo.quality);
    }
}
