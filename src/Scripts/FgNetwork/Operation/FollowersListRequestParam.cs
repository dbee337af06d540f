/// <summary>
/// A RequestPack paging the followers list through integer offset and limit fields.
/// </summary>
public class FollowersListRequestParam : RequestPack
{

	public FollowersListRequestParam() : base()
	{
	}

	public int offset { get ; set ; }
	public int limit { get ; set ; }
}
