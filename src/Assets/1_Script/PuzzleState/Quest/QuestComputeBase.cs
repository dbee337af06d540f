/*
 * Shared base for quest states. The constructor caches the hero holder, the battle and puzzle
 * parameters, and the DungeonProcess's input, combo, match, timer, piece, spawner, cut-in and
 * performer objects in protected fields, so subclasses use them directly. It also has two helpers.
 * One marks enemies whose HP reached zero as dead and pays out their coin and drops. The other
 * picks the enemy the player attacks.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// Quest compute base.
/// パズル中最も効率的ではなく、
/// 受け取ったインスタンスことに一回だけ計算メソッドを走らせて
/// プロパティに裏で値の在処（基本DungeonProcessに）を見ていって格納したインスタンスを
/// 各Monoがもつメソッドを使ってOpen/Closeを表現するように
/// パズルの状態を変更する
/// </summary>
public class QuestComputeBase : IQuestState {

	protected DungeonProcess pro;
	protected QuestHeroHolder heroHolder;


	// プロパティ
	protected ParamQuestBattle paramBattle;
	protected ParamPuzzle paramPuzzle;


	// リソースを剥き出しで持っているプロパティ群
	protected PieceInput input;
	protected ComboProcess comboProcess;
	protected MatchProcess matchProcess;

	protected TimeProcess timeProcess;

	protected PieceProcess pieceProcess;

	protected PieceSpawner pieceSpawner;

	protected SkillProcess cutinProcess;

	protected BattlePerformerManager perPlayerManager;
	protected BattlePerformerManager perEnemyManager;


	public QuestComputeBase(DungeonProcess _pro){
		pro = _pro;
		heroHolder = pro.GetHolder();
		paramBattle = ParameterManager.instance.paramQuestBattle;
		paramPuzzle = ParameterManager.instance.paramPuzzle;

		input = pro.Input;
		comboProcess = pro.ComboProcess;
		matchProcess = pro.MatchProcess;
		timeProcess = pro.TimeProcess;
		pieceProcess = pro.PieceProcess;
		pieceSpawner = pro.PieceSpawner;
		cutinProcess = pro.CutinProcess;
		perPlayerManager = pro.PerPlayerManager;
		perEnemyManager = pro.PerEnemyManager;
	}
	/// <summary>
	/// The IsDead check means each enemy is handled once, so a zero-HP enemy does not die, drop or
	/// add coin again on later calls.
	/// </summary>
	public void EnemyDeadPerformance(){
		//死亡
		var em = pro.GetEnemyHolder();
		em.Closure((e)=>{
			if(e.IsHPZero() && !e.IsDead){
				e.Dead();
				if(pro.IsDropEnemy(e.positionIndex)){
					e.CreateTreasureBox(null);
				}
				pro.puzzleHeader.AddCoin(e.baseParam.coin);
			}
		});
	}
	// 攻撃対象をquestParamから返す
	// Questの攻撃対象は複数指定があるためパズルの時点で判断する必要がある
	public QuestEnemyIcon PlayerAttackTarget(){
		//敵ホルダーからいまクリック中だった敵を判定
		//クリック中だったらそれを返す
		var en = pro.GetEnemyHolder();
		var emIcon = en.ClickTarget;
		// A clicked enemy that is still alive wins, and it is remembered as the last attacked
		// enemy.
		if(emIcon != null && !emIcon.IsHPZero()){
			heroHolder.LastAttackEnmey = emIcon;
			return emIcon;
		}

		//ユーザーがクリック中でなかった場合

		if(en.icons.All((e) => e.IsHPZero())){
			//もし敵が全滅していたら、最後に攻撃した敵を返す
			return heroHolder.LastAttackEnmey;
		}
		//Enemyのなかで健在なやつらだけに条件を絞って、その最低値を求めて下さい
		int minHp = en.icons.Where((e)=>!e.IsHPZero()).Min((em)=>em.hp);
		//その中でminHpと最低体力が同じだったやつらの中で一番早くquestに追加された敵を返して下さい。
		emIcon = en.icons.FirstOrDefault(e=>e.hp == minHp);
		// emIcon is the first icon in list order whose hp equals the lowest living hp; with living
		// hps 30, 12, 12 it is the second icon. If every enemy is already at zero HP, the earlier
		// branch returns LastAttackEnmey instead.
		if(emIcon != null){
			heroHolder.LastAttackEnmey = emIcon;
		}
		return emIcon;
	}
}
