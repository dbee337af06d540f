namespace Base
{
	/// <summary>
	/// スキル・フォーミュラ等のロジッククラスの基底クラス
	/// </summary>
	public class Object
	{
	}
}
