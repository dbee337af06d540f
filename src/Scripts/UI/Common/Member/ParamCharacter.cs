/// <summary>
/// 合成画面に表示するキャラクターのパラメータ
/// </summary>
public class ParamCharacter
{
    /// <summary>
    /// name stays null and both stats 0 until assigned.
    /// </summary>
    public string name { get; set; }
    public int attack { get; set; }
    public int recovery { get; set; }
}
