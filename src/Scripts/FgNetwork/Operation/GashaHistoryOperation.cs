/*
 * Turns the gasha_history array inside api_return into a list of GachaHistory records and stores
 * it in the user data under GASHA_HISTORY.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ApiData;
using MasterData;

public class GashaHistoryResponseParam : ResponseUnpack
{
	private List<GachaHistory> m_GachaHistory;

	public GashaHistoryResponseParam() : base()
	{
	}

	public override void Unpack(string json)
	{
		// 親クラスの処理を呼び出す
		base.Unpack(json);

		// dictionary 解析
		Dictionary<string, object> apiData = (Dictionary<string, object>)m_Data;
		IDictionary retDataDict = MasterData.Utility.GetChildAsDict(apiData, "api_return");

		IList historyList= MasterData.Utility.GetChildAsList(retDataDict, "gasha_history");

		Type tableType = Utility.StringToType("ApiData.GachaHistory");
		Type genericListType = MasterData.Utility.CreateGenericType(typeof(List<>), tableType);
		// The list type is built at run time from the element type name; the cast holds only for
		// that exact list or null, and either is stored.
		m_GachaHistory = (List<GachaHistory>)MasterTableUtil.ParseFromObject(historyList, genericListType);

		UserDataManager.instance.UpdateUserData (UserDataType.GASHA_HISTORY, m_GachaHistory);
	}
}
