/*
 * Parses one EventBingoInfo record from api_return and stores it in the user data under
 * EVENT_BINGO_INFO, whichever of two response keys the payload uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ApiData;
using MasterData;

public class EventBingoInfoResponseParam : ResponseUnpack
{
	private EventBingoInfo m_EventBingoInfo;

	public EventBingoInfoResponseParam() : base()
	{
	}

	public override void Unpack(string json)
	{
		// 親クラスの処理を呼び出す
		base.Unpack(json);

		// dictionary 解析
		Dictionary<string, object> apiData = (Dictionary<string, object>)m_Data;
		IDictionary retDataDict = MasterData.Utility.GetChildAsDict(apiData, "api_return");

		// 情報取得かチェンジシートか不明なのでここで処理する
		IDictionary eventBingoTable = null;
		if (retDataDict.Contains ("event_bingo_info")) {
			eventBingoTable = MasterData.Utility.GetChildAsDict (retDataDict, "event_bingo_info");
		}
		// This is checked second, so when both event_bingo_info and event_bingo_change_sheet are
		// present the change-sheet table replaces the info table.
		if (retDataDict.Contains ("event_bingo_change_sheet")){
			eventBingoTable = MasterData.Utility.GetChildAsDict (retDataDict, "event_bingo_change_sheet");
		}

		Type tableType = Utility.StringToType("ApiData.EventBingoInfo");

		// If neither key is present, the table is still null here and is passed on unchanged.
		m_EventBingoInfo = (EventBingoInfo)MasterTableUtil.ParseFromObject (eventBingoTable, tableType);
		UserDataManager.instance.UpdateUserData (UserDataType.EVENT_BINGO_INFO, m_EventBingoInfo);
	}
}
