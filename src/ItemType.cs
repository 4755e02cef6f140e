/// <summary>
/// Item kinds, parsed by name from ItemInfo.type: the six equipment slots, and available for items
/// that can be used from the bag. Every type string in ItemInfo must be a member.
/// </summary>
public enum ItemType
{
    weapon,
    armor,
    helmet,
    pant,
    ring,
    necklace,
    available,
}
