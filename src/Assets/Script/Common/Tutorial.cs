/// <summary>
/// チュートリアル
/// </summary>
namespace Tutorial
{
}
