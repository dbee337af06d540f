/// <summary>
/// A RequestPack whose only field of its own is the integer game_id.
/// </summary>
public class EventNextRewardPointRequestParam : RequestPack
{

	public EventNextRewardPointRequestParam() : base()
	{
	}

	public int game_id { get ; set ; }
}
