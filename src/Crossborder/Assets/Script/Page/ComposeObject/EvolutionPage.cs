/*
 * Shows a character's limit-break screen: its fragment count against the amount needed, a button
 * that unlocks when enough fragments are held, and a list of stages that drop the fragment. Init
 * rebuilds everything, while Reset refreshes only the stars, count, gauge and button. After a
 * successful request, OnCharaEvo plays the limit-break effect. When that effect ends, it runs the
 * OnParentReset coroutine that the parent page must assign.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ApiData;
using MasterData;

/// <summary>
/// 限界突破.cs
/// </summary>
public class EvolutionPage : MonoBehaviour
{
	[SerializeField] Image icon = null;
	[SerializeField] Text textName = null;
	[SerializeField] UIEvolutionStar evoStar = null;
	[SerializeField] Image iconFragment = null;
	[SerializeField] Text textFragmentName = null;
	[SerializeField] Text textFragmentNum = null;
	[SerializeField] UIGage gage = null;
	[SerializeField] ScrollRect _scrollRect = null;
	[SerializeField] RectTransform spownTrans = null;
	[SerializeField] FragmentGetStageFrame prefabFrame = null;
	[SerializeField] Text textNoOpenQuest = null;
	[SerializeField] EffectButton button = null;
	[SerializeField] LimitBreakEffect limitBreakEffect = null;
	[SerializeField] UIGage uiGage = null;

	ApiData.UserCharacter userChara = null;

	public void Init(ApiData.UserCharacter _userChara)
	{
		StartCoroutine(CoInit(_userChara));
	}

	IEnumerator CoInit(ApiData.UserCharacter _userChara)
	{
		// The scroll position is reset only when the list was empty before, so re-showing a filled
		// list keeps where the user was.
		bool isNeedResetPosition = spownTrans.childCount <= 0;

		UIUtil.DestoryChild(spownTrans);

		userChara = _userChara;
		if (userChara == null)
		{
			yield break;
		}
		ApiData.UserCharacter user = this.userChara;

		MasterData.MasterCharcter mstChara = StaticMonoBehaviour<MasterDataManager>.instance.GetCharaById(user.master_id);

		StaticMonoBehaviour<ResourceManager>.instance.SetupCharacterThumbnailById(user.master_id, icon);
		textName.text = mstChara.name;
		evoStar.Evolution(user.evolve);

		textFragmentName.text = string.Format("{0}の欠片", mstChara.name);
		// piece_id 取得
		var charaPieceList = (List<ApiData.CharacterPiece>)StaticMonoBehaviour<ApiDataManager>.instance.GetApiData(ApiDataEnum.CHARACTER_PIECE);
		if (charaPieceList == null)
		{
			yield break;
		}
		// Only the first piece entry for this character is used; with none, the screen stops after
		// the name and stars.
		var charaGetPiece = charaPieceList.FirstOrDefault((e) => e.character_id == user.master_id);
		if (charaGetPiece == null)
		{
			yield break;
		}
		StaticMonoBehaviour<ResourceManager>.instance.SetupCharacterPartsThumbnailById(charaGetPiece.piece_id, iconFragment);

		textFragmentNum.text = CardUtility.HPSlashString(charaGetPiece.cnt, charaGetPiece.next_piece);
		gage.MaxNum = charaGetPiece.next_piece;
		gage.CurrentNum = charaGetPiece.cnt;

		bool isFragmentOver = charaGetPiece.cnt >= charaGetPiece.next_piece;
		// Limit break is offered only when held fragments are at least the required count and the
		// evolve level is below 5.
		bool isEvoMax = user.evolve >= 5;		// 進化最大は対象外
		bool isEvo = isFragmentOver && (isEvoMax == false);
		button.SetButtonActive(isEvo);
		button.OnClickWhenEffectOver = () =>
		{
			StartCoroutine(OnCharaEvo(this.userChara.master_id));
			Debug.Log("合成じゃボケ");
		};

		// Waiting here means CoInit ends only after the stage list is built.
		yield return StartCoroutine(ShowList(charaGetPiece, isNeedResetPosition));
	}

	IEnumerator ShowList(ApiData.CharacterPiece piece, bool isNeedResetPosition)
	{
		textNoOpenQuest.enabled = false;

		// StageClearList
		var stageClearList = StaticMonoBehaviour<UserDataManager>.instance.Proxy.StageClearList;
		// The clear list is fetched from the server only when it has never been loaded.
		if (stageClearList == null)	// StageOpenListが初回null
		{
			yield return StartCoroutine(ConnectServerStageClearList());
		}
		stageClearList = StaticMonoBehaviour<UserDataManager>.instance.Proxy.StageClearList;

		var stageMstList = StaticMonoBehaviour<MasterDataManager>.instance.FindSamFragmentStage(piece.piece_id);

		bool isZeroOpenQuest = true;
		foreach (var itr in stageMstList)
		{
			// A stage counts as unlocked only when a clear record matches it on all four keys:
			// event, difficulty, quest and stage.
			bool isUnlock = stageClearList.Any((itrClear) => 
			{
				return itrClear.event_id == itr.event_id && itrClear.difficulty == itr.difficulty && itrClear.quest_id == itr.quest_id && itrClear.stage_id == itr.stage_id;
			});

			// マスタ参照して選択ボタン生成
			var frame = Instantiate(prefabFrame, spownTrans);
			frame.Setup(itr, isUnlock);

			isZeroOpenQuest = false;
		}

		textNoOpenQuest.enabled = isZeroOpenQuest;

		// 中身を生成し終えたのでスクロールをいじっても大丈夫そう
		if (isNeedResetPosition && isZeroOpenQuest == false)
		{
			// Hiding the scroll view for one frame lets the new children lay out before scrolling
			// to the top (1 is the top).
			_scrollRect.transform.localScale = Vector3.zero;
			yield return new WaitForEndOfFrame();
			_scrollRect.transform.localScale = Vector3.one;

			_scrollRect.verticalNormalizedPosition = 1f;
		}
	}

	IEnumerator ConnectServerStageClearList()
	{
		// 通信終わるまで待つ
		while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
		{
			yield return null;
		}

		// 関連StageOpenList取得
		int packetNumberOpenList = StaticMonoBehaviour<UserDataManager>.instance.RequestStageClearList();
		// Waits for the request to finish; the response fills Proxy.StageClearList, which ShowList
		// re-reads.
		while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
		{
			yield return null;
		}

		if (!HTTP.PacketSuccession(packetNumberOpenList))
		{
			yield break;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Reset(ApiData.UserCharacter _userChara)
	{
		userChara = _userChara;
		if (userChara == null)
		{
			return;
		}
		ApiData.UserCharacter user = this.userChara;

		MasterData.MasterCharcter mstChara = StaticMonoBehaviour<MasterDataManager>.instance.GetCharaById(user.master_id);

		evoStar.Evolution(user.evolve);

		// piece_id 取得
		var charaPieceList = (List<ApiData.CharacterPiece>)StaticMonoBehaviour<ApiDataManager>.instance.GetApiData(ApiDataEnum.CHARACTER_PIECE);
		if (charaPieceList == null)
		{
			return;
		}
		var charaGetPiece = charaPieceList.FirstOrDefault((e) => e.character_id == user.master_id);
		if (charaGetPiece == null)
		{
			return;
		}

		textFragmentNum.text = CardUtility.HPSlashString(charaGetPiece.cnt, charaGetPiece.next_piece);
		gage.MaxNum = charaGetPiece.next_piece;
		gage.CurrentNum = charaGetPiece.cnt;

		bool isFragmentOver = charaGetPiece.cnt >= charaGetPiece.next_piece;
		bool isEvoMax = user.evolve >= 5;		// 進化最大は対象外
		bool isEvo = isFragmentOver && (isEvoMax == false);
		button.SetButtonActive(isEvo);
		button.OnClickWhenEffectOver = () =>
		{
			StartCoroutine(OnCharaEvo(this.userChara.master_id));
			Debug.Log("合成じゃボケ");
		};
	}

	IEnumerator OnCharaEvo(int character_master_id)
	{
		// Disabled first so a second click cannot send a duplicate request while this one is
		// pending.
		button.SetButtonActive(false);

		int packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestCharacterMakePiece(character_master_id);
		while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
		{
			// Polls once a second until the request is no longer busy.
			yield return new WaitForSeconds(1.0f);
		}
		yield return new WaitForEndOfFrame();

		if (HTTP.PacketSuccession(packetNumber) == false)
		{
			yield break;
		}

		ApiData.CharacterMakePiece data = StaticMonoBehaviour<UserDataManager>.instance.Proxy.CharacterMakePiece;
		// When the server reports that no limit break took place, the button is re-enabled and no
		// effect is played.
		if (data.character_make_piece == false)
		{
			button.SetButtonActive(true);
			yield break;
		}

		bool isSucceeded = true;
		// Refreshes the user's character data; isSucceeded turns false only if the error callback
		// is invoked.
		yield return StartCoroutine(StaticMonoBehaviour<UserDataManager>.instance.FetchUserCharacterFinish(() => { isSucceeded = false; }));

		limitBreakEffect.gameObject.SetActive(true);
		// The callback is set before Init so it is in place when the effect ends.
		limitBreakEffect.CbEnd = () => 
		{
			StartCoroutine(OnParentReset);

			limitBreakEffect.gameObject.SetActive(false);
		};
		limitBreakEffect.character_master_id = character_master_id;
		yield return StartCoroutine(limitBreakEffect.Init());

		button.SetButtonActive(true);

		Debug.Log(string.Format("限界突破: {0}", isSucceeded ? "成功" : "失敗"));
	}

	public IEnumerator OnParentReset { private get; set; }
}
