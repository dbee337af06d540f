/*
 * Builds a PuzzleFinish from an object under "api_return" and stores it on the user data proxy.
 * The public Unpack passes "puzzle_finish" as the key; subclasses reuse the protected overload
 * with their own key. The nested "chara" dictionary is parsed entry by entry into
 * PuzzleFinishChara values.
 */
using ApiData;
using MasterData;
using System.Collections.Generic;

/// <summary>
/// パズル終了
/// </summary>
public class PuzzleFinishResponseParam : ResponseUnpack
{
	public PuzzleFinishResponseParam()
		: base()
	{
	}

	public override void Unpack(string json)
	{
		this.Unpack(json, "puzzle_finish");
	}
	
	protected virtual void Unpack(string json, string returnName)
	{
		base.Unpack(json);
		var proxy = StaticMonoBehaviour<UserDataManager>.instance.Proxy;
		var root = (Dictionary<string, object>)m_Data;
		var api_return = root.GetChildAsDict("api_return");
		
		// returnName selects the object, so the tutorial response can share this whole parse.
		var puzzle_finish = api_return.GetChildAsDict(returnName);
		var puzzleFinish = (PuzzleFinish)MasterTableUtil.ParseFromObject(puzzle_finish, Utility.StringToType("ApiData.PuzzleFinish"));
		var chara = (Dictionary<string, object>)puzzle_finish.GetChildAsDict("chara");
		foreach ( var data in chara )
		{
			// Entries with a null key or value are skipped; the rest overwrite any value already
			// stored under the same key.
			if(data.Key == null || data.Value == null) { continue; }
			puzzleFinish.chara[data.Key] = (PuzzleFinishChara)MasterTableUtil.ParseFromObject(data.Value, Utility.StringToType("ApiData.PuzzleFinishChara"));	
		}
		// Replaces whatever PuzzleFinish the proxy held before.
		proxy.PuzzleFinish = puzzleFinish;
	}
}
