/// <summary>
/// Request parameters naming a target user id on top of RequestPack.
/// </summary>
public class PresentHeartRequestParam : RequestPack
{

	public PresentHeartRequestParam() : base()
	{
	}

	public int target_user_id { get ; set ; }
}
