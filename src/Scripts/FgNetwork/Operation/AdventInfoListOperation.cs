/*
 * Turns the advent_info_list array inside api_return into a list of AdventInfo records and stores
 * it in the user data under ADVENT_INFO, null included.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ApiData;
using MasterData;

public class AdventInfoListResponseParam : ResponseUnpack
{

	private List<AdventInfo> m_AdventInfo;

	public AdventInfoListResponseParam() : base()
	{
	}

	public override void Unpack(string json)
	{
		// 親クラスの処理を呼び出す
		base.Unpack(json);

		// dictionary 解析
		Dictionary<string, object> apiData = (Dictionary<string, object>)m_Data;
		IDictionary retDataDict = MasterData.Utility.GetChildAsDict(apiData, "api_return");

		IList list = MasterData.Utility.GetChildAsList(retDataDict, "advent_info_list");

		Type tableType = Utility.StringToType("ApiData.AdventInfo");
		Type genericListType = MasterData.Utility.CreateGenericType(typeof(List<>), tableType);
		// The list type is built at run time from the element type name, so this cast holds only
		// if ParseFromObject returns that exact list or null.
		m_AdventInfo = (List<AdventInfo>)MasterTableUtil.ParseFromObject(list, genericListType);

		if (m_AdventInfo != null)
		{
			UserDataManager.instance.UpdateUserData(UserDataType.ADVENT_INFO, m_AdventInfo);
		}
		else
		{
			UserDataManager.instance.UpdateUserData (UserDataType.ADVENT_INFO, null);
		}
	}
}
