/*
 * Parses api_return.user_message into ApiData.UserMessage items, logs how many there are, and
 * passes only that count, not the list, to UserDataManager under USER_MESSAGE.
 */
using UnityEngine;
using System.Collections.Generic;
using MasterData;

public class UserMessageResponseParam : ResponseUnpack 
{
	/// <summary>
	/// Keeps the parsed list; UserDataManager receives just its Count.
	/// </summary>
	List<ApiData.UserMessage> m_UserMessage;

	public UserMessageResponseParam()
	{
	}
	
	public override void Unpack(string json)
	{
		base.Unpack( json);
		
		var data = (Dictionary<string, object>)m_Data;
		var returnDic = data.GetChildAsDict("api_return");
		var messageData = returnDic.GetChildAsList("user_message");

		System.Type message = Utility.StringToType("ApiData.UserMessage");
		System.Type list = MasterData.Utility.CreateGenericType(typeof(List<>), message);
		
		m_UserMessage = (List<ApiData.UserMessage>)MasterTableUtil.ParseFromObject( messageData, list);
		
		// This console output runs on every unpack.
		Debug.Log("***** m_UserMessage count : " + m_UserMessage.Count);
			
		StaticMonoBehaviour<UserDataManager>.instance.UpdateUserData(UserDataType.USER_MESSAGE, m_UserMessage.Count);
	}
}
