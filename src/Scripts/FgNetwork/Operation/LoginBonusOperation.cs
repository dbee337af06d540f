/*
 * Stores the login_bonus entries of api_return as LoginBonusData records under LOGIN_BONUS in the
 * API data manager, or null when there are none, and copies the first entry's login_days into the
 * user info.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ApiData;
using MasterData;

public class LoginBonusResponseParam : ResponseUnpack
{
	public LoginBonusResponseParam() : base()
	{
	}
	
	public override void Unpack(string json)
	{
		// 親クラスの処理を呼び出す
		base.Unpack(json);
		
		// dictionary 解析
		Dictionary<string, object> apiData = (Dictionary<string, object>)m_Data;
		IDictionary retDataDict = MasterData.Utility.GetChildAsDict(apiData, "api_return");
		Type tableType           = Utility.StringToType("ApiData.LoginBonusData");

		// login_bonus may hold the boolean false instead of an array, which clears the entry; any
		// other value, true included, goes to the list branch.
		if( retDataDict[ "login_bonus" ] is bool && !(bool)retDataDict[ "login_bonus" ] )
		{
			ApiDataManager.instance.UpdateApiData( ApiDataEnum.LOGIN_BONUS , null );
		}
		else
		{
			IList list               = MasterData.Utility.GetChildAsList(retDataDict, "login_bonus");
			Type genericListType     = MasterData.Utility.CreateGenericType(typeof(List<>), tableType);
			if( list != null )
			{
				List<LoginBonusData> loginBonusList = (List<LoginBonusData>)MasterTableUtil.ParseFromObject(list, genericListType);
				ApiDataManager.instance.UpdateApiData( ApiDataEnum.LOGIN_BONUS , loginBonusList );
				// Only the first record's login_days is copied; an empty list is still stored but
				// leaves the user info untouched.
				if( loginBonusList.Count > 0 )
				{
					var userInfo = UserDataManager.instance.Proxy.UserInfoData;
					userInfo.login_days = loginBonusList[0].login_days;
				}
			}
			else
			{
				ApiDataManager.instance.UpdateApiData( ApiDataEnum.LOGIN_BONUS , null );
			}
		}
	}
}
