/*
 * Unpacks a puzzle_load response, stores it on the user data proxy, and sets IsRestorationData to
 * say whether a session can be resumed. A stamina-compensation load marks restoration without
 * reading save data. Otherwise, when interruption data exists, PuzzleDataUnpack parses the load's
 * data string into m_PuzzleData. Its puzzle_save_data entry becomes a PuzzleSaveData with
 * integer-keyed logs, which is attached to the load.
 */
using ApiData;
using MasterData;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// パズルセッション
/// </summary>
public class PuzzleLoadResponseParam : ResponseUnpack
{
	protected object m_PuzzleData;

	public PuzzleLoadResponseParam() : base()
	{
	}

	public override void Unpack(string json)
	{
		base.Unpack(json);
		var root = (Dictionary<string, object>)m_Data;
		var api_return = root.GetChildAsDict("api_return");
		var puzzle_load = api_return.GetChildAsDict("puzzle_load");

		var puzzleLoad = MasterTableUtil.ParseFromObject<PuzzleLoad>(puzzle_load);
		// The proxy is assigned before the null check, so a failed parse leaves PuzzleLoad null on
		// the proxy and IsRestorationData untouched.
		StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleLoad = puzzleLoad;
		Debug.Log("PuzzleLoad");
		if (puzzleLoad == null)
		{
			return;
		}

		// Resetting to false keeps a true value from an earlier load from surviving the early
		// returns below.
		StaticMonoBehaviour<UserDataManager>.instance.Proxy.IsRestorationData = false;
		if (puzzleLoad.IsStaminaCompensation())
		{
			StaticMonoBehaviour<UserDataManager>.instance.Proxy.IsRestorationData = true;
			return;
		}

		if (!puzzleLoad.InterruptionDataExists())
		{
			return;
		}
		PuzzleDataUnpack(puzzleLoad.data);
		Debug.Log("PuzzleDataUnpack");


		var puzzleData = (Dictionary<string, object>)this.m_PuzzleData;
		// The lookup key is "puzzle_save_data".
		var puzzle_save_data = puzzleData.GetChildAsDict("PUZZLE_SAVE_DATA".ToLower());
		var puzzleSaveData = MasterTableUtil.ParseFromObject<PuzzleSaveData>(puzzle_save_data);
		// データ調整
		puzzleSaveData.skill_log = new Dictionary<int, int>();
		// JSON object keys arrive as strings, so each entry is converted with Convert.ToInt32. For
		// example, {"3": 2} becomes skill_log[3] = 2. The two piece dictionaries below are filled
		// the same way.
		var skill_log = (Dictionary<string, object>)puzzle_save_data.GetChildAsDict("skill_log");
		foreach (var data in skill_log)
		{
			puzzleSaveData.skill_log[System.Convert.ToInt32(data.Key)] = System.Convert.ToInt32(data.Value);
		}
		puzzleSaveData.destroyed_pieces_type = new Dictionary<int, int>();
		var destroyed_pieces_type = (Dictionary<string, object>)puzzle_save_data.GetChildAsDict("destroyed_pieces_type");
		foreach (var data in destroyed_pieces_type)
		{
			puzzleSaveData.destroyed_pieces_type[System.Convert.ToInt32(data.Key)] = System.Convert.ToInt32(data.Value);
		}
		puzzleSaveData.destroyed_bomb_category = new Dictionary<int, int>();
		var destroyed_bomb_category = (Dictionary<string, object>)puzzle_save_data.GetChildAsDict("destroyed_bomb_category");
		foreach (var data in destroyed_bomb_category)
		{
			puzzleSaveData.destroyed_bomb_category[System.Convert.ToInt32(data.Key)] = System.Convert.ToInt32(data.Value);
		}
		
		puzzleLoad.puzzleSataData = puzzleSaveData;

		puzzleSaveData.CharaDataFromJson();

		// Set true only after all conversions above have completed.
		StaticMonoBehaviour<UserDataManager>.instance.Proxy.IsRestorationData = true;
	}
	public void PuzzleDataUnpack(string json)
	{
		// Null or empty input leaves m_PuzzleData as it was. The first parse below only checks
		// that the text reads as a dictionary.
		if (string.IsNullOrEmpty(json)) { return; }
		{
			var temp = MiniJSON.Json.Deserialize<System.Collections.IDictionary>(json);
			if (temp == null)
			{
				return;
			}
		}
		
		try
		{
			// "<br>" markers are turned into newlines before the stored parse. If that throws, the
			// raw text is parsed as a list instead.
			m_PuzzleData = MiniJSON.Json.Deserialize<System.Collections.IDictionary>(json.Replace("<br>", "\n"));
		}
		catch (System.Exception)
		{
			m_PuzzleData = MiniJSON.Json.Deserialize<System.Collections.IList>(json);
		}

		return;
	}
}
