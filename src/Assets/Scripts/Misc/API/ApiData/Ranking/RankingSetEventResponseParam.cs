/*
 * Reads the all list under api_return.ranking_set_event, parses it into ApiData.RankingFriend
 * entries and stores it under RANKING_EVENT; unlike the highscore response, no own-entry object is
 * read.
 */
using System.Collections.Generic;
using MasterData;

public class RankingSetEventResponseParam : ResponseUnpack 
{
	public RankingSetEventResponseParam()
	{
	}
	
	public override void Unpack(string json)
	{
		base.Unpack( json);
		
		var data = (Dictionary<string, object>)m_Data;
		var returnDic = data.GetChildAsDict("api_return");
		var rankingData = returnDic.GetChildAsDict("ranking_set_event");
		var all = rankingData.GetChildAsList("all");
		
		System.Type rank = Utility.StringToType("ApiData.RankingFriend");
		// Builds the List<RankingFriend> type that the cast below expects.
		System.Type list = MasterData.Utility.CreateGenericType(typeof(List<>), rank);
		List<ApiData.RankingFriend> allData = (List<ApiData.RankingFriend>)MasterTableUtil.ParseFromObject( all, list);
		StaticMonoBehaviour<UserDataManager>.instance.UpdateUserData(UserDataType.RANKING_EVENT, allData);
	}
}
