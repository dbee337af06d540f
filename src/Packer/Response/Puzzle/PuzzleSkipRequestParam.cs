/// <summary>
/// Request parameters identifying one stage by event, quest, stage and difficulty.
/// </summary>
public class PuzzleSkipRequestParam : RequestPack
{

	public PuzzleSkipRequestParam() : base()
	{
	}

	public int event_id { get ; set ; }
	public int quest_id { get ; set ; }
	public int stage_id { get ; set ; }
	public int difficulty { get ; set ; }
}
