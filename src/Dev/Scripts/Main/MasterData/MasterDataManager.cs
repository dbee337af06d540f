/*
 * Loads every master table from a LocalDataHolder and serves typed lookups over them. MasterLoad
 * clears IsReady and starts a coroutine. The coroutine waits for the holder to finish loading,
 * then goes through each MasterType value in enum order: it reads the raw JSON and a class name,
 * builds a List of that class by reflection and stores it in MasterRecords under that key. IsReady
 * turns true only after every table is parsed, so callers should wait for it before using the
 * getters. Each getter casts the stored object back to its table's list type and searches it with
 * a lambda.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MiniJSON;
using MasterData;

public class MasterDataManager : StaticMonoBehaviour<MasterDataManager>
{
	/// <summary>
	/// Created on the first load and reused by later loads. MasterRecords is allocated at the same
	/// moment, so a reload overwrites entries in the same dictionary.
	/// </summary>
	private LocalDataHolder m_LocalDataHolder;

	public bool IsReady { get; private set; }
	/// <summary>
	/// Maps each MasterType to a boxed List&lt;T&gt; of that table's record class. Each getter must
	/// cast to the matching list type; a mismatched cast throws InvalidCastException.
	/// </summary>
	public Dictionary<MasterType, object> MasterRecords { get; set; }

	public MasterDataManager()
	{
	}

	public void MasterLoad()
	{
		IsReady = false;
		// Loading runs as a coroutine on this MonoBehaviour and spans several frames. IsReady is
		// reset first so that a reload reads as not ready until it completes.
		this.StartCoroutine(LoadAllMasterData());
	}

	private IEnumerator LoadAllMasterData()
	{
		Debug.Log("LoadAllMasterData");
		if (m_LocalDataHolder == null)
		{
			m_LocalDataHolder = new LocalDataHolder();
			MasterRecords = new Dictionary<MasterType, object>();
		}
		m_LocalDataHolder.Load();

		// Polls the holder every 0.1 seconds of scaled game time until it reports loaded; no table
		// is parsed before that.
		while (!m_LocalDataHolder.IsLoaded)
		{
			yield return new WaitForSeconds(0.1f);
		}

		foreach (MasterType masterType in Enum.GetValues(typeof(MasterType)))
		{
			LoadMaster(masterType);
			// Two end-of-frame waits follow each table, so with N tables parsing spans at least 2N
			// frames after the holder is ready.
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
		}
		IsReady = true;
	}

	private void LoadMaster(MasterType masterType)
	{
		Debug.Log("LoadMaster:" + masterType.ToString());

		string rawMaster  = m_LocalDataHolder.GetRawMaster(masterType);
		string masterClass = m_LocalDataHolder.GetMasterClass(masterType);
		// The record class is resolved from the class name the holder gives for this table and
		// wrapped as List<T> so the parser knows which element type to build.
		Type  type = Utility.StringToType(masterClass);
		Type  genericType = MasterData.Utility.CreateGenericType(typeof(List<>), type);
		MasterRecords[masterType] = ToMasterData(rawMaster, genericType);
	}

	/// <summary>
	/// The cast to IList requires the JSON text to be a top-level array. MasterTableUtil then turns
	/// that list into an instance of genericType.
	/// </summary>
	public static object ToMasterData(string json, Type genericType)
	{
		var jlist = (IList)Json.Deserialize(json);
		return MasterTableUtil.ParseFromObject(jlist, genericType);
	}

	public GlobalDataMaster GetGlobalData()
	{
		var m = (List<GlobalDataMaster>)MasterRecords[MasterType.GLOBAL_DATA];
		if (m == null)
		{
			Debug.LogError("グローバルデータマスターが取得できない！");
			return null;
		}
		// Global data is read as a single-row table; only its first row is returned.
		return m[0];
	}

	public ExpPlayerMaster GetExpPlayerByLevel(int level)
	{
		var m = (List<ExpPlayerMaster>)MasterRecords[MasterType.EXP_PLAYER];
		if (m == null)
		{
			Debug.LogError("プレイヤ経験値マスターが取得できない！");
			return null;
		}
		// Find returns null when no row has that lv.
		return m.Find(x => x.lv == level);
	}

	public ExpPlayerMaster GetExpPlayerByExpForNow(int exp)
	{
		var m = (List<ExpPlayerMaster>)MasterRecords[MasterType.EXP_PLAYER];
		if (m == null)
		{
			Debug.LogError("プレイヤ経験値マスターが取得できない！");
			return null;
		}
		// Walks rows in list order, which are expected to rise by exp. With exps 0, 100, 250: exp
		// 100 matches row 1 exactly; exp 180 passes rows 0 and 1 and stops at row 2, returning row
		// 1; exp 300 already meets the last row's exp at i=0, so the last row is returned.
		for (int i = 0; i < m.Count; ++i)
		{
			// 現在レベルのEXPと一致していたらそのまま返す
			if (exp == m[i].exp)
			{
				return m[i];
			}
			// 現在レベルのEXPとズレたら、*1つ*前のレベルを返す
			else if (exp < m[i].exp)
			{
				return m[i - 1];
			}
			// 渡されたEXPがマスターのEXPを超えてたら、MAXレベルを返す
			else if (m[m.Count - 1].exp <= exp)
			{
				return m[m.Count - 1];
			}
		}

		// Reached when the list is empty, because the loop body never runs.
		return null;
	}

	public ExpFrontMaster GetExpFrontByLevel(int level)
	{
		var m = (List<ExpFrontMaster>)MasterRecords[MasterType.EXP_FRONT];
		if (m == null)
		{
			Debug.LogError("フロントキャラ経験値マスターが取得できない！");
			return null;
		}

		return m.Find(x => x.lv == level);
	}

	public ExpFrontMaster GetExpFrontByExpForNow(int exp)
	{
		var m = (List<ExpFrontMaster>)MasterRecords[MasterType.EXP_FRONT];
		if (m == null)
		{
			Debug.LogError("フロントキャラ経験値マスターが取得できない！");
			return null;
		}
		// Same walk as GetExpPlayerByExpForNow, over the whole front table with no rarity filter,
		// so rows of all rarities share one ordering.
		for (int i = 0; i < m.Count; ++i)
		{
			// 現在レベルのEXPと一致していたらそのまま返す
			if (exp == m[i].exp)
			{
				return m[i];
			}
			// 現在レベルのEXPとズレたら、*1つ*前のレベルを返す
			else if (exp < m[i].exp)
			{
				return  m[i-1];
			}
			// 渡されたEXPがマスターのEXPを超えてたら、MAXレベルを返す
			else if (m[m.Count-1].exp <= exp)
			{
				return m[m.Count-1];
			}
		}

		return null;
	}

	public ExpFrontMaster GetExpFrontByLevel(int level, int rarity)
	{
		var m = (List<ExpFrontMaster>)MasterRecords[MasterType.EXP_FRONT];
		if (m == null)
		{
			Debug.LogError("フロントキャラ経験値マスターが取得できない！");
			return null;
		}

		// Front experience rows are keyed by rarity and level together; this overload matches
		// both.
		return m.Find(x => x.rarity == rarity && x.lv == level);
	}

	public ExpFrontMaster GetExpFrontByExpForNow(int rarity, int maxEvoLv, int exp)
	{
		object itr = null;
		if (!MasterRecords.TryGetValue(MasterType.EXP_FRONT, out itr))
		{
			Debug.LogError("フロントキャラ経験値マスターが取得できない！");
			return null;
		}

		var m = (List<ExpFrontMaster>)itr;
		// d is the first row of this rarity, capped at maxEvoLv, whose exp is not below the given
		// exp; only an exact match is returned directly. With exps 0, 100, 250: exp 250 returns
		// that row; exp 180 returns the last row below it, 100; exp 400 finds no d and returns
		// 250, the highest allowed row.
		var d = m.Where(e => e.rarity == rarity && e.lv <= maxEvoLv && !(e.exp < exp)).FirstOrDefault();
		if (d == null)
		{
			var f = m.Where(e => e.rarity == rarity && e.lv <= maxEvoLv && e.exp < exp).LastOrDefault();
			return f;
		}
		else if (d.exp == exp)
		{
			return d;
		}
		else
		{
			var f = m.Where(e => e.rarity == rarity && e.lv <= maxEvoLv && e.exp < exp).LastOrDefault();
			return f;
		}	
	}

	public ExpSkillMaster GetExpSkillByLevel(int level)
	{
		var m = (List<ExpSkillMaster>)MasterRecords[MasterType.EXP_SKILL];
		if (m == null)
		{
			Debug.LogError("スキル経験値マスターが取得できない！");
			return null;
		}

		return m.Find(x => x.lv == level);
	}


	public ExpSkillMaster GetExpSkillByExpForNow(int maxEvoLv, int exp)
	{
		object itr = null;
		if (!MasterRecords.TryGetValue(MasterType.EXP_SKILL, out itr))
		{
			Debug.LogError("スキル経験値マスターが取得できない！");
			return null;
		}

		var m = (List<ExpSkillMaster>)itr;
		// Same rule as the rarity overload of GetExpFrontByExpForNow, without the rarity filter.
		var d = m.Where(e => e.lv <= maxEvoLv && !(e.exp < exp)).FirstOrDefault();
		if (d == null)
		{
			var f = m.Where(e  => e.lv <= maxEvoLv && e.exp < exp).LastOrDefault();
			return f;
		}
		else if (d.exp == exp)
		{
			return d;
		}
		else
		{
			var f = m.Where(e  => e.lv <= maxEvoLv && e.exp < exp).LastOrDefault();
			return f;
		}	
	}

	public List<ItemMaster> GetItemMaster()
	{
		var m = (List<ItemMaster>)MasterRecords[MasterType.ITEM];
		if (m == null)
		{
			Debug.LogError("アイテムマスターが取得できない！");
			return null;
		}

		// Returns the stored list itself, so any change the caller makes shows up in later
		// lookups.
		return m;
	}

	public ItemMaster GetItemById(int master_id)
	{
		var m = (List<ItemMaster>)MasterRecords[MasterType.ITEM];
		if (m == null)
		{
			Debug.LogError("アイテムマスターが取得できない！");
			return null;
		}

		return m.FirstOrDefault(x => x.id == master_id);
	}

	// VFX用----------------------------------------------------------------
	public bool IsControlIdValidVFX( string id )
	{
		var global = GetGlobalData();

		if (global == null) return false;

		var controls = global.vfx_control_ids;
		// The match is exact on each comma-separated piece and nothing is trimmed, so "a, b"
		// yields the ids "a" and " b".
		var controlIds = controls.Split(',');

		return controlIds.Contains(id);
	}
	// ---------------------------------------------------------------------

	public List<MasterData.MasterCharcter> GetCharaAll()
	{
		object itr = null;
		if (!MasterRecords.TryGetValue(MasterType.CHARACTER, out itr))
		{
			Debug.LogError("キャラマスターが取得出来ない!");
			return null;
		}

		var ret = (List<MasterData.MasterCharcter>)itr;
		return ret;
	}

	public List<MasterData.MasterCharcter> FindCharaOnly()
	{
		object itr = null;
		if (!MasterRecords.TryGetValue(MasterType.CHARACTER, out itr))
		{
			Debug.LogError("キャラマスター(敵除く)が取得出来ない!");
			return null;
		}

		// Rows whose id is at or above CardUtility.ENEMY_CHARACTER_ID_OVER are dropped; only ids
		// below that bound remain.
		var ret = ((List<MasterData.MasterCharcter>)itr).Where(e => e.id < CardUtility.ENEMY_CHARACTER_ID_OVER).ToList();
		return ret;
	}

	public List<int> FindCharaOnlyMasterIds()
	{
		object itr = null;
		if (!MasterRecords.TryGetValue(MasterType.CHARACTER, out itr))
		{
			Debug.LogError("キャラマスター(敵除く)が取得出来ない!");
			return null;
		}

		// Same filter as FindCharaOnly, projected to the ids in list order.
		var ret = ((List<MasterData.MasterCharcter>)itr).Where(e => e.id < CardUtility.ENEMY_CHARACTER_ID_OVER).Select(x => x.id).ToList();
		return ret;
	}

	public List<MasterSkill> GetSkillsById(int id)
	{
		object itr = null;
		if (!MasterRecords.TryGetValue(MasterType.SKILL, out itr))
		{
			Debug.LogError("スキルマスターが取得できない！");
			return null;
		}

		var m = (List<MasterSkill>)itr;
		// Skill rows repeat an id once per level, so this returns every level row of one skill in
		// list order.
		return m.FindAll(x => x.id == id);
	}

	public MasterSkill GetSkillById(int id, int lv)
	{
		object itr = null;
		if (!MasterRecords.TryGetValue(MasterType.SKILL, out itr))
		{
			Debug.LogError("スキルマスターが取得できない！");
			return null;
		}

		var m = (List<MasterSkill>)itr;
		return m.FirstOrDefault(x => x.id == id && x.lv == lv);
	}
	
	public MasterSkill FindSkillByCategoryAndType(int type, int category)
	{
		object itr = null;
		if (!MasterRecords.TryGetValue(MasterType.SKILL, out itr))
		{
			Debug.LogError("スキルマスターが取得できない！");
			return null;
		}

		var m = (List<MasterSkill>)itr;
		// Arguments are matched as type first, then category, and the first row in list order
		// wins.
		return m.FirstOrDefault(x => x.type == type && x.category == category);
	}

	public MasterCharcter GetCharaById(int id)
	{
		object itr = null;
		if (!MasterRecords.TryGetValue(MasterType.CHARACTER, out itr))
		{
			Debug.LogError("キャラマスターが取得出来ない!");
			return null;
		}

		var ret = ((List<MasterData.MasterCharcter>)itr).Find(x => x.id == id);
		return ret;
	}

	/// <summary>
	/// キャラクターマスターを CharacterMaster の形で取得
	/// </summary>
	public CharacterMaster GetCharacterMasterByID(int id)
	{
		// Converts the MasterCharcter row into a new CharacterMaster, so changes to the result do
		// not touch the stored table.
		MasterCharcter chara = GetCharaById(id);
		if (chara == null)
		{
			return null;
		}

		var ret = new CharacterMaster();
		ret.id = chara.id;
		ret.name = chara.name;
		ret.description = chara.description;
		ret.person_id = chara.person_id;
		ret.rarity = chara.rarity;
		ret.attribute = chara.attribute;
		// attribution gets the same value as attribute, and max_level starts equal to
		// base_max_level.
		ret.attribution = chara.attribute;
		ret.skill_id = chara.skill_id;
		ret.base_max_level = chara.base_max_level;
		ret.max_level = chara.base_max_level;
		ret.base_hp = chara.base_hp;
		ret.base_attack = chara.base_attack;
		ret.base_recovery = chara.base_recovery;
		return ret;
	}

	/// <summary>
	/// スキルマスター（レベル毎の行）を 1 つの SkillMaster にまとめて取得
	/// </summary>
	public SkillMaster GetSkillMasterByID(int id)
	{
		List<MasterSkill> skills = GetSkillsById(id);
		if (skills == null || skills.Count == 0)
		{
			return null;
		}

		var ret = new SkillMaster();
		ret.name = skills[0].name;
		ret.description = skills[0].description;
		// max_level is the highest lv among the rows, not the row count.
		ret.max_level = skills.Max(x => x.lv);
		// 効果量を # に置き換えた説明文
		ret.power_text = skills[0].description.Replace(skills[0].effect_value.ToString(), "#");
		foreach (MasterSkill skill in skills)
		{
			// Per-level values go into properties found by name. A row with lv 3 writes its turn
			// to lv3_charge and its effect_value to lv3_power, so SkillMaster must declare such a
			// pair for each lv present.
			typeof(SkillMaster).GetProperty("lv" + skill.lv + "_charge").SetValue(ret, skill.turn, null);
			typeof(SkillMaster).GetProperty("lv" + skill.lv + "_power").SetValue(ret, skill.effect_value, null);
		}
		return ret;
	}

	public MasterEnemy GetEnemyById(int id)
	{
		object itr = null;
		if (!MasterRecords.TryGetValue(MasterType.ENEMY, out itr))
		{
			Debug.LogError("敵マスターが取得できない！");
			return null;
		}

		var m = (List<MasterData.MasterEnemy>)itr;
		return m.Find(x => x.id == id);
	}

	public MstCharacterLimited FindCharacterLimited(int evo, int reality )
	{
		object itr = null;
		if (!MasterRecords.TryGetValue(MasterType.CHARACTER_LIMITED, out itr))
		{
			Debug.LogError("キャラクター限界突破LVマスターが取得できない！");
			return null;
		}

		var m = (List<MasterData.MstCharacterLimited>)itr;
		// A limit row is picked by the evolve stage and rarity together.
		return m.Find(x => x.evolve == evo && x.rarity == reality);
	}

	public List<MstQuestStage> FindSamFragmentStage(int fragment)
	{
		object itr = null;
		if (!MasterRecords.TryGetValue(MasterType.MST_QUEST_STAGE, out itr))
		{
			Debug.LogError("ステージマスターが取得できない！");
			return null;
		}

		var m = (List<MasterData.MstQuestStage>)itr;
		// Keeps every stage whose GetPieces list contains the fragment id. Stages whose GetPieces
		// returns null are skipped.
		return m.Where(x => {
			var list = x.GetPieces();
			if(list == null) {
				return false;
			}
			return list.Any(y=>{
				return y == fragment;
			});
		}).ToList();
	}

	public MstIp FindIp(int master_id)
	{
		object itr = null;
		if (!MasterRecords.TryGetValue(MasterType.MST_IP, out itr))
		{
			Debug.LogError("IPマスターが取得できない！");
			return null;
		}

		var m = (List<MasterData.MstIp>)itr;
		return m.Find(x => x.id == master_id);
	}

	public MstPerson FindPerson(int master_id)
	{
		object itr = null;
		if (!MasterRecords.TryGetValue(MasterType.MST_PERSON, out itr))
		{
			Debug.LogError("IPマスターが取得できない！");
			return null;
		}

		var m = (List<MasterData.MstPerson>)itr;
		return m.Find(x => x.id == master_id);
	}

	public MasterData.MstQuestStage GetQuestStageById(ApiData.Stage stage)
	{
		// Unpacks the four key fields of the API stage and delegates to the overload below.
		return GetQuestStageById(stage.event_id, stage.quest_id, stage.stage_id, stage.difficulty);
	}

	public MasterData.MstQuestStage GetQuestStageById(int event_id, int quest_id, int stage_id, int difficulty)
	{
		var m = (List<MasterData.MstQuestStage>)MasterRecords[MasterType.MST_QUEST_STAGE];
		if (m == null)
		{
			Debug.LogError("マスターが取得できない！:" + typeof(MstQuestStage).Name);
			return null;
		}

		// A stage is identified only by event, quest, stage and difficulty together.
		return m.Find(x => x.event_id == event_id && x.quest_id == quest_id && x.stage_id == stage_id && x.difficulty == difficulty);
	}

	public MstLoginBonusSpecialInfo GetLoginBonusSpecialInfoByEventId(int event_id)
	{
		var m = (List<MasterData.MstLoginBonusSpecialInfo>)MasterRecords[MasterType.MST_LOGIN_BONUS_SPECIAL_INFO];
		if (m == null)
		{
			Debug.LogError("マスターが取得できない！:" + typeof(MstLoginBonusSpecialInfo).Name);
			return null;
		}

		// The event id is compared with the info row's own id.
		return m.FirstOrDefault(x => x.id == event_id);
	}

	public List<MstLoginBonusSpeciaReward> GetLoginBonusSpeciaRewardsByEventId(int event_id)
	{
		var m = (List<MasterData.MstLoginBonusSpeciaReward>)MasterRecords[MasterType.MST_LOGIN_BONUS_SPECIAL_REWARD];
		if (m == null)
		{
			Debug.LogError("マスターが取得できない！:" + typeof(MstLoginBonusSpeciaReward).Name);
			return null;
		}

		// Returns only the rewards of this event, ordered by days ascending.
		return m.Where(x => x.event_id == event_id).OrderBy(x => x.days).ToList();
	}

	public MasterData.MstMission GetMissionById(int mission_id)
	{
		var m = (List<MasterData.MstMission>)MasterRecords[MasterType.MST_MISSION];
		if (m == null)
		{
			Debug.LogError("マスターが取得できない！:" + typeof(MstMission).Name);
			return null;
		}

		return m.Find(x => x.id == mission_id);
	}

	public MasterData.MstStageMission GetStageMissionById(int mission_id)
	{
		var m = (List<MasterData.MstStageMission>)MasterRecords[MasterType.MST_STAGE_MISSION];
		if (m == null)
		{
			Debug.LogError("マスターが取得できない！:" + typeof(MstStageMission).Name);
			return null;
		}

		return m.Find(x => x.id == mission_id);
	}

	public MasterData.MstGashaEffectColor GetGashaEffectColor(int obj_kind, int rarity)
	{
		var m = (List<MasterData.MstGashaEffectColor>)MasterRecords[MasterType.MST_GASHA_EFFECT_COLOR];
		if (m == null)
		{
			Debug.LogError("マスターが取得できない！:" + typeof(MstGashaEffectColor).Name);
			return null;
		}
		// Effect colour and design rows are both keyed by object kind and rarity together.
		return m.Find(x => x.obj_kind == obj_kind && x.rarity == rarity);
	}

	public MasterData.MstGashaEffectDesign GetGashaEffectDesign(int obj_kind, int rarity)
	{
		var m = (List<MasterData.MstGashaEffectDesign>)MasterRecords[MasterType.MST_GASHA_EFFECT_DESIGN];
		if (m == null)
		{
			Debug.LogError("マスターが取得できない！:" + typeof(MstGashaEffectDesign).Name);
			return null;
		}

		return m.Find(x => x.obj_kind == obj_kind && x.rarity == rarity);
	}

	public MasterData.MstServerConfig GetServerConfig(SERVER_CONFIG_ID id)
	{
		var m = (List<MasterData.MstServerConfig>)MasterRecords[MasterType.MST_SERVER_CONFIG];
		if (m == null)
		{
			Debug.LogError("マスターが取得できない！:" + typeof(MstServerConfig).Name);
			return null;
		}

		// The enum value is cast to int and compared with the row id.
		var ret = m.Find(t => t.id == (int)id);
		return ret;		
	}
}
