/*
 * Runs a character enhancement screen: the player picks experience items, sees a preview of the
 * resulting level and experience gauge, and sends the choice to the server. Init starts CoInit,
 * which loads the user's items if they are absent and then calls MakeList. MakeList builds one
 * ComposeItemFrame per eligible item master and wires the OK and Cancel buttons. Each frame calls
 * UpdateUIParam through HeaderUpdateAction whenever its count changes. OK runs OnItemCompose,
 * which waits for the request, reloads character and item data, plays the compose effect and then
 * runs the OnParentReset coroutine set by the caller.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ApiData;
using MasterData;

/// <summary>
/// 強化合成
/// </summary>
public class ComposePage : MonoBehaviour
{
	[SerializeField] Image icon = null;
	[SerializeField] Text textLv = null;
	[SerializeField] Text textName = null;
	[SerializeField] Text textExp = null;
	[SerializeField] Text textGageExp = null;
	[SerializeField] UIGage gageExp = null;
	[SerializeField] ScrollRect _scrollRect = null;
	[SerializeField] RectTransform spownTrans = null;
	[SerializeField] ComposeItemFrame prefabItemFrame = null;
	[SerializeField] EffectButton buttonOk = null;
	[SerializeField] EffectButton buttonCancel = null;
	[SerializeField] ComposeCharaEffect composeCharaEffect = null;

	ApiData.UserCharacter userChara = null;

	List<MasterData.ItemMaster> itemMstList = null;
	List<ApiData.ItemList> itemUserList = null;
	List<ComposeItemFrame> showList = null;

	int expAdd;

	public void Init(ApiData.UserCharacter _userChara)
	{
		StartCoroutine(CoInit(_userChara));
	}

	IEnumerator CoInit(ApiData.UserCharacter _userChara)
	{
		// Checked before the children are destroyed, so the scroll position is reset only when the
		// list starts out empty.
		bool isNeedResetPosition = spownTrans.childCount <= 0;

		UIUtil.DestoryChild(spownTrans);

		userChara = _userChara;
		if (StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserItem == null)
		{
			yield return StartCoroutine(StaticMonoBehaviour<UserDataManager>.instance.RequestUserItems(Hide));
		}

		StaticMonoBehaviour<ResourceManager>.instance.SetupCharacterThumbnailById(userChara.master_id, icon);

		MakeList();

		if (isNeedResetPosition)
		{
			// The list is scaled to zero for one frame and then restored before the scroll moves
			// to the top, where 1 is the top edge.
			_scrollRect.transform.localScale = Vector3.zero;
			yield return new WaitForEndOfFrame();
			_scrollRect.transform.localScale = Vector3.one;

			_scrollRect.verticalNormalizedPosition = 1f;
		}

		yield return new WaitForSeconds(0.1f);

		var tutorialState = StaticMonoBehaviour<UserDataManager>.instance.Proxy.SceneTutorialState;

		// The tutorial popup appears only while the flag is false. The flag is set and saved
		// inside the popup callback.
		if (tutorialState.character_compose == false)
		{
			UIManager.ShowPopup("PopupTutorialCharacterCompose", null, (data) =>
			{
				tutorialState.character_compose = true;
				StaticMonoBehaviour<UserDataManager>.instance.Proxy.SceneTutorialState = tutorialState;
				StaticMonoBehaviour<UserDataManager>.instance.SaveUserData(UserDataType.SCENE_TUTORIAL_STATE);
			});
		}
	}

	void MakeList()
	{
		expAdd = 0;

		int charaElement = StaticMonoBehaviour<MasterDataManager>.instance.GetCharaById(userChara.master_id).attribute;
		// Keeps item masters of type 0 whose attribute equals the character's attribute or equals
		// 10.
		itemMstList = StaticMonoBehaviour<MasterDataManager>.instance.GetItemMaster().Where((e) => e.type == 0).Where((e) => e.attribute == charaElement || e.attribute == 10).ToList();

		// Holds only the items the user owns, in the same order as itemMstList.
		itemUserList = new List<ItemList>();
		var userItem = StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserItem;
		foreach (var itr in itemMstList)
		{
			var data = userItem.Find((itrUser) => itrUser.item_id == itr.id);
			if (data != null)
			{
				itemUserList.Add(data);
			}
		}

		showList = new List<ComposeItemFrame>();
		foreach (var itr in itemMstList)
		{
			// Every eligible master gets a frame, and items the user does not own start with a
			// count of 0.
			var frame = Instantiate(prefabItemFrame, spownTrans);
			var data = itemUserList.Find((itrUser) => itrUser.item_id == itr.id);
			if (data != null)
			{
				frame.Setup(itr, data.num);
			}
			else
			{
				frame.Setup(itr, 0);
			}
			frame.HeaderUpdateAction = UpdateUIParam;
			showList.Add(frame);
		}

		UpdateUIParam();

		// These handlers are reassigned on every MakeList call, so each call replaces the previous
		// ones. OK does nothing unless some frame has UseNum above 0.
		buttonOk.OnClickWhenEffectOver = () =>
		{
			var usedFrames = showList.FindAll((e) => e.UseNum > 0);
			if (usedFrames.Count > 0)
			{
				StartCoroutine(OnItemCompose(usedFrames));
			}
		};

		buttonCancel.OnClickWhenEffectOver = () =>
		{
			showList.ForEach((e) => e.ResetNum());
			UpdateUIParam();
		};
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Reset(ApiData.UserCharacter _userChara)
	{
		// Unlike CoInit, this does not load items, reset the scroll or show the tutorial.
		UIUtil.DestoryChild(spownTrans);
		userChara = _userChara;

		MakeList();
	}

	public void Hide()
	{

	}

	void ZeroUseButtonActivate()
	{
		bool isAnyUsed = showList.Any((e) => e.UseNum > 0);
		buttonOk.SetButtonActive(isAnyUsed);
		buttonCancel.SetButtonActive(isAnyUsed);
	}

	public void UpdateUIParam()
	{
		ZeroUseButtonActivate();

		// Sums effect_value_1 times UseNum over the frames in use. For example, three items worth
		// 100 and one worth 50 give 350.
		expAdd = showList.Where((e) => e.IsUseZero() == false).Sum((e) => e.ItemMaster.effect_value_1 * e.UseNum);

		var master = StaticMonoBehaviour<MasterDataManager>.instance.GetCharaById(userChara.master_id);
		textName.text = master.name;

		// Example: if the current level starts at 1000 exp, the next level at 1500, and exp plus
		// expAdd is 1200, then gageExp is 200, max is 500 and nextExpPer is 300. When the current
		// level equals max_level, the next row is the current row, so max becomes 0.
		var expFrontNowData = StaticMonoBehaviour<MasterDataManager>.instance.GetExpFrontByExpForNow(master.rarity, userChara.max_level, userChara.exp + expAdd);
		var expFrontNextData = StaticMonoBehaviour<MasterDataManager>.instance.GetExpFrontByLevel(Mathf.Min(expFrontNowData.lv + 1, userChara.max_level), master.rarity);
		var expFrontMaxData = StaticMonoBehaviour<MasterDataManager>.instance.GetExpFrontByLevel(userChara.max_level, master.rarity);

		bool isLvMax = expFrontNowData.lv >= userChara.max_level;
		// Capped at the max level's threshold, so extra items never push the preview past it.
		int exp = Mathf.Min(expFrontMaxData.exp, userChara.exp + expAdd);
		int gageExp = exp - expFrontNowData.exp;
		int max = expFrontNextData.exp - expFrontNowData.exp;
		int nextExpPer = expFrontNextData.exp - exp;

		showList.ForEach((e) => 
		{
			e.LockOverrideButtonUp = isLvMax;
			e.UpdateButtonUsed();
		});

		textLv.text = CardUtility.HPSlashString(expFrontNowData.lv, userChara.max_level);
		textExp.text = nextExpPer.ToString();
		textGageExp.text = CardUtility.HPSlashString(gageExp, max);
		this.gageExp.MaxNum = max;
		this.gageExp.CurrentNum = gageExp;
	}

	IEnumerator OnItemCompose(List<ComposeItemFrame> frames)
	{
		buttonOk.SetButtonActive(false);
		buttonCancel.SetButtonActive(false);

		// Item ids and counts go as two parallel lists in the same frame order.
		int packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestExecUseItems(userChara.master_id, frames.Select((e) => e.ItemMaster.id).ToList(), frames.Select((e) => e.UseNum).ToList());
		// Polls once per second until the manager is no longer busy.
		while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
		{
			yield return new WaitForSeconds(1.0f);
		}
		yield return new WaitForEndOfFrame();

		// On failure the buttons are re-enabled and the current selections are left unchanged.
		if (HTTP.PacketSuccession(packetNumber) == false)
		{
			Debug.Log("通信失敗: 強化合成");

			buttonOk.SetButtonActive(true);
			buttonCancel.SetButtonActive(true);
			yield break;
		}

		ApiData.ResultUseExpItem data = StaticMonoBehaviour<UserDataManager>.instance.Proxy.DataResultUseExpItem;

		bool isSucceeded = true;
		// isSucceeded turns false only if the fetch invokes its failure callback.
		yield return StartCoroutine(StaticMonoBehaviour<UserDataManager>.instance.FetchUserCharacterFinish(() => { isSucceeded = false; }));

		yield return StartCoroutine(StaticMonoBehaviour<UserDataManager>.instance.RequestUserItems(Hide));

		composeCharaEffect.UseItemData(frames);
		composeCharaEffect.gameObject.SetActive(true);
		// When the effect ends, it runs OnParentReset and hides itself.
		composeCharaEffect.CbEnd = () => 
		{
			StartCoroutine(OnParentReset);

			composeCharaEffect.gameObject.SetActive(false);
		};
		yield return StartCoroutine(composeCharaEffect.Init());

		// The buttons come back only after the effect's Init coroutine finishes.
		buttonOk.SetButtonActive(true);
		buttonCancel.SetButtonActive(true);

		if (isSucceeded)
		{
			yield return StartCoroutine(OnParentReset);
		}

		Debug.Log(string.Format("強化: {0}", isSucceeded ? "成功" : "失敗"));

		yield return null;
	}

	/// <summary>
	/// Must be assigned before OK is pressed; only this class can read it.
	/// </summary>
	public IEnumerator OnParentReset { private get; set; }
}
