/// <summary>
/// A RequestPack paging the friend list through integer offset, limit and followed.
/// </summary>
public class FriendListRequestParam : RequestPack
{

	public FriendListRequestParam() : base()
	{
	}

	public int offset { get ; set ; }
	public int limit { get ; set ; }
	public int followed { get ; set ; }
}
