/// <summary>
/// クラスの拡張
/// </summary>
namespace ClassExtender
{
}
