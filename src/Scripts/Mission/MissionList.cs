/*
 * Builds the mission screen list from a shared dictionary of missions, filtered by two settings:
 * the current list type (Normal, Daily or Event) and whether uncleared or cleared missions are
 * shown. Init must run first, since it stores the dictionary and the scene. Each tab or filter
 * change updates button states and then rebuilds the whole list through SetDataToList. The first
 * switch to the cleared view asks the scene to fetch missions from the server again before
 * rebuilding.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MissionList : MonoBehaviour
{
	[SerializeField]
	private EndlessList endlessList;

	[SerializeField]
	private Text txtTop;

	[SerializeField]
	private Image btnChangeShow;

	private Dictionary<int, MissionListItemData> datas;

	private MissionListScene missionListScene;

	public Sprite BtnImage_Clear;
	public Sprite BtnImage_NotClear;

	[SerializeField]
	private EffectButton btn_Daily;
	[SerializeField]
	private EffectButton btn_Normal;
	[SerializeField]
	private EffectButton btn_Event;
	[SerializeField]
	private EffectButton btn_Charange;
	[SerializeField]
	private EffectButton btn_Complated;

	/// <summary>
	/// Height in UI units by which the list content is shifted down while the top period text is
	/// visible.
	/// </summary>
	private float topTextHeight = 38f;

	private bool isShowNotClearMission = true;

	/// <summary>
	/// 現在のミッションリストタイプ
	/// </summary>
	private Type nowMissionListType = Type.Daily;

	/// <summary>
	/// クリアリストを初めて開いたかどうかフラグ
	/// </summary>
	private bool isFirstOpenClearList = true;

	void Start()
	{
	}

	/// <summary>
	/// The dictionary is kept by reference, so changes the caller makes later show up on the next
	/// rebuild. The Daily button is switched off to match the default type, and the filter call
	/// rebuilds the list again in uncleared mode.
	/// </summary>
	public void Init(ref Dictionary<int, MissionListItemData> datas, MissionListScene missionListScene)
	{
		this.missionListScene = missionListScene;
		this.datas = datas;
		endlessList.Init(null);

		UpdateButtonText();
		SetDataToList();
		btn_Daily.SetButtonActive(false);
		ChangeMinnsionFilter(true);
	}

	/// <summary>
	/// ボタンの件数表示を変更する
	/// </summary>
	private void UpdateButtonText()
	{
		// Counts are taken only here, during Init, while uncleared missions are shown, so each
		// badge holds that tab's number of uncleared missions.
		Helper.FindChild<Text>(btn_Normal, "txtCount").text = GetDataCount(Type.Normal, !(isShowNotClearMission)).ToString();
		Helper.FindChild<Text>(btn_Event, "txtCount").text = GetDataCount(Type.Event, !(isShowNotClearMission)).ToString();
		Helper.FindChild<Text>(btn_Daily, "txtCount").text = GetDataCount(Type.Daily, !(isShowNotClearMission)).ToString();
	}

	/// <summary>
	/// 上部のテキストを変更する
	/// </summary>
	private void ShowTopText()
	{
		string topText = GetTopTextContent(nowMissionListType, isShowNotClearMission);
		if (topText != string.Empty)
		{
			txtTop.transform.parent.gameObject.SetActive(true);
			txtTop.text = topText;
			// Shifts the list down so its first row is not hidden under the text bar.
			endlessList.Content.anchoredPosition = new Vector2(0f, -topTextHeight);
		}
		else
		{
			txtTop.transform.parent.gameObject.SetActive(false);
			endlessList.Content.anchoredPosition = Vector2.zero;
		}
	}

	public void OnClick_Back()
	{
		if (missionListScene != null)
		{
			missionListScene.BackToMenu();
		}
	}

	public void OnClickCharangeButton()
	{
		ChangeMinnsionFilter(true);
	}

	public void OnClickCompletedButton()
	{
		ChangeMinnsionFilter(false);
	}

	private void ChangeMinnsionFilter(bool isCharange)
	{
		isShowNotClearMission = isCharange;
		btnChangeShow.sprite = isShowNotClearMission ? BtnImage_Clear : BtnImage_NotClear;

		Helper.FindChild(btn_Daily, "txtCountBg").SetActive(isShowNotClearMission ? true : false);
		Helper.FindChild(btn_Normal, "txtCountBg").SetActive(isShowNotClearMission ? true : false);
		Helper.FindChild(btn_Event, "txtCountBg").SetActive(isShowNotClearMission ? true : false);

		btn_Charange.SetButtonActive(!isShowNotClearMission);
		btn_Complated.SetButtonActive(isShowNotClearMission);

		// Only the first switch to the cleared view fetches from the server; later switches
		// rebuild from the dictionary already held. The callback rebuilds whether or not the fetch
		// succeeded.
		if (!isShowNotClearMission && isFirstOpenClearList)
		{
			isFirstOpenClearList = false;
			//達成済みリストのときは、サーバーから全件取得し直す
			StartCoroutine(missionListScene.GetMissionListFromServer(delegate (bool isSuccess)
			{
				SetDataToList();
			}, true));
        }
		else
		{
			SetDataToList();
		}
	}

	public void OnClick(int missionListType)
	{
		var changeType = (Type)missionListType;
		// Reselecting the current tab does nothing. The selected tab's button is deactivated and
		// the other two are activated. Any value other than 0 or 1 gets the Event button layout.
		if (nowMissionListType == changeType) return;

		nowMissionListType = changeType;
		if (nowMissionListType == Type.Normal)
		{
			btn_Normal.SetButtonActive(false);
			btn_Daily.SetButtonActive(true);
			btn_Event.SetButtonActive(true);
		}
		else if (nowMissionListType == Type.Daily)
		{
			btn_Normal.SetButtonActive(true);
			btn_Daily.SetButtonActive(false);
			btn_Event.SetButtonActive(true);
		}
		else
		{
			btn_Normal.SetButtonActive(true);
			btn_Daily.SetButtonActive(true);
			btn_Event.SetButtonActive(false);
		}

		SetDataToList();
	}

	private void SetDataToList()
	{
		// The list is emptied and refilled on every call. The NEW flag is recomputed for each item
		// added, and null entries are logged and skipped.
		endlessList.ClearAllItem();
		foreach (var keyValuePair in datas)
		{
			if (keyValuePair.Value == null)
			{
				Debug.LogError("MissionList -> SetDataToList(...) data is null...");
				continue;
			}

			//現在表示しているリストと同じリストタイプかつ、ミッションがクリア済みかどうかフラグが一致したら、リストにデータを格納する
			if (nowMissionListType == keyValuePair.Value.ListType && isShowNotClearMission == !(keyValuePair.Value.IsClear))
			{
				keyValuePair.Value.IsNew = MissionListItemData.CheckIsNew(keyValuePair.Value.ID); //NEWかどうかを判定し設定する
				endlessList.AddData(keyValuePair.Value);
			}
		}
    }

	private int GetDataCount(Type m, bool isClear)
	{
		int count = 0;
		foreach (var keyValuePair in datas)
		{
			// Counts entries that match both the type and the cleared state; for example, three
			// uncleared Daily missions with isClear false give 3.
			if (m == keyValuePair.Value.ListType && isClear == keyValuePair.Value.IsClear)
			{
				count++;
            }
		}
		return count;
	}

	private static string GetTopTextContent(Type m, bool isShowNotClearMission)
	{
		if (!isShowNotClearMission) return string.Empty;//達成済みリストの時は空にする

		// The date comes from the user info's update_date, not the device clock. Normal missions
		// get no period text.
		string datetimeRaw = StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData.update_date;
		DateTime current = DateTime.Parse(datetimeRaw);
		datetimeRaw = current.ToString("M/dd");

		if (m == Type.Daily)
		{
			return "期間 : " + datetimeRaw + " 23:59 まで";
		}
		else if (m == Type.Event)
		{
			// The Event period ends on this week's Sunday, with Monday as the first day. Wednesday
			// is 3, so AddDays(4) lands on Sunday. Sunday itself becomes 7 and adds 0 days.
			int dateofweek = (int)current.DayOfWeek;//現在の曜日
			if (dateofweek == 0) dateofweek = 7;//日曜日は0なので補正
			DateTime datetime = current.AddDays(7 - dateofweek);//今週の日曜日
			string weekName = datetime.ToString("M/dd");
			return "期間 : " + weekName + " 23:59 まで";
		}

		return string.Empty;
	}

	public enum Type
	{
		Normal = 0,
		Daily,
		Event,
	}
}
