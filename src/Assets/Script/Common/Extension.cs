// 拡張メソッド
namespace Extension
{
}
