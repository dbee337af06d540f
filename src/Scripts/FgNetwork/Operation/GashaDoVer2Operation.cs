/*
 * Parses the same gasha_do shape as GashaDoResponseParam: the result array becomes GachaResult
 * records under GASHA_RESULT, then the gift array becomes GachaGift records under GASHA_GIFT in
 * the user data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ApiData;
using MasterData;

public class GashaDoVer2ResponseParam : ResponseUnpack
{
	private List<GachaResult> GachaResult;
	private List<GachaGift> GachaGift;


	public GashaDoVer2ResponseParam() : base()
	{
	}

	public override void Unpack(string json)
	{
		// 親クラスの処理を呼び出す
		base.Unpack(json);

		// dictionary 解析
		Dictionary<string, object> apiData = (Dictionary<string, object>)m_Data;
		IDictionary retDataDict = MasterData.Utility.GetChildAsDict(apiData, "api_return");

		IDictionary gashaTable = MasterData.Utility.GetChildAsDict(retDataDict, "gasha_do");

		IList resultList = MasterData.Utility.GetChildAsList(gashaTable, "result");

		Type tableType = Utility.StringToType("ApiData.GachaResult");
		Type genericListType = MasterData.Utility.CreateGenericType(typeof(List<>), tableType);
		GachaResult = (List<GachaResult>)MasterTableUtil.ParseFromObject(resultList, genericListType);

		// Results are stored before the gift array is read, so an exception while parsing gifts
		// leaves GASHA_RESULT updated and GASHA_GIFT unchanged.
		UserDataManager.instance.UpdateUserData (UserDataType.GASHA_RESULT, GachaResult);


		// The gift array comes from the same gasha_do table as the results, with its own element
		// type and list type built at run time.
		IList itemList = MasterData.Utility.GetChildAsList(gashaTable, "gift");
		Type itemTableType = Utility.StringToType("ApiData.GachaGift");
		Type itemListType = MasterData.Utility.CreateGenericType(typeof(List<>), itemTableType);
		GachaGift = (List<GachaGift>)MasterTableUtil.ParseFromObject(itemList, itemListType);

		UserDataManager.instance.UpdateUserData (UserDataType.GASHA_GIFT, GachaGift);
	}
}
