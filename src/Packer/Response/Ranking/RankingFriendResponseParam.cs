/*
 * Parses the "ranking_friend" array under "api_return" into a List<RankingFriend>, keeps it in a
 * field, and passes that list to UserDataManager as RANKING_FRIEND.
 */
using UnityEngine;
using System.Collections.Generic;
using ApiData;
using MasterData;

/*
フレンドランキング
*/
public class RankingFriendResponseParam : ResponseUnpack
{
	/// <summary>
	/// Set on each Unpack call; it is the same instance that UserDataManager receives.
	/// </summary>
	private List<RankingFriend> m_RankingFriend;
	
	public RankingFriendResponseParam() : base()
	{
	}

	public override void Unpack(string json)
	{
		base.Unpack(json);
		var root = (Dictionary<string,object>)m_Data;
		var api_return = root.GetChildAsDict("api_return");
		var ranking_friend = api_return.GetChildAsList("ranking_friend");
		var type_RankingFriend = Utility.StringToType("ApiData.RankingFriend");
		var typeList_RankingFriend = (typeof(List<>)).CreateGenericType(type_RankingFriend);
		m_RankingFriend = (List<RankingFriend>)MasterTableUtil.ParseFromObject(ranking_friend, typeList_RankingFriend);
		StaticMonoBehaviour<UserDataManager>.instance.UpdateUserData(UserDataType.RANKING_FRIEND, m_RankingFriend);
	}
}
