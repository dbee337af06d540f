/*
 * Reads the next_point_reward object nested in event_next_reward_point within api_return, parses
 * it into one EventNextReward record and stores it under EVENT_NEXT_REWARD in the API data
 * manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ApiData;
using MasterData;

public class EventNextRewardPointResponseParam : ResponseUnpack
{
	private EventNextReward m_EventNextReward;

	public EventNextRewardPointResponseParam() : base()
	{
	}

	public override void Unpack(string json)
	{
		// 親クラスの処理を呼び出す
		base.Unpack(json);

		// dictionary 解析
		Dictionary<string, object> apiData = (Dictionary<string, object>)m_Data;
		IDictionary retDataDict = MasterData.Utility.GetChildAsDict(apiData, "api_return");

		IDictionary eventTable = MasterData.Utility.GetChildAsDict(retDataDict, "event_next_reward_point");

		// Without an event_next_reward_point table the entry is set to null rather than left
		// holding the value from an earlier response.
		if (eventTable != null) {
			IDictionary eventPointTable = MasterData.Utility.GetChildAsDict(eventTable, "next_point_reward");

			Type tableType = Utility.StringToType("ApiData.EventNextReward");
			m_EventNextReward = (EventNextReward)MasterTableUtil.ParseFromObject (eventPointTable, tableType);

			ApiDataManager.instance.UpdateApiData (ApiDataEnum.EVENT_NEXT_REWARD, m_EventNextReward);
		} else {
			ApiDataManager.instance.UpdateApiData (ApiDataEnum.EVENT_NEXT_REWARD, null);
		}
	}
}
