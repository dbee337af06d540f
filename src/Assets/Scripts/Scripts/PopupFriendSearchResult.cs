/*
 * Shows one page of users, either the results of an ID search or the player's followers, fetched
 * from the server a page at a time. m_Page is the zero-based page index, m_LimitDraw is the page
 * size, and m_PageTotal is the index of the last page, so each page label shows its value plus
 * one. Init and the next and previous handlers start the fetch coroutine for the current mode.
 * That coroutine waits on UserDataManager, stores the page in m_Fsr and rebuilds the rows.
 * Clicking a row opens a confirmation popup, whose callback marks that row as followed by finding
 * it under its name, the user id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupFriendSearchResult : UIPopup
{
	[SerializeField]
	private GameObject m_ListContentResultSearch;

	[SerializeField]
	private Text m_TextTitle;

	[SerializeField]
	private Text m_TextBody;

	[SerializeField]
	private Button m_BtnNext;

	[SerializeField]
	private Button m_BtnPrev;

	[SerializeField]
	private GameObject m_ObjBtnNext;

	[SerializeField]
	private GameObject m_ObjBtnPrev;

	[SerializeField]
	private Button m_BtnReturn;

	[SerializeField]
	private NumberManager m_NumPageTotal;

	[SerializeField]
	private NumberManager m_NumPageNow;

	private List<ApiData.FriendSearchResult> m_Fsr;

	private string m_Id;

	/// <summary>
	/// Chosen once in Init from the type entry. It decides the request, title, page size and
	/// whether the follower icon can appear.
	/// </summary>
	private TYPE_LIST_FRIEND mode;

	private int m_Page;

	private int m_PageTotal;

	private int m_LimitDraw;

	private int m_Total;

	public override void Init(Dictionary<string, object> _Data, Action<object> _CallBackOnDone)
	{
		Debug.Log("************************************************** PopupFriendSearchResult.Init()");
		m_Page = 0;
		// type must be a string holding an integer; any other object type fails the cast.
		mode = (TYPE_LIST_FRIEND)int.Parse((string)_Data["type"]);
		if (mode == TYPE_LIST_FRIEND.SEARCH)
		{
			m_TextTitle.text = "フレンド検索結果";
			m_LimitDraw = StaticMonoBehaviour<MasterDataManager>.instance.GetGlobalData().limit_draw_search_friend;
		}
		else
		{
			m_TextTitle.text = "フォロワーリスト";
			m_LimitDraw = StaticMonoBehaviour<MasterDataManager>.instance.GetGlobalData().limit_draw_follower;
		}
		Debug.Log("***** m_LimitDraw : " + m_LimitDraw);
		// Covers a missing or zero master value and keeps the division and modulo in the page
		// arithmetic away from zero.
		if (m_LimitDraw <= 0)
		{
			m_LimitDraw = 100;
			Debug.Log("***** corrected m_LimitDraw : " + m_LimitDraw);
		}
		if (mode == TYPE_LIST_FRIEND.SEARCH)
		{
			m_Id = (string)_Data["id"];
			// StartCoroutine runs the fetch up to its first yield before returning.
			StartCoroutine(ExecSeacrchFriend());
		}
		else
		{
			StartCoroutine(ExecSeacrchFollower());
		}
		// Paging starts on the first page with both arrows hidden. A fetch shows them only when
		// more than one page exists.
		m_BtnPrev.interactable = false;
		m_ObjBtnNext.SetActive(false);
		m_ObjBtnPrev.SetActive(false);
		m_NumPageTotal.Value = 1;
		m_NumPageNow.Value = 1;
		base.Init(_Data, _CallBackOnDone);
		m_Data["confirm"] = false;
	}

	protected override void OnInitialized()
	{
		if (m_Data == null)
		{
			Hide();
		}
	}

	public void OnNO()
	{
		UIManager.ConnectionWait(false);
		Hide();
	}

	private IEnumerator ExecSeacrchFriend()
	{
		Debug.Log("************************************************** PopupFriendSearchResult.ExecSeacrchFriend() --- m_Page : " + m_Page + " / m_LimitDraw : " + m_LimitDraw);
		UIManager.ConnectionWait(true);
		// Requests m_LimitDraw rows starting at offset m_Page * m_LimitDraw, so page 2 with a page
		// size of 100 asks for rows starting at 200.
		int packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestSearchFriend(m_Id, m_LimitDraw, m_Page * m_LimitDraw);
		while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
		{
			yield return null;
		}
		// On failure the popup returns to the search screen instead of showing an empty list.
		if (!HTTP.PacketSuccession(packetNumber))
		{
			OnClickReturn();
			yield break;
		}
		// The empty message depends on the rows returned, while paging uses the separate total
		// count.
		if (StaticMonoBehaviour<UserDataManager>.instance.Proxy.FriendSearchResult.Count <= 0)
		{
			UIManager.ConnectionWait(false);
			m_TextBody.text = "検索内容に該当するユーザーが\n存在しません";
		}
		else
		{
			m_Fsr = StaticMonoBehaviour<UserDataManager>.instance.Proxy.FriendSearchResult;
			m_Total = StaticMonoBehaviour<UserDataManager>.instance.Proxy.FriendSearchResultCount;
			// Index of the last page. 250 users at 100 per page gives 250 / 100 = 2, which is
			// three pages, while exactly 200 users gives 200 / 100 - 1 = 1, which is two pages.
			m_PageTotal = ((m_Total % m_LimitDraw != 0) ? (m_Total / m_LimitDraw) : (m_Total / m_LimitDraw - 1));
			// Only a fetch of the first page reveals the arrows, and only when a second page
			// exists. Later fetches leave the button states set by the click handlers.
			if (m_Page == 0 && m_PageTotal > 0)
			{
				m_ObjBtnPrev.SetActive(true);
				m_ObjBtnNext.SetActive(true);
				m_BtnNext.interactable = true;
			}
			m_NumPageTotal.Value = m_PageTotal + 1;
			CreateListResultFriendSearch();
		}
	}

	private IEnumerator ExecSeacrchFollower()
	{
		Debug.Log("************************************************** PopupFriendSearchResult.ExecSeacrchFollower() --- m_Page : " + m_Page + " / m_LimitDraw : " + m_LimitDraw);
		UIManager.ConnectionWait(true);
		// Same offset arithmetic as the search request, but this call takes the offset before the
		// count.
		int packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestListFollower(m_Page * m_LimitDraw, m_LimitDraw);
		while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
		{
			yield return null;
		}
		if (!HTTP.PacketSuccession(packetNumber))
		{
			OnClickReturn();
			yield break;
		}
		if (StaticMonoBehaviour<UserDataManager>.instance.Proxy.ListFollower.Count <= 0)
		{
			UIManager.ConnectionWait(false);
			m_TextBody.text = "まだフォロワーがいません";
		}
		else
		{
			m_Fsr = StaticMonoBehaviour<UserDataManager>.instance.Proxy.ListFollower;
			m_Total = StaticMonoBehaviour<UserDataManager>.instance.Proxy.FollowerCount;
			// Same last-page index formula as the search path.
			m_PageTotal = ((m_Total % m_LimitDraw != 0) ? (m_Total / m_LimitDraw) : (m_Total / m_LimitDraw - 1));
			if (m_Page == 0 && m_PageTotal > 0)
			{
				m_ObjBtnPrev.SetActive(true);
				m_ObjBtnNext.SetActive(true);
				m_BtnNext.interactable = true;
			}
			m_NumPageTotal.Value = m_PageTotal + 1;
			CreateListResultFriendSearch();
		}
	}

	public void CreateListResultFriendSearch()
	{
		// Destroy is deferred to the end of the frame, so old rows are still children while the
		// new ones are added.
		foreach (Transform item in m_ListContentResultSearch.transform)
		{
			UnityEngine.Object.Destroy(item.gameObject);
		}
		for (int i = 0; i < m_Fsr.Count; i++)
		{
			GameObject gameObject = ResourceManager.LoadPrefab("Prefabs/UI/ListPart_Friend2");
			// The row is named after the user id so that CallBackAfterAddFriend can find it later
			// with Find.
			gameObject.name = m_Fsr[i].user_id.ToString();
			gameObject.transform.Find("name").GetComponent<Text>().text = m_Fsr[i].name;
			// Users without a front character keep the prefab's default icon.
			if (0 < m_Fsr[i].front_chara_id)
			{
				StaticMonoBehaviour<ResourceManager>.instance.SetupCharacterThumbnailById(m_Fsr[i].front_chara_id, gameObject.transform.Find("icon").GetComponent<Image>());
			}
			gameObject.transform.SetParent(m_ListContentResultSearch.transform);
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.transform.Find("score").GetComponent<NumberManager>().Value = m_Fsr[i].high_score;
			gameObject.transform.Find("levelChara").GetComponent<LevelStarWidget>().Active(true).Setup(m_Fsr[i].front_chara_level);
			gameObject.transform.Find("levelPlayer/LevelNum").GetComponent<NumberManager>().Value = m_Fsr[i].level;
			gameObject.transform.Find("iconYou").gameObject.SetActive(false);
			gameObject.transform.Find("iconFollower").gameObject.SetActive(false);
			gameObject.transform.Find("iconFollowed").gameObject.SetActive(false);
			// Both the server time and login_date must match this exact format, or ParseExact
			// throws FormatException.
			TimeSpan timeSpan = DateTime.ParseExact(StaticMonoBehaviour<UserDataManager>.instance.Proxy.DateTimeFromServer, "yyyy-MM-dd HH:mm:ss", null) - DateTime.ParseExact(m_Fsr[i].login_date, "yyyy-MM-dd HH:mm:ss", null);
			gameObject.transform.Find("login/text").GetComponent<Text>().text = MasterData.Utility.ConvertTimeSpanToDisplayString(timeSpan);
			// The player's own row gets the you icon and cannot be clicked, and it skips the
			// follow checks below.
			if (m_Fsr[i].user_id == StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData.user_id)
			{
				gameObject.transform.Find("iconYou").gameObject.SetActive(true);
				gameObject.GetComponent<Button>().enabled = false;
				continue;
			}
			// The follower icon appears only in search mode.
			if (mode == TYPE_LIST_FRIEND.SEARCH && m_Fsr[i].follower)
			{
				gameObject.transform.Find("iconFollower").gameObject.SetActive(true);
			}
			// Rows already followed cannot be clicked; every other row gets a listener for its
			// index.
			if (m_Fsr[i].following)
			{
				gameObject.transform.Find("iconFollowed").gameObject.SetActive(true);
				gameObject.GetComponent<Button>().enabled = false;
			}
			else
			{
				SetButtonConfirm(gameObject, i);
			}
		}
		// Closes the wait overlay opened by the fetch coroutine.
		UIManager.ConnectionWait(false);
	}

	private void SetButtonConfirm(GameObject obj, int index)
	{
		// index is a parameter copy, so each listener keeps its own row index instead of sharing
		// the loop variable i, which ends at m_Fsr.Count.
		obj.GetComponent<Button>().onClick.AddListener(delegate
		{
			OnClickList(index);
		});
	}

	public void OnClickList(int index)
	{
		Debug.Log("-------------------------------------------------- PopupFriendSearchResult.OnClickList(index : " + index + ")");
		Debug.Log("***** FollowingsList count(+self) : " + StaticMonoBehaviour<UserDataManager>.instance.Proxy.FollowersList.Count);
		System.Collections.Generic.Dictionary<string, object> obj = new System.Collections.Generic.Dictionary<string, object>();
		// The list count minus one is compared with max_friend. With max_friend 30, a list of 31
		// entries already counts as full, and only the notice is shown.
		if (StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData.max_friend <= StaticMonoBehaviour<UserDataManager>.instance.Proxy.FollowersList.Count - 1)
		{
			obj["title"] = "フレンド登録";
			obj["message"] = "フレンドがいっぱいです";
			obj["type"] = 0;
			UIManager.ShowPopup("PopupCommon", obj, null);
		}
		else
		{
			obj["info_user_searched"] = m_Fsr[index];
			UIManager.ShowPopup("PopupFriendSearch_Confirmation", obj, delegate
			{
				// The callback passes only the user id, and CallBackAfterAddFriend looks the row
				// up by name.
				CallBackAfterAddFriend(m_Fsr[index].user_id);
			});
		}
	}

	public void OnClickNext()
	{
		Debug.Log("-------------------------------------------------- PopupFriendSearchResult.OnClickNext() --- m_Page : " + m_Page + " / m_PageTotal : " + m_PageTotal);
		// Moves only while a later page exists. With m_PageTotal 2, clicks go from index 0 to 1 to
		// 2, and reaching 2 disables next.
		if (m_Page + 1 <= m_PageTotal)
		{
			m_Page++;
			m_NumPageNow.Value = m_Page + 1;
			if (m_PageTotal <= m_Page)
			{
				m_BtnNext.interactable = false;
			}
			if (m_Page > 0)
			{
				m_BtnPrev.interactable = true;
			}
			if (mode == TYPE_LIST_FRIEND.SEARCH)
			{
				StartCoroutine(ExecSeacrchFriend());
			}
			else
			{
				StartCoroutine(ExecSeacrchFollower());
			}
		}
	}

	public void OnClickPrevious()
	{
		Debug.Log("-------------------------------------------------- PopupFriendSearchResult.OnClickPrevious() --- m_Page : " + m_Page + " / m_PageTotal : " + m_PageTotal);
		if (m_Page - 1 >= 0)
		{
			m_Page--;
			m_NumPageNow.Value = m_Page + 1;
			// Reaching page 0 disables previous; any page below the last re-enables next.
			if (m_Page <= 0)
			{
				m_BtnPrev.interactable = false;
			}
			if (m_Page < m_PageTotal)
			{
				m_BtnNext.interactable = true;
			}
			if (mode == TYPE_LIST_FRIEND.SEARCH)
			{
				StartCoroutine(ExecSeacrchFriend());
			}
			else
			{
				StartCoroutine(ExecSeacrchFollower());
			}
		}
	}

	public void OnClickReturn()
	{
		// Also runs when a fetch fails, so it clears the wait overlay before returning to the
		// search popup.
		UIManager.ConnectionWait(false);
		UIManager.OnButtonSearchFriend(null);
		Hide();
	}

	public void CallBackAfterAddFriend(int id)
	{
		// Sets the flag for whoever reads m_Data, even when the row is no longer on screen.
		m_Data["AddNewFriend"] = 1;
		Debug.Log("-------------------------------------------------- PopupFriendSearchResult.CallBackAfterAddFriend(id : " + id + ")");
		// The row is absent if another page has been loaded since the click, and then only the
		// flag is set.
		if (m_ListContentResultSearch.transform.Find(id.ToString()) != null)
		{
			m_ListContentResultSearch.transform.Find(id.ToString() + "/iconFollowed").gameObject.SetActive(true);
			m_ListContentResultSearch.transform.Find(id.ToString()).GetComponent<Button>().enabled = false;
		}
	}
}
