/*
 * Reuses the finish parsing of its base class, reading the "puzzle_finish_tutorial" object instead
 * of "puzzle_finish".
 */
using ApiData;
using MasterData;

/// <summary>
/// パズル終了
/// </summary>
public class PuzzleFinishTutorialResponseParam : PuzzleFinishResponseParam
{
	public PuzzleFinishTutorialResponseParam() : base()
	{
	}
	
	public override void Unpack(string json)
	{
		this.Unpack(json, "puzzle_finish_tutorial");
	}
}
