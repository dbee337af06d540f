/*
 * Turns the battle_info array inside api_return into a list of BattleInfo records and hands it to
 * the API data manager under BATTLE_INFO.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ApiData;
using MasterData;

public class BattleInfoResponseParam : ResponseUnpack
{

	private List<BattleInfo> m_BattleInfo;

	public BattleInfoResponseParam() : base()
	{
	}

	public override void Unpack(string json)
	{
		// 親クラスの処理を呼び出す
		base.Unpack(json);

		// dictionary 解析
		Dictionary<string, object> apiData = (Dictionary<string, object>)m_Data;
		IDictionary retDataDict = MasterData.Utility.GetChildAsDict(apiData, "api_return");

		IList list = MasterData.Utility.GetChildAsList(retDataDict, "battle_info");

		Type tableType = Utility.StringToType("ApiData.BattleInfo");
		Type genericListType = MasterData.Utility.CreateGenericType(typeof(List<>), tableType);
		// The cast holds only if ParseFromObject returns the run-time built List<BattleInfo> or
		// null, and the result is stored without a null check.
		m_BattleInfo = (List<BattleInfo>)MasterTableUtil.ParseFromObject(list, genericListType);

		ApiDataManager.instance.UpdateApiData (ApiDataEnum.BATTLE_INFO, m_BattleInfo);
	}
}
