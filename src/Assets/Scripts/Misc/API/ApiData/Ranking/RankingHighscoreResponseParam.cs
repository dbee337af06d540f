/*
 * Splits api_return.ranking_highscore into the all list and the single my entry, parses both as
 * ApiData.RankingFriend, and stores them in UserDataManager under RANKING_HIGHSCORE and
 * RANKING_HIGHSCORE_MY.
 */
using System.Collections.Generic;
using MasterData;

public class RankingHighscoreResponseParam : ResponseUnpack 
{
	public RankingHighscoreResponseParam()
	{
	}
	
	public override void Unpack(string json)
	{
		base.Unpack( json);
		
		var data = (Dictionary<string, object>)m_Data;
		var returnDic = data.GetChildAsDict("api_return");
		var rankingData = returnDic.GetChildAsDict("ranking_highscore");
		
		var allData = rankingData.GetChildAsList("all");
		// Read with the indexer rather than GetChildAsList because my holds a single entry, not a
		// list.
		var user = rankingData["my"];
		
		System.Type rankData = Utility.StringToType("ApiData.RankingFriend");
		System.Type rankList = MasterData.Utility.CreateGenericType(typeof(List<>), rankData);
		// Same element type as the list, resolved a second time for the single entry.
		System.Type rankUser = Utility.StringToType("ApiData.RankingFriend");
		
		List<ApiData.RankingFriend> allDataList = (List<ApiData.RankingFriend>)MasterTableUtil.ParseFromObject( allData, rankList);
		ApiData.RankingFriend userData = (ApiData.RankingFriend)MasterTableUtil.ParseFromObject(user, rankUser);
			
		StaticMonoBehaviour<UserDataManager>.instance.UpdateUserData(UserDataType.RANKING_HIGHSCORE, allDataList);
		StaticMonoBehaviour<UserDataManager>.instance.UpdateUserData(UserDataType.RANKING_HIGHSCORE_MY, userData);
	}
}
