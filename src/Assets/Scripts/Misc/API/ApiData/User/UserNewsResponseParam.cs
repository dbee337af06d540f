/*
 * Parses api_return.user_news, one object, into ApiData.UserNews and stores it in UserDataManager
 * under NEWS.
 */
using System.Collections.Generic;
using MasterData;

public class UserNewsResponseParam : ResponseUnpack 
{
	public UserNewsResponseParam()
	{
	}
	
	public override void Unpack(string json)
	{
		base.Unpack( json);
		
		var data = (Dictionary<string, object>)m_Data;
		var returnDic = data.GetChildAsDict("api_return");
		var newsData = returnDic.GetChildAsDict("user_news");

		System.Type news = Utility.StringToType("ApiData.UserNews");
		// Single object, so the element type is used with no List<> wrapper.
		ApiData.UserNews retNews = (ApiData.UserNews)MasterTableUtil.ParseFromObject( newsData, news);
			
		StaticMonoBehaviour<UserDataManager>.instance.UpdateUserData(UserDataType.NEWS, retNews);
	}
}
