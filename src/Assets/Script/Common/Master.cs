/// <summary>
/// マスターデータ
/// </summary>
namespace Master
{
}
