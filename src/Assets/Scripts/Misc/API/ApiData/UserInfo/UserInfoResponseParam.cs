/*
 * Parses api_return.user_info into an ApiData.UserInfo, keeps it in m_Info and stores it in
 * UserDataManager under INFO.
 */
using System.Collections.Generic;
using MasterData;

public class UserInfoResponseParam : ResponseUnpack 
{
	ApiData.UserInfo m_Info;
	
	public UserInfoResponseParam()
	{
	}
	
	public override void Unpack(string json)
	{
		base.Unpack( json);
		
		var data = (Dictionary<string, object>)m_Data;
		var returnDic = data.GetChildAsDict("api_return");

		var reward = returnDic.GetChildAsDict("user_info");
		// Resolved by name; the cast below must match it.
		System.Type Reward = Utility.StringToType("ApiData.UserInfo");
		m_Info = (ApiData.UserInfo)MasterTableUtil.ParseFromObject( reward, Reward);
			
		StaticMonoBehaviour<UserDataManager>.instance.UpdateUserData(UserDataType.INFO, m_Info);
	}
}
