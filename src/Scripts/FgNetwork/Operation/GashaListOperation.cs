/*
 * Turns the gasha_list array inside api_return into a list of GachaList records and stores it in
 * the user data under GASHA_LIST.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ApiData;
using MasterData;

public class GashaListResponseParam : ResponseUnpack
{

	public GashaListResponseParam() : base()
	{
	}

	public override void Unpack(string json)
	{
		// 親クラスの処理を呼び出す
		base.Unpack(json);

        // dictionary 解析
        Dictionary<string, object> apiData = (Dictionary<string, object>)m_Data;
        IDictionary retDataDict = MasterData.Utility.GetChildAsDict(apiData, "api_return");

        // ガシャリスト取得
        IList gachaList = MasterData.Utility.GetChildAsList(retDataDict, "gasha_list");

		Type tableType = Utility.StringToType("ApiData.GachaList");

		// The generic list type built here has to match the List<GachaList> cast on the next line,
		// or that cast throws.
		Type arrayListType = MasterData.Utility.CreateGenericType(typeof(List<>), tableType);
		List<GachaList> gList = (List<GachaList>)MasterTableUtil.ParseFromObject(gachaList, arrayListType);

		UserDataManager.instance.UpdateUserData (UserDataType.GASHA_LIST, gList);
	}
}
