/// <summary>
/// UIMgr imports this namespace; the game's enums themselves live in the global namespace.
/// </summary>
namespace GameEnums
{
}
