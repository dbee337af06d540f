using UnityEngine;
using System.Collections.Generic;

public class QuestLog {
	public int event_id{ get; private set; }
    public int difficulty{ get; private set; }
    public int quest_id{ get; private set; }
    public int stage_id{ get; private set; }

	/// <summary>
	/// The skill count.
	/// Skillをどのキャラで何回撃ったのか
	/// キャラidで何回撃ったかを保存する
	/// </summary>
	public Dictionary<int,int> SkillLog{get;private set;}

	/// <summary>
	/// Initializes a new instance of the <see cref="QuestLog"/> class.
	/// 最初に作る際はパーティ情報からインスタンスを作る
	/// </summary>
	/// <param name="chara">Chara.</param>
	public QuestLog(List<ApiData.PuzzleChara> chara,TargetQueset targetQueset){
		SkillLog = new Dictionary<int, int>();
		foreach(var c in chara){
			SkillLog[c.id] = 0;
		}
		event_id = targetQueset.event_id;
		difficulty = targetQueset.difficulty;
		quest_id = targetQueset.quest_id;
		stage_id = targetQueset.stage_id;
	}
	/// <summary>
	/// Initializes a new instance of the <see cref="QuestLog"/> class.
	/// セーブデータから復元する際に使用するコンストラクタ。
	/// </summary>
	/// <param name="saveData">Save data.</param>
	public QuestLog(PuzzleSaveData saveData){
		//パーティ情報からインスタンスを作って
		//セーブ情報をもとに上書きしているため確実にKeyにidが存在している。
		//ここでも直接参照できる
		//存在しない場合はそもそも編制を作ってはいけない実装になってしまっているため
		//エラーにはならない見込み
		SkillLog = saveData.skill_log;
		event_id = saveData.event_id;
		difficulty = saveData.difficulty;
		quest_id = saveData.quest_id;
		stage_id = saveData.stage_id;
	}

	/// <summary>
	/// Uses the skill.
	/// </summary>
	/// <param name="charaId">Chara identifier.</param>
	public void UseSkill(int charaId){
		int instanceSkillCount;
		SkillLog.TryGetValue(charaId,out instanceSkillCount);
		SkillLog[charaId] = ++instanceSkillCount;
	}
}
