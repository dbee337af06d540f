/*
 * Same result fields as the stage finish request, without the event, quest, stage and difficulty
 * ids.
 */
using System.Collections.Generic;

public class PuzzleFinishTutorialRequestParam : RequestPack
{

	public PuzzleFinishTutorialRequestParam() : base()
	{
	}

	public List<int> piece { get ; set ; }
	public int combo { get ; set ; }
	public Dictionary<int, int> skill { get ; set ; }
	public List<int> bomb { get ; set ; }
	public int turn { get ; set ; }
	public List<int> hp { get ; set ; }
}
