/// <summary>
/// Request parameter event_id, which RequestPack packs under its property name.
/// </summary>
public class StageClearListEventRequestParam : RequestPack
{

	public StageClearListEventRequestParam() : base()
	{
	}

	public int event_id { get ; set ; }
}
