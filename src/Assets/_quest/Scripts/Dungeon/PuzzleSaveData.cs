/*
 * Carries a suspended quest's state to and from the server. The two Update methods copy in quest
 * and puzzle logs, and Pack flattens everything into a string-keyed dictionary while serialising
 * charaSaveDataList into chara_data. After loading, CharaDataFromJson must run before
 * charaSaveDataList is usable.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// クエストの中断データ（PUZZLE_SAVE で送り、PUZZLE_LOAD で受け取る）
/// </summary>
public class PuzzleSaveData
{
	public int turn_count { get; set; }
	public int wave_index { get; set; }
	public int player_hp { get; set; }
	public List<int> piece_type_list { get; set; }
	public List<int> piece_category_list { get; set; }

	public int event_id { get; set; }
	public int difficulty { get; set; }
	public int quest_id { get; set; }
	public int stage_id { get; set; }
	public Dictionary<int, int> skill_log { get; set; }

	public Dictionary<int, int> destroyed_pieces_type { get; set; }
	public Dictionary<int, int> destroyed_bomb_category { get; set; }
	public int max_combo { get; set; }

	/// <summary>キャラと敵の状態（JSON）</summary>
	public string chara_data { get; set; }
	public CharaSaveDataList charaSaveDataList { get; set; }

	public void UpdateQuestLog(QuestLog questLog)
	{
		event_id = questLog.event_id;
		difficulty = questLog.difficulty;
		quest_id = questLog.quest_id;
		stage_id = questLog.stage_id;
		skill_log = questLog.SkillLog;
	}

	public void UpdatePuzzleLog(PuzzleLog puzzleLog)
	{
		destroyed_pieces_type = puzzleLog.DestroyedPiecesType;
		destroyed_bomb_category = puzzleLog.DestroyedBombCategory;
		max_combo = puzzleLog.MaxCombo;
	}

	public Dictionary<string, object> Pack()
	{
		// Rebuilt on every pack, so the sent JSON always follows charaSaveDataList rather than an
		// older string.
		chara_data = JsonUtility.ToJson(charaSaveDataList);
		var data = new Dictionary<string, object>();
		data["turn_count"] = turn_count;
		data["wave_index"] = wave_index;
		data["player_hp"] = player_hp;
		data["piece_type_list"] = piece_type_list;
		data["piece_category_list"] = piece_category_list;
		data["event_id"] = event_id;
		data["difficulty"] = difficulty;
		data["quest_id"] = quest_id;
		data["stage_id"] = stage_id;
		// Integer keys become strings, e.g. {3: 10} becomes {"3": 10}; a null dictionary makes
		// ToStringKeys throw.
		data["skill_log"] = ToStringKeys(skill_log);
		data["destroyed_pieces_type"] = ToStringKeys(destroyed_pieces_type);
		data["destroyed_bomb_category"] = ToStringKeys(destroyed_bomb_category);
		data["max_combo"] = max_combo;
		data["chara_data"] = chara_data;
		return data;
	}

	private static Dictionary<string, object> ToStringKeys(Dictionary<int, int> dic)
	{
		var result = new Dictionary<string, object>();
		foreach (var pair in dic) result[pair.Key.ToString()] = pair.Value;
		return result;
	}

	public void CharaDataFromJson()
	{
		// Overwrites charaSaveDataList with whatever chara_data holds, the reverse of what Pack
		// does.
		charaSaveDataList = JsonUtility.FromJson<CharaSaveDataList>(chara_data);
	}
}

/// <summary>
/// JsonUtility writes only the public fields of Serializable classes, which is why these types use
/// fields, not properties.
/// </summary>
[System.Serializable]
public class CharaSaveDataList
{
	public List<CharaSaveData> chara_list_data;
	public List<EnemySaveData> enemy_list_data;
}

[System.Serializable]
public class CharaSaveData
{
	public int master_id;
	public int position_index;
	public int skill_active_turn;
}

[System.Serializable]
public class EnemySaveData
{
	public int wave_index;
	public int position_index;
	public int master_id;
	public bool is_boss;
	public bool is_drop;
	public int hp;
	public int active_turn;
}

/// <summary>
/// 挑戦するステージ
/// </summary>
public class TargetQueset
{
	/// <summary>
	/// The same four keys that UpdateQuestLog copies from a quest log.
	/// </summary>
	public int event_id { get; set; }
	public int difficulty { get; set; }
	public int quest_id { get; set; }
	public int stage_id { get; set; }
}
