/*
 * Pack copies every public instance property of the runtime type into a dictionary keyed by
 * property name, so subclasses only need to declare properties.
 */
using System.Collections;
using System.Reflection;

/// <summary>
/// APIリクエストパラメータの基底クラス
/// 公開プロパティをプロパティ名をキーとした辞書にまとめる
/// </summary>
public class RequestPack
{
	public RequestPack()
	{
	}

	public object Pack()
	{
		IDictionary dict = MasterData.Utility.NewDictionary;
		foreach (PropertyInfo pi in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
		{
			dict[pi.Name] = pi.GetValue(this, null);
		}
		return dict;
	}
}
