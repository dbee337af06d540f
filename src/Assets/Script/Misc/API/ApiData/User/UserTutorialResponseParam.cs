/*
 * Reads api_return.user_tutorial into a UserTutorial object and copies its step and sub_step into
 * the UserDataManager proxy; the object itself is not stored.
 */
using System.Collections.Generic;
using MasterData;

public class UserTutorialResponseParam : ResponseUnpack 
{
	public UserTutorialResponseParam()
	{
	}
	
	public override void Unpack(string json)
	{
		base.Unpack( json);
		
		var data = (Dictionary<string, object>)m_Data;
		var returnDic = data.GetChildAsDict("api_return");
		var messageData = returnDic.GetChildAsDict("user_tutorial");

		System.Type tutorial = Utility.StringToType("ApiData.UserTutorial");
		ApiData.UserTutorial tutorialData = (ApiData.UserTutorial)MasterTableUtil.ParseFromObject( messageData, tutorial);

		StaticMonoBehaviour<UserDataManager>.instance.Proxy.TutorialSetp    = tutorialData.step;
		StaticMonoBehaviour<UserDataManager>.instance.Proxy.TutorialSubStep = tutorialData.sub_step;
	}
}

namespace ApiData
{
	/// <summary>
	/// Shape that ParseFromObject fills from user_tutorial; Unpack reads back only step and
	/// sub_step.
	/// </summary>
	public class UserTutorial
	{
		public UserTutorial()
		{
		}
		
		public int step
		{
			get; set;
		}
		
		public int sub_step
		{
			get; set;
		}
	}
}
