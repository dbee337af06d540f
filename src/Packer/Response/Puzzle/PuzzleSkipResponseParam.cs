/*
 * Parses the "puzzle_skip" object into the same PuzzleFinish model a finished puzzle uses, fills
 * its chara dictionary entry by entry, and stores it on the proxy as PuzzleFinish.
 */
using ApiData;
using MasterData;
using System.Collections.Generic;

/// <summary>
/// パズルスキップ
/// </summary>
public class PuzzleSkipResponseParam : ResponseUnpack
{
	public PuzzleSkipResponseParam()
		: base()
	{
	}

	public override void Unpack(string json)
	{
		base.Unpack(json);
		var proxy = StaticMonoBehaviour<UserDataManager>.instance.Proxy;
		var root = (Dictionary<string, object>)m_Data;
		var api_return = root.GetChildAsDict("api_return");

		var puzzle_skip = api_return.GetChildAsDict("puzzle_skip");
		var puzzleFinish = (PuzzleFinish)MasterTableUtil.ParseFromObject(puzzle_skip, Utility.StringToType("ApiData.PuzzleFinish"));
		var chara = (Dictionary<string, object>)puzzle_skip.GetChildAsDict("chara");
		foreach (var data in chara)
		{
			// Null keys or values are skipped; other entries overwrite the same key in
			// puzzleFinish.chara.
			if (data.Key == null || data.Value == null) { continue; }
			puzzleFinish.chara[data.Key] = (PuzzleFinishChara)MasterTableUtil.ParseFromObject(data.Value, Utility.StringToType("ApiData.PuzzleFinishChara"));
		}
		proxy.PuzzleFinish = puzzleFinish;
	}
}
