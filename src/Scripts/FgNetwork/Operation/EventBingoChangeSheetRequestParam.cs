/// <summary>
/// A RequestPack carrying two integers for the bingo sheet change: event_id and group_id.
/// </summary>
public class EventBingoChangeSheetRequestParam : RequestPack
{

	public EventBingoChangeSheetRequestParam() : base()
	{
	}

	public int event_id { get ; set ; }
	public int group_id { get ; set ; }
}
