/*
 * Plays the result effect after experience items are spent on a character. It reads the server
 * result and shows the character image and icons for up to ten of the used items, strongest first.
 * Once the Animator has played through, it animates an experience gauge from the old total to the
 * new one. Update starts the gauge, then each frame Compute advances the shown experience and
 * GageUpdate redraws level, remaining experience and gauge. UseItemData must supply the frames
 * before Init enumerates them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class ComposeCharaEffect : MonoBehaviour {
	/// <summary>
	/// Animator state that SkipAnimation jumps to so the item effect shows its final pose.
	/// </summary>
	private string ANIMATION_END = "ComposeCharaEnd";

	[SerializeField]
	private Animator _animator;
	bool isResourceLoad = true;
	bool isFinish;

	// ユーザースキル用変数群
	ApiData.UserCharacter userCharacter;
	MasterData.MasterCharcter mstCharacter;

	// 経験値追加UI用変数群
	[SerializeField] private Image[] imageChara;				// 元画像はCH_ST_角切りでりん（120×120ピクセル）

	[SerializeField] private Image[] imageFragments;	// 元画像は素材（128×128pixel)

	[SerializeField] private Text textLv;					// レベル表示
	[SerializeField] private Text textMaxLv;				// キャラの最大レベル
	[SerializeField] private Text textExp;					// あと何EXPであがるかの表記(Lvupまで\d)
	[SerializeField] private UIGage gageExp;				// 経験値ゲージ
	/// <summary>
	/// Runs from 0 up to getExp; equality marks the gauge as done and changes what the skip button
	/// does.
	/// </summary>
	int expAdd = 0;											// アニメしながら追加して見せる何か用変数
	int getExp = 0;											// 今回の総Exp
	int preExp = 0;											// レベルアップ画面に入る前のEXP
	/// <summary>
	/// Set to the new total experience from the result, not to a level.
	/// </summary>
	int maxExp = 0;											// キャラのLv最大値

	public EffectButton buttonSkip;

	List<ComposeItemFrame> frames;
	List<MasterData.ItemMaster> items;

	bool isGageAnime;
	bool isGageAnimeSkip;
	AudioChannel _gageSE;
	/// <summary>
	/// Stays -1 until Update or SkipAnimation stores the level at pre_exp; GageUpdate compares it
	/// with the character's level.
	/// </summary>
	private int _preLevel = -1;
	private bool _playedLvUpSE = false;

	public System.Action CbEnd;

	public IEnumerator Init() {
		// ヘッダー非表示にする
		UIManager.DrawShareMenu(false, true, true);

		isFinish = false;
		isResourceLoad = true;
		_playedLvUpSE = false;

		//スキップボタン表示
		buttonSkip.SetActive(true);
		// While the gauge is still filling, the first press skips the animation and the gauge; a
		// press after expAdd reaches getExp restores the header and calls CbEnd.
		buttonSkip.OnClickWhenEffectOver = () =>
		{
			// 経験値上げ終わってスキップしようとしてたらヘッダー表示して終わる
			if (expAdd == getExp) {
				// ヘッダー表示して素材選択
				UIManager.DrawShareMenu(true, true, true);

				if(CbEnd != null) {
					CbEnd();
				}
			} else {
				if (!isFinish) {
					SkipAnimation();
				}
				isGageAnimeSkip = true;
			}
		};

		isGageAnime		= false;
		isGageAnimeSkip	= false;
		expAdd			= 0;
		getExp			= 0;
		preExp			= 0;
		maxExp			= 0;

		var result	= StaticMonoBehaviour<UserDataManager>.instance.Proxy.DataResultUseExpItem;
		userCharacter = StaticMonoBehaviour<UserDataManager>.instance.GetUserCharacterByMasterId(result.chara_id);
		mstCharacter = StaticMonoBehaviour<MasterDataManager>.instance.GetCharaById(result.chara_id);
		// ユーザースキル用変数群初期化
		getExp		= result.exp - result.pre_exp;
		maxExp		= result.exp;
		preExp		= result.pre_exp;

		List<MasterData.ItemMaster> sortList = new List<MasterData.ItemMaster>();
		foreach(ComposeItemFrame cif in frames) {
			for(int i = 0; i < cif.UseNum; i++) {
				sortList.Add(cif.ItemMaster);
			}
		}
		// Each use adds one entry, so a frame with UseNum 3 counts three times; sorting descending
		// by effect_value_1 puts the strongest items first.
		sortList.Sort((MasterData.ItemMaster a, MasterData.ItemMaster b) => {
			return b.effect_value_1 - a.effect_value_1;
		});

		items = new List<MasterData.ItemMaster>();
		// At most ten entries are shown, and each indexes imageFragments, so that array needs at
		// least useNum slots.
		int useNum = Mathf.Min(10, sortList.Count);
		for(int i = 0; i < useNum; i++) {
			items.Add(sortList[i]);
		}

		StaticMonoBehaviour<ResourceManager>.instance.SetupCharacterStandById(result.chara_id, (Sprite s) => {
			for(int i = 0; i < imageChara.Length; i++) {
				imageChara[i].sprite = s;
			}
		});

		for(int i = 0; i < items.Count; i++) {
			// Copied per iteration so the load callback writes to its own slot.
			int index = i;
			int id = items[index].id;
			StaticMonoBehaviour<ResourceManager>.instance.SetupItemIconNoFrameById(id, (Sprite s) => {
				imageFragments[index].sprite = s;
			});
		}

		AudioManager.PlayEffect(AudioConstants.SE(SE.SE35_COMPOSE_CHARA), 1f, 128);

		// 結果演出開始
		_animator.SetInteger("itemNum", useNum);

		yield return null;
	}

	public void Compute() {
		// Finds the level record at the currently shown total and the next one, capped at
		// max_level.
		var behindExpLevel = StaticMonoBehaviour<MasterDataManager>.instance.GetExpFrontByExpForNow(mstCharacter.rarity, userCharacter.max_level, preExp + expAdd);
		var nextExpLevel = StaticMonoBehaviour<MasterDataManager>.instance.GetExpFrontByLevel(Mathf.Min(behindExpLevel.lv + 1, userCharacter.max_level), mstCharacter.rarity);

		bool isLevelCap = behindExpLevel.lv >= userCharacter.max_level;
		// Sets the step to half a level per second, at least 1, e.g. a span of 1000 at deltaTime
		// 0.016 adds 8 per frame. At the cap the span is 0, so the step is 1.
		int expPerLevel = nextExpLevel.exp - behindExpLevel.exp;

		// 1sec 0.5Lv上がるイメージ
		int add = Mathf.Max(1, (int)(expPerLevel * Time.deltaTime * 0.5f));

		expAdd += add;
		expAdd = Mathf.Min(getExp, expAdd);

		// After a skip press the shown total jumps straight to the end.
		if (isGageAnimeSkip) {
			expAdd = getExp;
		}

		// 経験値を0になるようにゲージが動き終わったら終了
		if (expAdd == getExp) {
			// Clearing this stops Update from calling Compute and GageUpdate.
			isGageAnime = false;
			AudioManager.StopEffect(_gageSE);
		}
	}

	public void GageUpdate() {
		// ゲージ増減
		var result = StaticMonoBehaviour<UserDataManager>.instance.Proxy.DataResultUseExpItem;
		
		var behindExpLevel = StaticMonoBehaviour<MasterDataManager>.instance.GetExpFrontByExpForNow(mstCharacter.rarity, userCharacter.max_level, preExp + expAdd);
		var nextExpLevel = StaticMonoBehaviour<MasterDataManager>.instance.GetExpFrontByLevel(Mathf.Min(behindExpLevel.lv + 1, userCharacter.max_level), mstCharacter.rarity);
		var max_exp = StaticMonoBehaviour<MasterDataManager>.instance.GetExpFrontByLevel(userCharacter.max_level, mstCharacter.rarity);
		bool isLvCap = behindExpLevel.lv >= userCharacter.max_level;
		// Clamped at the max level's threshold so the gauge and text stop there.
		int nowExp = Mathf.Min(max_exp.exp, preExp + expAdd);

		// Shows progress inside the current level, e.g. thresholds 1000 and 1500 with 1200 shown
		// give 200 of 500, with 300 left.
		int gageMaxPerLevel = nowExp - behindExpLevel.exp;
		int gageMax = nextExpLevel.exp - behindExpLevel.exp;
		// 0になるまで
		int left = nextExpLevel.exp - nowExp;

		textLv.text = behindExpLevel.lv.ToString();
		textMaxLv.text = userCharacter.max_level.ToString();
		textExp.text = left.ToString();
		gageExp.MaxNum = gageMax;
		gageExp.CurrentNum = gageMaxPerLevel;

		// Plays the level-up sound once, when the shown level reaches the character's level and
		// that level is above the starting level.
		if(!_playedLvUpSE
			&& _preLevel < userCharacter.level
			&& behindExpLevel.lv == userCharacter.level) {// バグってたら鳴らないから必ずlevelupで加算されることを信じる
			_playedLvUpSE = true;
			AudioManager.PlayEffectAndCloseBefore(SE.SE47_LEVEL_UP, 1f);
		}
	}

	public void Update() {
		// normalizedTime of 1 or more means the current layer-0 state has played through once;
		// isFinish makes this branch run once.
		if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f && !isFinish) {
			// 終了処理用
			isFinish = true;

			// 経験値増減アニメ
			isGageAnime = true;

			_preLevel = StaticMonoBehaviour<MasterDataManager>.instance.GetExpFrontByExpForNow(mstCharacter.rarity, userCharacter.max_level, StaticMonoBehaviour<UserDataManager>.instance.Proxy.DataResultUseExpItem.pre_exp).lv;

			_gageSE = AudioManager.PlayLoopEffect(AudioConstants.SE(SE.SE29_RESULT_COUNT_UP), 1f, 128);
		}

		if (isGageAnime) {
			Compute();
			GageUpdate();
		}
	}

	public void UseItemData(List<ComposeItemFrame> _frames)
	{
		frames = _frames;
	}

	/// <summary>素材投入の演出を中止して最後の状態まで飛ばす</summary>
	void SkipAnimation()
	{
		// Sets the same flags and start level as Update, so Update's start branch is not taken
		// afterwards.
		_animator.Play(ANIMATION_END);
		isFinish = true;
		isGageAnime = true;
		_preLevel = StaticMonoBehaviour<MasterDataManager>.instance.GetExpFrontByExpForNow(mstCharacter.rarity, userCharacter.max_level, StaticMonoBehaviour<UserDataManager>.instance.Proxy.DataResultUseExpItem.pre_exp).lv;
	}
}
