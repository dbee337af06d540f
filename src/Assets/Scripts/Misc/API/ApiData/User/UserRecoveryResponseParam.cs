/*
 * Runs the base unpack and looks up api_return but stores nothing, so no user data changes.
 */
using System.Collections.Generic;
using MasterData;

public class UserRecoveryResponseParam : ResponseUnpack 
{
	public UserRecoveryResponseParam()
	{
	}
	
	public override void Unpack(string json)
	{
		base.Unpack( json);
		
		var data = (Dictionary<string, object>)m_Data;
		var returnDic = data.GetChildAsDict("api_return");
	}
}
