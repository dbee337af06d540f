/*
 * Turns the event_info array inside api_return into a list of EventInfo records and stores it in
 * the API data manager under EVENT_INFO.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ApiData;
using MasterData;

public class EventInfoResponseParam : ResponseUnpack
{

	private List<EventInfo> m_EventInfo;

	public EventInfoResponseParam() : base()
	{
	}

	public override void Unpack(string json)
	{
		// 親クラスの処理を呼び出す
		base.Unpack(json);

		// dictionary 解析
		Dictionary<string, object> apiData = (Dictionary<string, object>)m_Data;
		IDictionary retDataDict = MasterData.Utility.GetChildAsDict(apiData, "api_return");

		IList list = MasterData.Utility.GetChildAsList(retDataDict, "event_info");

		Type tableType = Utility.StringToType("ApiData.EventInfo");
		Type genericListType = MasterData.Utility.CreateGenericType(typeof(List<>), tableType);
		// The cast holds only if ParseFromObject returns the run-time built List<EventInfo> or
		// null, and either is stored as is.
		m_EventInfo = (List<EventInfo>)MasterTableUtil.ParseFromObject(list, genericListType);

		ApiDataManager.instance.UpdateApiData (ApiDataEnum.EVENT_INFO, m_EventInfo);
	}
}
