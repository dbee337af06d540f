/*
 * Reads a server reply for the followings list. The base Unpack fills m_Data, and the
 * "followings_list" array under "api_return" is converted into a List of FollowingsList through a
 * list type built at runtime. The result replaces the user data stored under FOLLOWINGS_LIST.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ApiData;
using MasterData;
using UnityEngine;

public class FollowingsListResponseParam : ResponseUnpack
{

	public FollowingsListResponseParam() : base()
	{
	}

	public override void Unpack(string json)
	{
		// 親クラスの処理を呼び出す
		base.Unpack(json);

		// dictionary 解析
		Dictionary<string, object> apiData = (Dictionary<string, object>)m_Data;
		IDictionary retDataDict = MasterData.Utility.GetChildAsDict(apiData, "api_return");

		IList list = MasterData.Utility.GetChildAsList(retDataDict, "followings_list");
		Type tableType = Utility.StringToType("ApiData.FollowingsList");
		Type genericListType = MasterData.Utility.CreateGenericType(typeof(List<>), tableType);
		// The cast holds only because the generic type built just above is List<FollowingsList>.
		// If the type name string changed, this line would throw InvalidCastException.
		List<FollowingsList> t = (List<FollowingsList>)MasterTableUtil.ParseFromObject(list, genericListType);
		UserDataManager.instance.UpdateUserData(UserDataType.FOLLOWINGS_LIST, t);
	}
}
