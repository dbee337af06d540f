/// <summary>
/// A RequestPack with a search name, and limit and offset as strings, not integers.
/// </summary>
public class FriendSearchRequestParam : RequestPack
{

	public FriendSearchRequestParam() : base()
	{
	}

	public string name { get ; set ; }
	public string limit { get ; set ; }
	public string offset { get ; set ; }
}
