/*
 * Unpack parses the JSON into m_Data with MiniJSON, and IsDict is true when the root is an object.
 */
using System.Collections;

/// <summary>
/// APIレスポンスの基底クラス
/// </summary>
public class ResponseUnpack
{
	protected object m_Data;

	public ResponseUnpack()
	{
	}

	public virtual void Unpack(string json)
	{
		m_Data = MiniJSON.Json.Deserialize(json);
	}

	public bool IsDict()
	{
		return m_Data is IDictionary;
	}
}
