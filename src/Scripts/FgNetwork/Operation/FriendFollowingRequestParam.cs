/// <summary>
/// A RequestPack whose only field of its own is the integer follow_id.
/// </summary>
public class FriendFollowingRequestParam : RequestPack
{

	public FriendFollowingRequestParam() : base()
	{
	}

	public int follow_id { get ; set ; }
}
