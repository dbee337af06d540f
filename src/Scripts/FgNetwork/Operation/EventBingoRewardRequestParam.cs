/// <summary>
/// A RequestPack whose only field of its own is the integer event_id.
/// </summary>
public class EventBingoRewardRequestParam : RequestPack
{

	public EventBingoRewardRequestParam() : base()
	{
	}

	public int event_id { get ; set ; }
}
