/// <summary>
/// Item quality, parsed by name from ItemInfo.quality.
/// </summary>
public enum ItemQuality
{
    white,
    green,
    blue,
    purple,
    orange,
}
