/*
 * Reads user_id, crypted_user_id and miladex_user_id from api_return.user_init and passes them to
 * CryptographicProtection.CreateUser, but only when m_Data is a dictionary and user_id is
 * positive.
 */
using System.Collections.Generic;
using MasterData;

public class UserInitResponseParam : ResponseUnpack 
{
	const string USER_ID_KEY       = "user_id";
	const string CRYPT_ID_KEY      = "crypted_user_id";
	const string MILADEX_ID_KEY     = "miladex_user_id";

	public UserInitResponseParam()
	{
	}

	public override void Unpack(string json)
	{
		base.Unpack(json);
		if(!IsDict()) return;

		var data       = (Dictionary<string, object>)m_Data;
		var returnDic  = data.GetChildAsDict("api_return");
		var userInit   = returnDic.GetChildAsDict("user_init");

		var userId   = userInit.CastChildWith<long>(USER_ID_KEY);
		var cryptId  = userInit.CastChildWith<string>(CRYPT_ID_KEY);
		var miladexId = userInit.CastChildWith<string>(MILADEX_ID_KEY);

		// Ids of 0 or below stop here; otherwise an id such as 42 is passed on as "42".
		if(userId <= 0)
		{
			return;
		}

		CryptographicProtection.CreateUser(userId.ToString(), cryptId, miladexId);
	}
}
