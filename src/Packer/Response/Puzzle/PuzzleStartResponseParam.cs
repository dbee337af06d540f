/*
 * Unpacks a puzzle_start response into a PuzzleStart with per-wave enemy lists and puts it on the
 * user data proxy. It then builds the starting PuzzleSaveData. New QuestLog and PuzzleLog objects
 * go both onto the proxy and into the save data, and turn and wave start at zero. InitChara and
 * InitEnemy read PuzzleStart back from the proxy, so it is assigned before they run. InitChara
 * also totals team HP into sumHp, which becomes player_hp.
 */
using ApiData;
using MasterData;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// パズル開始
/// </summary>
public class PuzzleStartResponseParam : ResponseUnpack
{
	protected int sumHp;

	public PuzzleStartResponseParam()
		: base()
	{
	}

	public override void Unpack(string json)
	{
		// Uses the default key "puzzle_start"; the virtual overload takes the api_return key as a
		// parameter.
		this.Unpack(json, "puzzle_start");
	}

	protected virtual void Unpack(string json, string returnName)
	{
		base.Unpack(json);

		var proxy = StaticMonoBehaviour<UserDataManager>.instance.Proxy;
		var root = (Dictionary<string, object>)m_Data;
		var api_return = root.GetChildAsDict("api_return");
		var puzzle_start = api_return.GetChildAsDict(returnName);
		var puzzleStart = (PuzzleStart)MasterTableUtil.ParseFromObject(puzzle_start, Utility.StringToType("ApiData.PuzzleStart"));
		var enemy = (Dictionary<string, object>)puzzle_start.GetChildAsDict("enemy");

		var typeList_PuzzleEnemy =
			(typeof(List<>)).CreateGenericType(
				Utility.StringToType("ApiData.PuzzleEnemy")
			);

		// Enemy keys are wave numbers as strings, so "1" fills enemy[1].
		foreach (var temp in enemy)
		{
			puzzleStart.enemy[System.Convert.ToInt32(temp.Key)] =
				(List<PuzzleEnemy>)MasterTableUtil.ParseFromObject(temp.Value, typeList_PuzzleEnemy);
		}
		proxy.PuzzleStart = puzzleStart;
		QuestUtility.WaveNumSet();

		var puzzleSaveData = new PuzzleSaveData();
		proxy.puzzleStartData = puzzleSaveData;
		var pieceRndGen = new PieceRandomGenerator();
		pieceRndGen.MakePieces();
		// The starting board piece types come from the generator's startPieces, filled by
		// MakePieces.
		puzzleSaveData.piece_type_list = pieceRndGen.startPieces;
		puzzleSaveData.piece_category_list = PieceSpawner.MakeDefaultCategorys();

		var questLog = new QuestLog(puzzleStart.chara, PuzzleDataManager.startQuestParam);
		var puzzleLog = new PuzzleLog();

		proxy.QuestLog = questLog;
		proxy.PuzzleLog = puzzleLog;

		puzzleSaveData.UpdateQuestLog(questLog);
		puzzleSaveData.UpdatePuzzleLog(puzzleLog);

		puzzleSaveData.turn_count = 0;
		puzzleSaveData.wave_index = 0;

		var charaSaveData = new CharaSaveDataList();
		puzzleSaveData.charaSaveDataList = charaSaveData;
		this.InitChara(charaSaveData);
		this.InitEnemy(charaSaveData);

		// sumHp was just recomputed by InitChara in this same call.
		puzzleSaveData.player_hp = sumHp;
	}

	public void InitEnemy(CharaSaveDataList charaSaveData)
	{
		var enemySaveList = new List<EnemySaveData>();
		charaSaveData.enemy_list_data = enemySaveList;

		var prx = StaticMonoBehaviour<UserDataManager>.instance.Proxy;
		var puzzleStart = prx.PuzzleStart;

		// Waves are keyed from 1 in enemy but stored 0-based. For example, i = 0 reads enemy[1]
		// and saves wave_index 0.
		for (int i = 0; i < QuestUtility.MaxNowWave; i++)
		{
			List<PuzzleEnemy> puzzleEnemyList = null;
			var waveIndex = i;
			if (!puzzleStart.enemy.TryGetValue(waveIndex + 1, out puzzleEnemyList))
			{
				Debug.LogError("敵Waveデータが取得できませんでした: wave" + (waveIndex + 1));
			}


			// Positions restart at 0 for each wave. Entries with id <= 0 take no position, so ids
			// [5, 0, 7] get positions 0 and 1.
			var offsetX = 0;

			for (int j = 0; j < puzzleEnemyList.Count; j++)
			{
				var puzzleEnemy = puzzleEnemyList[j];
				var enemyId = puzzleEnemy.id;
				if (enemyId <= 0)
				{
					continue;
				}

				var masterEnemy = StaticMonoBehaviour<MasterDataManager>.instance.GetEnemyById(enemyId);
				var enemySaveData = new EnemySaveData();
				// HP and starting turn come from the enemy master. Boss and drop flags come from
				// the wave entry.
				enemySaveData.hp = masterEnemy.hp;
				enemySaveData.active_turn = masterEnemy.start_turn;
				enemySaveData.master_id = masterEnemy.id;
				enemySaveData.position_index = offsetX;
				enemySaveData.is_boss = puzzleEnemy.is_boss;
				enemySaveData.wave_index = waveIndex;
				enemySaveData.is_drop = puzzleEnemy.drop;

				enemySaveList.Add(enemySaveData);

				offsetX++;
			}
		}
	}

	public virtual void InitChara(CharaSaveDataList charaSaveData)
	{
		var charaSaveList = new List<CharaSaveData>();
		charaSaveData.chara_list_data = charaSaveList;

		var charaList = StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleStart.chara;

		// Reset so repeated calls do not add to an earlier total.
		sumHp = 0;
		var offsetX = 0;
		var MAX = charaList.Count;
		for (int i = 0; i < MAX; i++)
		{
			var masterCharaId = charaList[i].id;
			var charaMaster = StaticMonoBehaviour<MasterDataManager>.instance.GetCharaById(masterCharaId);
			var userChara = StaticMonoBehaviour<UserDataManager>.instance.GetUserCharacterByMasterId(masterCharaId);

			// For a character the user does not own, a UserCharacter built from the master
			// supplies skill level and HP.
			userChara = userChara ?? new UserCharacter(charaMaster);
			var skillMaster = StaticMonoBehaviour<MasterDataManager>.instance.GetSkillById(charaMaster.skill_id, userChara.skill_level);

			var charaSave = new CharaSaveData();
			// The skill, looked up by id and the user's skill level, gives the character's initial
			// skill_active_turn.
			charaSave.skill_active_turn = skillMaster.turn;
			charaSave.master_id = charaMaster.id;
			charaSave.position_index = offsetX;

			charaSaveList.Add(charaSave);

			// Team HP is the sum of user HP values. For example, characters with 100, 120 and 80
			// give 300.
			sumHp += userChara.hp;
			offsetX++;
		}
	}
}
