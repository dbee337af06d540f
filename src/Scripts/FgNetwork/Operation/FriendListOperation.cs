/*
 * Reads the friend_list table inside api_return, sets the manager's follower count from
 * follower_count, then turns its friends array into FriendSearchResult records stored under
 * FRIEND_SEARCH_RESULT.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ApiData;
using MasterData;
using UnityEngine;

public class FriendListResponseParam : ResponseUnpack
{

	private List<FriendSearchResult> m_FriendSearchResult;


	public FriendListResponseParam() : base()
	{
	}

	public override void Unpack(string json)
	{
		// 親クラスの処理を呼び出す
		base.Unpack(json);

		// dictionary 解析
		Dictionary<string, object> apiData = (Dictionary<string, object>)m_Data;
		IDictionary retDataDict = MasterData.Utility.GetChildAsDict(apiData, "api_return");

        // フレンド検索結果を解析
        IDictionary friendTable = MasterData.Utility.GetChildAsDict(retDataDict, "friend_list");

        // Unlike the followers response, the count is converted here: Convert.ToInt32 turns a
        // boxed long 12 into 12 and a null value into 0.
        UserDataManager.instance.followerCount = Convert.ToInt32(friendTable["follower_count"]);

        IList friends = MasterData.Utility.GetChildAsList(friendTable, "friends");

        Type tableType = Utility.StringToType("ApiData.FriendSearchResult");
        Type genericListType = MasterData.Utility.CreateGenericType(typeof(List<>), tableType);
        // FRIEND_SEARCH_RESULT is also written by the friend search response, so whichever of the
        // two unpacks last decides that entry.
        m_FriendSearchResult = (List<FriendSearchResult>)MasterTableUtil.ParseFromObject(friends, genericListType);

        Debug.Log("FollowerAndFriendResponseParam count : " + m_FriendSearchResult.Count);
		// フォロワー情報をデータマネージャに設定

		UserDataManager.instance.UpdateUserData(UserDataType.FRIEND_SEARCH_RESULT, m_FriendSearchResult);
	}

}
