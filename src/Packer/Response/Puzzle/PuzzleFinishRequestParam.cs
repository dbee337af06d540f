/*
 * Request parameters for finishing a stage: the stage identity plus results as lists and counts,
 * with skill mapping integer keys to integer values.
 */
using System.Collections.Generic;

public class PuzzleFinishRequestParam : RequestPack
{

	public PuzzleFinishRequestParam() : base()
	{
	}

	public int event_id { get ; set ; }
	public int quest_id { get ; set ; }
	public int stage_id { get ; set ; }
	public int difficulty { get ; set ; }
	public List<int> piece { get ; set ; }
	public int combo { get ; set ; }
	public Dictionary<int, int> skill { get ; set ; }
	public List<int> bomb { get ; set ; }
	public int turn { get ; set ; }
	public List<int> hp { get ; set ; }
}
