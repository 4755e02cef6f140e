/// <summary>
/// Ids of the events sent through EventSystem. Count must stay last: it sizes the callback array.
/// </summary>
public enum EventID
{
    // Touch gestures, forwarded by EasyTouch.Send.
    ET_Touch,
    ET_TouchStart,
    ET_TouchEnd,
    ET_SimpleTap,
    ET_DoubleTap,
    ET_LongTapStart,
    ET_LongTap,
    ET_LongTapEnd,
    ET_DragStart,
    ET_Drag,
    ET_DragEnd,
    ET_Touch2Start,
    ET_Touch2,
    ET_Touch2End,
    ET_Pinch,
    ET_Twist,

    // Game events.
    BuildHammer,
    CreateBuilding,
    CreateMercenary,
    CreateShopItems,
    CreateTavern,
    MonsterToDie,
    OpenEventWd,
    OpenGraceWd,
    RefreshResourceTips,
    ToTowerPage,
    TowerToDie,

    Count,
}
