/// <summary>
/// Request parameters that add integer event_id and quest_id to RequestPack.
/// </summary>
public class StageListRequestParam : RequestPack
{

	public StageListRequestParam() : base()
	{
	}

	public int event_id { get ; set ; }
	public int quest_id { get ; set ; }
}
