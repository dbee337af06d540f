/// <summary>
/// APIごとのリクエスト/レスポンスパラメータを生成する
/// </summary>
public static class APIParamBuilder
{
	/// <summary>
	/// Returns a new T from its parameterless constructor for the caller to fill.
	/// </summary>
	public static T MakeRequestParam<T>(API api) where T : RequestPack, new()
	{
		return new T();
	}

	public static T MakeResponseParam<T>(API api) where T : ResponseUnpack, new()
	{
		return new T();
	}
}
