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

    public List<ItemCrl> sacrificeItemList = new List<ItemCrl>();
    public List<ItemCrl> putInItemList = new List<ItemCrl>();
    public ItemCrl resultItem;

    /// <summary>
    /// Fills sacrificeItemList with the bag items that can be offered.
    /// </summary>
    public void GetSacrificeItemList()
    {
        // TODO(issue "SacrificeMgr")
    }

    /// <summary>
    /// How many items are put in.
    /// </summary>
    public int GetSacrificeItemCount()
    {
        // TODO(issue "SacrificeMgr")
        return 0;
    }

    public void PutInItem(ItemCrl item)
    {
        // TODO(issue "SacrificeMgr")
    }

    public void PutOutItem(ItemCrl item)
    {
        // TODO(issue "SacrificeMgr")
    }

    /// <summary>
    /// Offers the items put in and sets resultItem.
    /// </summary>
    public void SacrificeItem()
    {
        // TODO(issue "SacrificeMgr")
    }
}
