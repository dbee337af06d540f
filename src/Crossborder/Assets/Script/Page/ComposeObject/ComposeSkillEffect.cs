/*
 * Plays the skill-experience merge effect, then animates the skill level gauge from the old total
 * to the new one. UseItemData must hand over the item frames before the Init coroutine runs,
 * because Init reads them to pick and order the fragment icons. Update waits for the first
 * animator layer to finish, then runs Compute and GageUpdate each frame until the added experience
 * reaches the gained amount. The skip button shares the flags isFinish and isGageAnimeSkip with
 * that loop, and CbEnd is invoked only after the gauge is full.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ApiData;
using MasterData;

/// <summary>
/// スキル合成エフェクト.cs
/// </summary>
public class ComposeSkillEffect : MonoBehaviour
{
	[SerializeField] Animator _animator = null;
	[SerializeField] Image[] imageChara = null;
	[SerializeField] Image[] imageFragments = null;
	[SerializeField] Text textLv = null;
	[SerializeField] Text textMaxLv = null;
	[SerializeField] Text textExp = null;

	[SerializeField] UIGage gageExp = null;
	public EffectButton buttonSkip = null;

	public Action CbEnd = null;

	/// <summary>
	/// Set once the intro animation has played out or been skipped, so the gauge phase is started
	/// only once.
	/// </summary>
	bool isFinish = false;
	List<ComposeItemFrame> frames = null;
	List<MasterData.ItemMaster> items = null;
	ApiData.UserCharacter userCharacter = null;
	MasterData.MasterCharcter mstCharacter = null;
	string ANIMATION_END = "ComposeSkillEnd";
	AudioChannel _gageSE;
	/// <summary>
	/// Experience shown so far, counted from the pre-merge total; it climbs toward getExp.
	/// </summary>
	int expAdd;
	int getExp;
	int preExp;
	int maxExp;
	bool isGageAnime;
	bool isGageAnimeSkip;
	bool _playedLvUpSE;

	bool isResourceLoad = true;
	int _preLevel = -1;

	public IEnumerator Init()
	{
		UIManager.DrawShareMenu(false);

		isFinish = false;
		isResourceLoad = true;
		_playedLvUpSE = false;
		buttonSkip.SetActive(true);

		// A click first jumps the intro to its end and makes the next Compute fill the gauge at
		// once; a click after the gauge is full closes the effect. If the merge gained no
		// experience, both values are zero and the first click closes it.
		buttonSkip.OnClickWhenEffectOver = () => 
		{
			if (expAdd == getExp)
			{
				UIManager.DrawShareMenu(true);
				CbEnd?.Invoke();
			}
			else
			{
				if (isFinish == false) SkipAnimation();

				isGageAnimeSkip = true;
			}
		};

		isGageAnime = false;
		isGageAnimeSkip = false;
		expAdd = 0;
		getExp = 0;
		preExp = 0;
		maxExp = 0;

		// 経験値計算
		var resultData = StaticMonoBehaviour<UserDataManager>.instance.Proxy.DataResultUseExpItem;
		userCharacter = StaticMonoBehaviour<UserDataManager>.instance.GetUserCharacterByMasterId(resultData.chara_id);
		mstCharacter = StaticMonoBehaviour<MasterDataManager>.instance.GetCharaById(resultData.chara_id);
		// Worked example: pre 1200 and new 1500 give getExp 300, so the gauge animates through 300
		// points starting at 1200.
		getExp = resultData.skill_exp - resultData.skill_pre_exp;
		maxExp = resultData.skill_exp;
		preExp = resultData.skill_pre_exp;

		// 経験値順にアイテムアニメーションを合わせるため、経験値順にソート
		List<MasterData.ItemMaster> sortList = new List<ItemMaster>();
		foreach (var itr in frames)
		{
			for (int i = 0; i < itr.UseNum; ++i)
			{
				sortList.Add(itr.ItemMaster);
			}
		}
		// Sorts in descending order of effect_value_1, one entry per used unit. Frames A(100)×2
		// and B(500)×1 give [B, A, A].
		sortList.Sort((a, b) => { return b.effect_value_1 - a.effect_value_1; });
		items = new List<ItemMaster>();
		// 表示できる最大数分を引っこ抜く
		int useNum = Mathf.Min(10, sortList.Count);
		for (int i = 0; i < useNum; ++i)
		{
			items.Add(sortList[i]);
		}

		// キャラ画像
		StaticMonoBehaviour<ResourceManager>.instance.SetupCharacterStandById(resultData.chara_id, (e) =>
		{
			for (int i = 0; i < imageChara.Length; ++i)
			{
				imageChara[i].sprite = e;
			}
		});

		// フラグメント
		for (int i = 0; i < items.Count; ++i)
		{
			int index = i;
			int item_id = items[index].id;
			StaticMonoBehaviour<ResourceManager>.instance.SetupItemIconNoFrameById(item_id, (e) =>
			{
				imageFragments[index].sprite = e;
			});
		}

		AudioManager.PlayEffect(AudioConstants.SE(SE.SE36_COMPOSE_SKILL), 1.0f, 128);
		// The animator uses itemNum to pick how many fragment slots to animate.
		_animator.SetInteger("itemNum", useNum);

		yield return null;
	}

	public void Compute()
	{
		int skillMaxLevel = userCharacter.GetEvoSkillMaxLv();
		var nowData = (StaticMonoBehaviour<MasterDataManager>.instance.GetExpSkillByExpForNow(skillMaxLevel, preExp + expAdd));
		var nextData = (StaticMonoBehaviour<MasterDataManager>.instance.GetExpSkillByLevel(Mathf.Min(nowData.lv + 1, skillMaxLevel)));
		var maxData = (StaticMonoBehaviour<MasterDataManager>.instance.GetExpSkillByLevel(skillMaxLevel));

		int max = nextData.exp - nowData.exp;

		// Each frame adds the current level's span scaled by frame time, so one level fills in
		// about a second. A span of 600 at 0.016 s adds 9, and at least 1 is always added.
		var calc = Mathf.Max(1, (int)(max * Time.deltaTime * 1.0f));
		expAdd += calc;

		// Clamping keeps the total from going past the gained amount, which is the condition that
		// ends the loop below.
		expAdd = Mathf.Min(getExp, expAdd);

		if (isGageAnimeSkip)
		{
			expAdd = getExp;
		}

		if (expAdd == getExp)
		{
			isGageAnime = false;

			AudioManager.StopEffect(_gageSE);
		}
	}

	public void GageUpdate()
	{
		// 経験値ゲージ計算
		var resultData = StaticMonoBehaviour<UserDataManager>.instance.Proxy.DataResultUseExpItem;
		int skillMaxLevel = userCharacter.GetEvoSkillMaxLv();
		var nowData = StaticMonoBehaviour<MasterDataManager>.instance.GetExpSkillByExpForNow(skillMaxLevel, preExp + expAdd);
		var nextData = StaticMonoBehaviour<MasterDataManager>.instance.GetExpSkillByLevel(Mathf.Min(nowData.lv + 1, skillMaxLevel));
		var maxData = StaticMonoBehaviour<MasterDataManager>.instance.GetExpSkillByLevel(skillMaxLevel);

		bool isLvMax = nowData.lv >= skillMaxLevel;
		// The total is capped at the max-level threshold; at max level nextData equals nowData, so
		// the gauge max becomes 0.
		int exp = Mathf.Min(maxData.exp, preExp + expAdd);
		int gageExp = exp - nowData.exp;
		int max = nextData.exp - nowData.exp;
		int nextExpPer = nextData.exp - exp;

		textLv.text = nowData.lv.ToString();
		textMaxLv.text = skillMaxLevel.ToString();
		textExp.text = nextExpPer.ToString();
		this.gageExp.MaxNum = max;
		this.gageExp.CurrentNum = gageExp;

		// Plays the level-up sound once, when the displayed level reaches the character's level
		// and the starting level was below it.
		if(_playedLvUpSE == false && _preLevel < userCharacter.level && nowData.lv == userCharacter.level)
		{
			_playedLvUpSE = true;
			AudioManager.PlayEffectAndCloseBefore(SE.SE47_LEVEL_UP);
		}
	}

	public void Update()
	{
		// normalizedTime reaches 1 when the current state on layer 0 has played through once.
		if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f && isFinish == false)
		{
			isFinish = true;

			// Records the starting skill level for the level-up sound check in GageUpdate.
			_preLevel = StaticMonoBehaviour<MasterDataManager>.instance.GetExpSkillByExpForNow(userCharacter.GetEvoSkillMaxLv(), StaticMonoBehaviour<UserDataManager>.instance.Proxy.DataResultUseExpItem.skill_pre_exp).lv;
			isGageAnime = true;
			_gageSE = AudioManager.PlayLoopEffect(AudioConstants.SE(SE.SE29_RESULT_COUNT_UP), 1.0f, 128);
			buttonSkip.SetActive(true);
		}

		if (isGageAnime == true)
		{
			// Compute runs first so the gauge and texts show this frame's total.
			Compute();

			GageUpdate();
		}
	}

	public void UseItemData(List<ComposeItemFrame> _frames)
	{
		frames = _frames;
	}

	void SkipAnimation()
	{
		_animator.Play(ANIMATION_END);

		isFinish = true;
		isGageAnime = true;
		_preLevel = StaticMonoBehaviour<MasterDataManager>.instance.GetExpFrontByExpForNow(mstCharacter.rarity, userCharacter.max_level, StaticMonoBehaviour<UserDataManager>.instance.Proxy.DataResultUseExpItem.pre_exp).lv;
	}
}
