/*
 * Parses the single gasha_first object inside api_return as one GachaResult and stores it under
 * GASHA_RESULT, wrapped in a one-element list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ApiData;
using MasterData;

public class GashaFirstResponseParam : ResponseUnpack
{

	public GashaFirstResponseParam() : base()
	{
	}

	public override void Unpack(string json)
	{
		// 親クラスの処理を呼び出す
		base.Unpack(json);

		// dictionary 解析
		Dictionary<string, object> apiData = (Dictionary<string, object>)m_Data;
		IDictionary retDataDict = MasterData.Utility.GetChildAsDict(apiData, "api_return");

		IDictionary gashaFirst = MasterData.Utility.GetChildAsDict(retDataDict, "gasha_first");

		List<GachaResult > gachaFirstList = new List<GachaResult>();

		Type tableType = Utility.StringToType("ApiData.GachaResult");
		GachaResult gashaFirstGachaResult = (GachaResult)MasterTableUtil.ParseFromObject(gashaFirst, tableType);

		// Wrapping keeps the GASHA_RESULT entry a List<GachaResult>, the shape the gasha_do
		// responses store; a null parse result still gives a list with Count 1.
		gachaFirstList.Add(gashaFirstGachaResult);

		UserDataManager.instance.UpdateUserData (UserDataType.GASHA_RESULT, gachaFirstList);
	}
}
