/*
 * Reads the followers_list table inside api_return, stores its count under FOLLOWER_COUNT, then
 * turns its friends array into FriendSearchResult records stored under FOLLOWERS_LIST in the user
 * data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ApiData;
using MasterData;
using UnityEngine;

public class FollowersListResponseParam : ResponseUnpack
{
    /// <summary>
    /// Holds the list parsed by the latest Unpack call; the same object is the one handed to the
    /// user data manager.
    /// </summary>
    private List<FriendSearchResult> m_FollowerList;

    public FollowersListResponseParam() : base()
	{
	}

	public override void Unpack(string json)
	{
		// 親クラスの処理を呼び出す
		base.Unpack(json);

		// dictionary 解析
		Dictionary<string, object> apiData = (Dictionary<string, object>)m_Data;
		IDictionary retDataDict = MasterData.Utility.GetChildAsDict(apiData, "api_return");

		// This one table supplies both the count, which is passed on as the raw dictionary value
		// without conversion, and the friends array parsed below.
		IDictionary followersTable = MasterData.Utility.GetChildAsDict(retDataDict, "followers_list");

        // フォロワー検索結果を解析

        Debug.Log("***** count : " + followersTable["count"]);
        // フォロワーの数を設定する

        UserDataManager.instance.UpdateUserData(UserDataType.FOLLOWER_COUNT, followersTable["count"]);

        IList friends = MasterData.Utility.GetChildAsList(followersTable, "friends");

        Type tableType = Utility.StringToType("ApiData.FriendSearchResult");
        Type genericListType = MasterData.Utility.CreateGenericType(typeof(List<>), tableType);
        m_FollowerList = (List<FriendSearchResult>)MasterTableUtil.ParseFromObject(friends, genericListType);

        // フォロワー情報をデータマネージャに設定

        UserDataManager.instance.UpdateUserData(UserDataType.FOLLOWERS_LIST, m_FollowerList);
	}

}
