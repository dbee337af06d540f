/*
 * Reads the friend_search table inside api_return, stores its count under
 * FRIEND_SEARCH_RESULT_COUNT and its friends array, parsed into FriendSearchResult records, under
 * FRIEND_SEARCH_RESULT in the user data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ApiData;
using MasterData;
using UnityEngine;

public class FriendSearchResponseParam : ResponseUnpack
{

	private List<FriendSearchResult> m_FriendSearchResult;


	public FriendSearchResponseParam() : base()
	{
	}

	public override void Unpack(string json)
	{
		// 親クラスの処理を呼び出す
		base.Unpack(json);

		// dictionary 解析
		Dictionary<string, object> apiData = (Dictionary<string, object>)m_Data;
		IDictionary retDataDict = MasterData.Utility.GetChildAsDict(apiData, "api_return");

		IDictionary friendTable = MasterData.Utility.GetChildAsDict(retDataDict, "friend_search");
		
		Debug.Log("***** count : " + friendTable["count"]);
		// The count is passed on as the raw dictionary value, with no conversion to int.
		UserDataManager.instance.UpdateUserData( UserDataType.FRIEND_SEARCH_RESULT_COUNT, friendTable["count"] );
		
		IList friends = MasterData.Utility.GetChildAsList(friendTable, "friends");

		Type tableType = Utility.StringToType("ApiData.FriendSearchResult");
		Type genericListType = MasterData.Utility.CreateGenericType(typeof(List<>), tableType);
		m_FriendSearchResult = (List<FriendSearchResult>)MasterTableUtil.ParseFromObject (friends, genericListType);

		// The friend list response writes this same key, so the latest of the two replaces the
		// other's list.
		UserDataManager.instance.UpdateUserData (UserDataType.FRIEND_SEARCH_RESULT, m_FriendSearchResult);
	}
}
