/// <summary>
/// ユーザーデータの定数
/// </summary>
namespace ConstantsUserData
{
}
