/*
 * Shared state for quest skills: the constructor caches the puzzle manager and dungeon. Prepare
 * must run before Perform so the position, level and effect value are filled in. Subclasses
 * implement Perform.
 */
using UnityEngine;

public abstract class ActiveSkillBase : Base.Object
{
	public ActiveSkillBase()
	{
		// シーン定着クラス.
		puzzleManager = PuzzleManager.instance;
		dungeon = puzzleManager.DungeonProcess;
	}

	public void Prepare(MasterData.MasterSkill para, int _actorId, int level)
	{
		// スロット内に格納されはスキルデータをクラス内変数にコピーします.
		master = para;

		// ポジションID.
		positionId = _actorId;

		// スキルレベル
		skillLv = level;

		// スキル抽選値.
		skillValue = para.effect_value;
	}

	public void SetCutinId(int id)
	{
		cutinId = id;
	}

	// サブクラスで処理を記述しても構わないし、委託しても構わない.
	public abstract void Perform();

	// 共通で使うメンバー.
	protected PuzzleManager puzzleManager;
	protected DungeonProcess dungeon;
	protected MasterData.MasterSkill master;

	protected int positionId;
	protected int skillLv;
	protected int cutinId;
	protected int skillValue;
}
