/// <summary>
/// 拡張メソッド
/// </summary>
namespace Extension
{
}
