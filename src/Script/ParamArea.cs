/// <summary>
/// エリアのパラメーター
/// </summary>
public class ParamArea
{
}
