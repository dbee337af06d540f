/*
 * Parses the event_point object inside api_return into one EventPoint record and stores it in the
 * API data manager under EVENT_POINT.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ApiData;
using MasterData;

public class EventPointResponseParam : ResponseUnpack
{
	private EventPoint m_EventPoint;
	private EventNextReward m_EventNextReward;

	public EventPointResponseParam() : base()
	{
	}

	public override void Unpack(string json)
	{
		// 親クラスの処理を呼び出す
		base.Unpack(json);

		// dictionary 解析
		Dictionary<string, object> apiData = (Dictionary<string, object>)m_Data;
		IDictionary retDataDict = MasterData.Utility.GetChildAsDict(apiData, "api_return");

		IDictionary eventTable = MasterData.Utility.GetChildAsDict(retDataDict, "event_point");

		Type tableType = Utility.StringToType("ApiData.EventPoint");

		// Parsed as a single record because event_point is read as a dictionary; the result is
		// stored without a null check.
		m_EventPoint = (EventPoint)MasterTableUtil.ParseFromObject (eventTable, tableType);
		ApiDataManager.instance.UpdateApiData (ApiDataEnum.EVENT_POINT, m_EventPoint);
	}
}
