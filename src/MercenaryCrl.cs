/*
 * Pairs a building config with a count; the constructor only stores the two values.
 */
using UnityEngine;

public class MercenaryCrl
{
    public BuildingInfo buildingInfo;
    public int count;

    public MercenaryCrl(BuildingInfo _buildingInfo, int _count)
    {
        buildingInfo = _buildingInfo;
        count = _count;
    }
}
