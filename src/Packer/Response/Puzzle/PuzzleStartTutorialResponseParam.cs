/*
 * Tutorial variant of the puzzle-start response: Unpack reads "puzzle_start_tutorial" through the
 * base overload. InitChara builds the save list from the characters on the proxy's PuzzleStart
 * plus the tutorial support deck, giving each one a slot index and its skill turn, and adding its
 * HP to sumHp.
 */
using ApiData;
using MasterData;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// パズル開始
/// </summary>
public class PuzzleStartTutorialResponseParam : PuzzleStartResponseParam
{
	public PuzzleStartTutorialResponseParam()
		: base()
	{
	}

	public override void Unpack(string json)
	{
		this.Unpack(json, "puzzle_start_tutorial");
	}

	public override void InitChara(CharaSaveDataList charaSaveData)
	{
		var charaSaveList = new List<CharaSaveData>();
		// The empty list is attached first and then filled, so charaSaveData sees every entry
		// added below.
		charaSaveData.chara_list_data = charaSaveList;

		var baseCharaList = StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleStart.chara;
		// ToList makes a new list, so appending the support characters leaves PuzzleStart.chara
		// unchanged.
		var charaList = baseCharaList.ToList();

		foreach (var charaId in DeckUtility.TUTORIAL_SUPPORT_DECK_CHARAS)
		{
			var puzzleCharacter = new PuzzleChara();
			puzzleCharacter.id = charaId;
			charaList.Add(puzzleCharacter);
		}

		// sumHp starts again from zero; it sums the HP of every character in the combined list.
		sumHp = 0;
		var offsetX = 0;
		var MAX = charaList.Count;
		for (int i = 0; i < MAX; i++)
		{
			var masterCharaId = charaList[i].id;
			var charaMaster = StaticMonoBehaviour<MasterDataManager>.instance.GetCharaById(masterCharaId);
			var userChara = StaticMonoBehaviour<UserDataManager>.instance.GetUserCharacterByMasterId(masterCharaId);

			// Characters the user does not own, such as support-deck ones, get a UserCharacter
			// built from master data, which supplies the skill level and HP.
			userChara = userChara ?? new UserCharacter(charaMaster);
			var skillMaster = StaticMonoBehaviour<MasterDataManager>.instance.GetSkillById(charaMaster.skill_id, userChara.skill_level);


			var charaSave = new CharaSaveData();
			charaSave.skill_active_turn = skillMaster.turn;
			charaSave.master_id = charaMaster.id;
			// Positions follow list order: with 3 start characters and 2 support ids, the indices
			// are 0 to 4 and the support ones take 3 and 4.
			charaSave.position_index = offsetX;

			charaSaveList.Add(charaSave);

			sumHp += userChara.hp;
			offsetX++;
		}
	}
}
