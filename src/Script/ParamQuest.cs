/// <summary>
/// クエストのパラメーター
/// </summary>
public class ParamQuest
{
}
