/// <summary>
/// Paging parameters plus game_id and schedule_id, packed under their property names.
/// </summary>
public class RankingSetEventRequestParam : RequestPack
{

	public RankingSetEventRequestParam() : base()
	{
	}

	public int offset { get ; set ; }
	public int limit { get ; set ; }
	public int game_id { get ; set ; }
	public int schedule_id { get ; set ; }
}
