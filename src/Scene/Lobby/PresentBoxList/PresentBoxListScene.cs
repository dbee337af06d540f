/*
 * Builds the present box screen: on start it loads the list UI prefab, fills pDatas with presents
 * fetched from the server, loads their icons and hands the dictionary to PresentBoxList. Receiving
 * one or all presents sends a request through UserDataManager and then runs the shared
 * ReceivePresent coroutine, which waits for the request, filters the results and reports them
 * through the caller's callback. After a successful receive, user info, characters (if one was
 * granted), items and character pieces are refetched and the header is redrawn. pDatas is shared
 * by all paths, and receive callbacks update status in place on its entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PresentBoxListScene : SceneBase
{
	/// <summary>
	/// Instance of the list UI loaded from a prefab in OnStart, then used to load icons and render
	/// pDatas.
	/// </summary>
	private PresentBoxList presentBoxList;

	/// <summary>
	/// Present entries keyed by present id; entries are replaced by id on each fetch, and status is
	/// set to 1 in place when a receive succeeds.
	/// </summary>
	private Dictionary<int, PresentBoxListItemData> pDatas = new Dictionary<int, PresentBoxListItemData>();

	private void Awake()
	{
		// The start coroutine is not started here; it is stored in m_SceneStart on the base class.
		base.m_SceneStart = this.OnStart();
	}

	private IEnumerator OnStart()
	{
		UIManager.DrawShareMenu(true, true, true);
		// The instance is parented under this scene and its local position and scale are reset so
		// it sits at the scene origin at normal size.
		this.presentBoxList = ResourceManager.LoadPrefab("Prefabs/UI/PresentBoxList").GetComponent<PresentBoxList>();
		this.presentBoxList.transform.SetParent(base.transform);
		this.presentBoxList.transform.localPosition = Vector3.zero;
		this.presentBoxList.transform.localScale = Vector3.one;
		this.pDatas = new Dictionary<int, PresentBoxListItemData>();
		// Fetches presents not yet received (false) into pDatas; this has to finish before icons
		// are loaded and Init reads the dictionary.
		yield return StartCoroutine(this.GetPresentListFromServer(false, delegate
		{
		}));
		yield return StartCoroutine(this.presentBoxList.SetIconSprite(this.pDatas));
		this.presentBoxList.Init(ref this.pDatas, this);
		// The scene reports READY only after the list has been filled and initialised.
		this.m_State = SceneBase.SCENE_STATE.READY;
		yield return null;
		yield break;
	}

	public void BackToMenu()
	{
		// Leaving is ignored while a UserDataManager request is in flight.
		if (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
		{
			return;
		}
		SceneDirector.instance.NextScene(Scenes.MAIN, null, UIManager.TransitionType.Default);
	}

	public void GetAllNotGetPresent(PresentGetCallbackDel onServerCallback)
	{
		// On failure the callback gets the failure as is and no popup is shown. On success each
		// entry is marked received when a result with the same id has result true.
		this.ReceiveAllPresent(delegate(bool isSuccess, List<ApiData.PresentReceive> prResult)
		{
			if (!isSuccess)
			{
				onServerCallback(isSuccess, prResult);
				return;
			}
			foreach (KeyValuePair<int, PresentBoxListItemData> current in this.pDatas)
			{
				foreach (ApiData.PresentReceive current2 in prResult)
				{
					// Example: an entry with id 5 and status 0 plus a result {id 5, result true}
					// becomes status 1; a result {id 6, result false} leaves entry 6 at 0.
					if (current.Value.ID == current2.id && current.Value.PresentData.status == 0 && current2.result)
					{
						current.Value.PresentData.status = 1;
					}
				}
			}
			// The popup gets every entry in pDatas and the raw result list, so it can match items
			// against results itself.
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary["itemDatas"] = this.pDatas.Values.ToList<PresentBoxListItemData>();
			dictionary["pReceives"] = prResult;
			UIManager.ShowPopup("PopupGetAllPresent", dictionary, null);
			onServerCallback(isSuccess, prResult);
		});
	}

	public void GetOneNotGetPresent(PresentBoxListItemData itemData, PresentGetCallbackDel onServerCallback)
	{
		if (itemData == null)
		{
			return;
		}
		// The status is set to 1 only after the server reports success; the callback runs either
		// way.
		this.ReceiveOnePresent(itemData.ID, itemData.PresentData.kind, delegate(bool isSuccess, List<ApiData.PresentReceive> prResult)
		{
			if (isSuccess)
			{
				itemData.PresentData.status = 1;
			}
			onServerCallback(isSuccess, prResult);
		});
	}

	public void GetPresentReceivedList(NoParameterDel onServerCallback)
	{
		base.StartCoroutine(this.OpGetPresentReceivedList(onServerCallback));
	}

	/// <summary>
	/// Fetches received presents (true) into the same pDatas, reloads icons and then calls back
	/// with no arguments.
	/// </summary>
	private IEnumerator OpGetPresentReceivedList(NoParameterDel onServerCallback)
	{
		yield return StartCoroutine(this.GetPresentListFromServer(true, delegate
		{
		}));
		yield return StartCoroutine(this.presentBoxList.SetIconSprite(this.pDatas));
		onServerCallback();
		yield break;
	}

	private IEnumerator GetPresentListFromServer(bool isGetReceivedPresents, NoParameterDel onServerCallback)
	{
		// The returned packet number is later checked with HTTP.PacketSuccession once IsBusy
		// clears.
		int packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestPresentDataList(0, 500, isGetReceivedPresents);
		while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
		{
			yield return null;
		}

		// On failure the callback still runs so waiting callers can continue, and pDatas stays as
		// it was.
		if (!HTTP.PacketSuccession(packetNumber))
		{
			if (onServerCallback != null) {
				onServerCallback();
			}
			yield break;
		}
		// The flag chooses which ApiDataManager slot holds the list that was just fetched.
		ApiDataEnum ad = ApiDataEnum.PRESENT_LIST;
		if (isGetReceivedPresents)
		{
			ad = ApiDataEnum.PRESENT_RECEIVED_LIST;
		}
		List<ApiData.PresentData> presentDatas = (List<ApiData.PresentData>)StaticMonoBehaviour<ApiDataManager>.instance.GetApiData(ad);
		// Walking backwards means that if two entries share an id, the one earlier in the list is
		// written last and wins. Ids already in pDatas that are not in this response stay.
		for (int i = presentDatas.Count - 1; i >= 0 ; i--)
		{
			ApiData.PresentData data = presentDatas[i];
			this.pDatas[data.id] = new PresentBoxListItemData
			{
				PresentData = data
			};
		}
		if (onServerCallback != null) {
			onServerCallback();
		}
		yield break;
	}

	private void ReceiveOnePresent(int presentID, int kind, PresentGetCallbackDel onServerCallback)
	{
		int requestNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestReceiveOnePresent(presentID, kind);
		base.StartCoroutine(this.ReceivePresent(onServerCallback, requestNumber));
	}

	private void ReceiveAllPresent(PresentGetCallbackDel onServerCallback)
	{
		int requestNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestReceiveAllPresent();
		base.StartCoroutine(this.ReceivePresent(onServerCallback, requestNumber));
	}

	/// <summary>
	/// Shared by both receive paths. It polls until the request started by the caller finishes,
	/// then reports (false, null) on transport failure.
	/// </summary>
	private IEnumerator ReceivePresent(PresentGetCallbackDel onServerCallback, int packetNumber)
	{
		while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
		{
			yield return null;
		}
		if (!HTTP.PacketSuccession(packetNumber))
		{
			if (onServerCallback != null)
			{
				onServerCallback(false, null);
			}
			yield break;
		}
		List<ApiData.PresentReceive> presentReceives = (List<ApiData.PresentReceive>)StaticMonoBehaviour<ApiDataManager>.instance.GetApiData(ApiDataEnum.PRESENT_RECEIVE);
		if (presentReceives == null)
		{
			presentReceives = new List<ApiData.PresentReceive>();
		}
		// Null results are dropped; i-- makes the loop recheck the index that the next element
		// shifted into.
		for (int i = 0; i < presentReceives.Count; i++)
		{
			if (presentReceives[i] == null)
			{
				presentReceives.RemoveAt(i);
				i--;
			}
		}
		bool isReceiveSuccess = true;
		bool isGetedCharacter = false;
		// If no result succeeded, CheckPresentReceive shows a popup and returns false, and the
		// callback is then skipped.
		bool isSuccess = this.CheckPresentReceive(presentReceives, out isReceiveSuccess, out isGetedCharacter);
		if (isSuccess && onServerCallback != null)
		{
			onServerCallback(isReceiveSuccess, presentReceives);
		}
		// Each refetch below repeats until it succeeds, waiting a second while busy, and the
		// coroutine ends if the packet reports isForced.
		if (isReceiveSuccess)
		{
			HTTPPacket packet = StaticMonoBehaviour<UserDataManager>.instance.FetchUserInfo();
			while (!packet.isSucceeded)
			{
				while (packet.isBusy)
				{
					yield return new WaitForSeconds(1f);
				}
				yield return new WaitForEndOfFrame();
				if (packet.isForced)
				{
					yield break;
				}
				if (!packet.isSucceeded)
				{
					packet = StaticMonoBehaviour<UserDataManager>.instance.FetchUserInfo();
				}
			}
			// Characters are refetched only when some result carried a chara.
			if (isGetedCharacter)
			{
				packet = StaticMonoBehaviour<UserDataManager>.instance.FetchUserCharacters(false);
				while (!packet.isSucceeded)
				{
					while (packet.isBusy)
					{
						yield return new WaitForSeconds(1f);
					}
					yield return new WaitForEndOfFrame();
					if (packet.isForced)
					{
						yield break;
					}
					if (!packet.isSucceeded)
					{
						packet = StaticMonoBehaviour<UserDataManager>.instance.FetchUserCharacters(false);
					}
				}
			}
			// Items and character pieces are reloaded before the header is redrawn, so the header
			// shows the new counts.
			yield return StartCoroutine(StaticMonoBehaviour<UserDataManager>.instance.RequestUserItems(null));
			yield return StartCoroutine(StaticMonoBehaviour<UserDataManager>.instance.RequestCharacterPieceAll(null));
			UIManager.UpdateHeaderMenu();
		}
		yield break;
	}

	/// <summary>
	/// Builds 60 random entries keyed 0 to 59; each id equals its key because dictionary.Count
	/// equals i when it is created.
	/// </summary>
	public static Dictionary<int, PresentBoxListItemData> GetTestDatas()
	{
		Dictionary<int, PresentBoxListItemData> dictionary = new Dictionary<int, PresentBoxListItemData>();
		for (int i = 0; i < 60; i++)
		{
			PresentBoxListItemData value = PresentBoxListScene.CreateTestData(dictionary.Count);
			dictionary.Add(i, value);
		}
		return dictionary;
	}

	private static PresentBoxListItemData CreateTestData(int allCount)
	{
		PresentBoxListItemData presentBoxListItemData = new PresentBoxListItemData();
		presentBoxListItemData.PresentData = new ApiData.PresentData();
		presentBoxListItemData.PresentData.title = allCount.ToString();
		presentBoxListItemData.PresentData.comment = "------" + UnityEngine.Random.Range(0, 99999999).ToString();
		presentBoxListItemData.PresentData.from_date = "2016-07-04 12:49:10";
		// Range with int arguments excludes the maximum, so kind is 1 to 3, obj_kind one of 100,
		// 110, 120 or 130, and status 0 or 1.
		presentBoxListItemData.PresentData.kind = UnityEngine.Random.Range(1, 4);
		presentBoxListItemData.PresentData.obj = new ApiData.Obj();
		presentBoxListItemData.PresentData.obj.obj_kind = 100 + UnityEngine.Random.Range(0, 4) * 10;
		presentBoxListItemData.PresentData.status = UnityEngine.Random.Range(0, 2);
		presentBoxListItemData.PresentData.id = allCount;
		return presentBoxListItemData;
	}

	/// <summary>
	/// isReceiveSuccess becomes true if any result is true, and isGetedCharacter if any result has
	/// a chara. Dump is called on each result and chara. An empty list returns false and shows the
	/// popup.
	/// </summary>
	private bool CheckPresentReceive(List<ApiData.PresentReceive> pr, out bool isReceiveSuccess, out bool isGetedCharacter)
	{
		isReceiveSuccess = false;
		isGetedCharacter = false;
		foreach (ApiData.PresentReceive current in pr)
		{
			current.Dump();
			if (current.chara != null)
			{
				current.chara.Dump();
				isGetedCharacter = true;
			}
			if (current.result)
			{
				isReceiveSuccess = true;
			}
		}
		if (!isReceiveSuccess)
		{
			Helper.ShowPopupCommon("プレゼント受け取り", "所持数をオーバーするため\n受け取ることができません", null);
			return false;
		}
		return true;
	}
}
