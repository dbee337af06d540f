/*
 * Drives the quest list screen, which is three side-by-side panels (quest type, area select, quest
 * select) on m_panels, moved by 720 units per step. On start it makes sure user info, user items
 * and quest tickets are loaded, then refreshes quest and event data and builds one list item per
 * event plus a final item with no event. A pending quest reservation from PuzzleDataManager jumps
 * straight to the quest select panel and may start a puzzle. Clicks move one panel left, and back
 * moves one panel right or leaves to the main scene from the first panel.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class QuestListScene : SceneBase
{
	/// <summary>
	/// Names the three panels in the order they sit from left to right.
	/// </summary>
	private enum PanelType
	{
		QuestType,
		AreaSelect,
		QuestSelect
	}

	[SerializeField]
	private RectTransform m_panels;

	[SerializeField]
	private AreaSelect m_areaSelect;

	[SerializeField]
	private QuestSelect m_questSelect;

	[SerializeField]
	private ScrollRect _scrollRectQuest;

	[SerializeField]
	private ItemQuest _itemQuestPrefab;

	/// <summary>
	/// Seconds for each panel slide tween.
	/// </summary>
	private float _transitionTime = 0.5f;

	private void Awake()
	{
		base.m_SceneStart = this.OnStart();
	}

	/// <summary>
	/// Steps run in order because later steps read ApiDataManager data filled by earlier requests.
	/// </summary>
	private IEnumerator OnStart()
	{
		UIManager.DrawShareMenu(true, true, true);
		AudioManager.PlayStream(0, AudioConstants.BGM(BGM.MAIN));
		HTTPPacket packet = null;
		// User info is fetched only when missing. The fetch repeats until it succeeds, waits a
		// second while busy, and ends the coroutine if the packet reports isForced.
		if (StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData == null)
		{
			packet = StaticMonoBehaviour<UserDataManager>.instance.FetchUserInfo();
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
		}
		if (StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserItem == null)
		{
			// Repeats the item request until Proxy.UserItem is set, and ends the coroutine on a
			// failed packet.
			while (true)
			{
				int packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestListUserItem();
				while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
				{
					yield return null;
				}
				if (!HTTP.PacketSuccession(packetNumber))
				{
					yield break;
				}
				if (StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserItem != null)
				{
					break;
				}
				yield return new WaitForEndOfFrame();
			}
		}
		// The ticket list is always requested, retrying until QuestTicketList is set.
		while (true)
		{
			int packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestQuestTicketList();
			while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
			{
				yield return null;
			}
			if (!HTTP.PacketSuccession(packetNumber))
			{
				yield break;
			}
			if (StaticMonoBehaviour<UserDataManager>.instance.Proxy.QuestTicketList != null)
			{
				break;
			}
			yield return new WaitForEndOfFrame();
		}
		// Resets the panels to the first panel before items are built.
		this.m_panels.anchoredPosition = Vector2.zero;
		// QUEST_LIST is set to null before the refetch below repeats the request.
		StaticMonoBehaviour<ApiDataManager>.instance.UpdateApiData(ApiDataEnum.QUEST_LIST, null);
		yield return StartCoroutine(QuestListScene.GetQuestListFromServer());
		yield return StartCoroutine(QuestListScene.GetEventInfoFromServer());
		List<ApiData.EventInfo> eventInfos = (List<ApiData.EventInfo>)StaticMonoBehaviour<ApiDataManager>.instance.GetApiData(ApiDataEnum.EVENT_INFO);
		// Loads the event quest list for each event returned by GetEventInfoFromServer.
		for (int i = 0; i < eventInfos.Count; i++)
		{
			ApiData.EventInfo eventInfo = eventInfos[i];
			yield return StartCoroutine(QuestListScene.GetQuestListEventFromServer(eventInfo.id));
		}
		List<ApiData.QuestList> questList = (List<ApiData.QuestList>)StaticMonoBehaviour<ApiDataManager>.instance.GetApiData(ApiDataEnum.QUEST_LIST);
		yield return OpCreateQuestList();
		// A reservation set elsewhere is handled after the list exists, before the scene is marked
		// READY.
		if (PuzzleDataManager.questReservation != null)
		{
			yield return base.StartCoroutine(OpSetupReserve());
		}
		this.m_State = SceneBase.SCENE_STATE.READY;
		yield break;
	}

	private IEnumerator OpCreateQuestList()
	{
		List<ApiData.EventInfo> eventInfos = (List<ApiData.EventInfo>)StaticMonoBehaviour<ApiDataManager>.instance.GetApiData(ApiDataEnum.EVENT_INFO);
		// A prefab reference that sits in a scene has a scene name. It is moved under this object
		// and hidden so the template itself never shows in the scroll list.
		if (this._itemQuestPrefab.gameObject.scene.name != null)
		{
			this._itemQuestPrefab.transform.SetParent(base.transform, false);
			this._itemQuestPrefab.gameObject.SetActive(false);
		}
		RectTransform content = this._scrollRectQuest.content;

		// Events are listed by id from highest to lowest, each item's Setup finishing before the
		// next is created.
		List<ApiData.EventInfo> sortEventInfos = eventInfos.OrderByDescending((ApiData.EventInfo x) => x.id).ToList();
		ItemQuest item = null;
		for (int i = 0; i < sortEventInfos.Count; i++)
		{
			ApiData.EventInfo eventInfo = sortEventInfos[i];
			item = UnityEngine.Object.Instantiate<ItemQuest>(this._itemQuestPrefab, content);
			item.gameObject.SetActive(true);
			yield return item.Setup(eventInfo, new UnityEngine.Events.UnityAction<ItemQuest>(this.OnClickQuest));
		}
		// A last item with a null event is always appended after the event items; its Setup is not
		// awaited.
		item = UnityEngine.Object.Instantiate<ItemQuest>(this._itemQuestPrefab, content);
		item.gameObject.SetActive(true);
		item.Setup(null, new UnityEngine.Events.UnityAction<ItemQuest>(this.OnClickQuest));
		yield break;
	}

	private IEnumerator OpSetupReserve()
	{
		PuzzleDataManager.QuestReservationParam param = PuzzleDataManager.questReservation;
		// The reservation is cleared first so it is handled only once.
		PuzzleDataManager.questReservation = null;
		MasterData.MstQuestStage mstQuestStage = param.mstQuestStage;
		ApiData.EventInfo eventInfo = null;
		// Event info is looked up only for event ids of 100 or more; other stages pass a null
		// event to the area panel.
		if (mstQuestStage.event_id >= 100)
		{
			List<ApiData.EventInfo> eventInfos = (List<ApiData.EventInfo>)StaticMonoBehaviour<ApiDataManager>.instance.GetApiData(ApiDataEnum.EVENT_INFO);
			eventInfo = eventInfos.FirstOrDefault((ApiData.EventInfo x) => x.id == mstQuestStage.event_id);
		}
		this.m_areaSelect.Init(eventInfo, new EndlessListItem.OnClickDel(this.OnAreaClick));
		this.m_questSelect.Init(mstQuestStage.event_id, mstQuestStage.quest_id);
		// Slides two panel widths at once, from the first panel to quest select.
		this.TransitionPanel(-1440f, null);
		while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
		{
			yield return null;
		}
		int packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestStageList(mstQuestStage.event_id, mstQuestStage.quest_id);
		while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
		{
			yield return null;
		}
		if (!HTTP.PacketSuccession(packetNumber))
		{
			yield break;
		}
		ApiData.StageList stageList = (ApiData.StageList)StaticMonoBehaviour<ApiDataManager>.instance.GetApiData(ApiDataEnum.STAGE_LIST);
		// A difficulty of 0 reads the normal stage list, and anything else reads the hard list.
		List<ApiData.Stage> list = (mstQuestStage.difficulty != 0) ? stageList.hard : stageList.normal;
		ApiData.Stage stageData = list.FirstOrDefault((ApiData.Stage x) => x.event_id == mstQuestStage.event_id && x.stage_id == mstQuestStage.stage_id);
		StageListItemData itemData = new StageListItemData
		{
			stage = stageData
		};
		if (param.isPuzzleStartPopup)
		{
			PuzzleDataManager.StartPuzzle(GameType.DEFAULT, itemData);
		}
		yield return new WaitForSeconds(1f);
		yield break;
	}

	/// <summary>
	/// Each of these static helpers only waits for its request to finish; the results are read from
	/// ApiDataManager by the caller.
	/// </summary>
	public static IEnumerator GetQuestListFromServer()
	{
		int packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestQuestList();
		while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
		{
			yield return null;
		}
		if (!HTTP.PacketSuccession(packetNumber))
		{
			yield break;
		}
		yield break;
	}

	public static IEnumerator GetEventInfoFromServer()
	{
		int packetNumber = StaticMonoBehaviour<ApiDataManager>.instance.RequestEventInfo();
		while (StaticMonoBehaviour<ApiDataManager>.instance.IsBusy)
		{
			yield return null;
		}
		if (!HTTP.PacketSuccession(packetNumber))
		{
			yield break;
		}
		yield break;
	}

	public static IEnumerator GetQuestListEventFromServer(int event_id)
	{
		int packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestQuestListEvent(event_id);
		while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
		{
			yield return null;
		}
		if (!HTTP.PacketSuccession(packetNumber))
		{
			yield break;
		}
		yield break;
	}

	public void OnClickQuest(ItemQuest item)
	{
		base.StartCoroutine(this.OpQuest(item));
	}

	private IEnumerator OpQuest(ItemQuest item)
	{
		UIManager.InputBlock(true);
		// Input stays blocked until the slide to the area panel completes.
		this.m_areaSelect.Init(item.eventInfo, new EndlessListItem.OnClickDel(this.OnAreaClick));
		this.TransitionPanel(-720f, delegate
		{
			UIManager.InputBlock(false);
		});
		yield break;
	}

	private void OnAreaClick(EndlessListItem item)
	{
		UIManager.InputBlock(true);
		QuestListItemData questListItemData = item.Data as QuestListItemData;
		this.m_questSelect.Init(questListItemData.questList.event_id, questListItemData.questList.quest_id);
		this.TransitionPanel(-720f, delegate
		{
			UIManager.InputBlock(false);
		});
	}

	public void OnBack()
	{
		UIManager.InputBlock(true);
		// Works out the panel index from the position: at x = -720 num is -1, so the panels slide
		// back by 720; at x = 0 num is 0 and the main scene loads.
		int num = Mathf.RoundToInt(this.m_panels.anchoredPosition.x / 720f);
		if (num == 0)
		{
			SceneDirector.instance.NextScene(Scenes.MAIN, null, UIManager.TransitionType.Default);
		}
		else
		{
			this.TransitionPanel(720f, delegate
			{
				UIManager.InputBlock(false);
			});
		}
	}

	/// <summary>
	/// The slide is relative to the current position, so each call moves the panels by addPos from
	/// wherever they are, and onComplete runs when the tween ends.
	/// </summary>
	private void TransitionPanel(float addPos, UnityEngine.Events.UnityAction onComplete)
	{
		Vector2 endValue = this.m_panels.anchoredPosition;
		endValue.x += addPos;
		this.m_panels.DOAnchorPos(endValue, this._transitionTime, true).OnComplete(delegate()
		{
			if (onComplete != null)
			{
				onComplete();
			}
		});
	}
}
