/// <summary>
/// ゲームデータの定義
/// </summary>
namespace GameDataEnum
{
}
