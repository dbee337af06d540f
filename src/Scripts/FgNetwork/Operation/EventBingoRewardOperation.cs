/*
 * Parses the event_bingo_reward object inside api_return into one EventBingoReward record and
 * stores it in the user data under EVENT_BINGO_REWARD.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ApiData;
using MasterData;

public class EventBingoRewardResponseParam : ResponseUnpack
{
	private EventBingoReward m_EventBingoReward;

	public EventBingoRewardResponseParam() : base()
	{
	}

	public override void Unpack(string json)
	{
		// 親クラスの処理を呼び出す
		base.Unpack(json);

		// dictionary 解析
		Dictionary<string, object> apiData = (Dictionary<string, object>)m_Data;
		IDictionary retDataDict = MasterData.Utility.GetChildAsDict(apiData, "api_return");

		IDictionary eventBingoTable = MasterData.Utility.GetChildAsDict(retDataDict, "event_bingo_reward");

		Type tableType = Utility.StringToType("ApiData.EventBingoReward");

		// A single record rather than a list, since the payload is read as a dictionary; the
		// result is stored without a null check.
		m_EventBingoReward = (EventBingoReward)MasterTableUtil.ParseFromObject (eventBingoTable, tableType);
		UserDataManager.instance.UpdateUserData (UserDataType.EVENT_BINGO_REWARD, m_EventBingoReward);
	}
}
