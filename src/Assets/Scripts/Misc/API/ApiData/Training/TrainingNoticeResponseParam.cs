/*
 * Copies the boolean api_return.training_notice into UserDataManager.Proxy.TrainingNotice; nothing
 * else is parsed or stored.
 */
using System.Collections.Generic;
using MasterData;

public class TrainingNoticeResponseParam : ResponseUnpack 
{
	public TrainingNoticeResponseParam()
	{
	}
	
	public override void Unpack(string json)
	{
		base.Unpack( json);
		
		var data = (Dictionary<string, object>)m_Data;
		var returnDic = data.GetChildAsDict("api_return");
		// The unboxing cast needs a JSON boolean value.
		var noticeBool = (bool)returnDic[("training_notice")];
		
		StaticMonoBehaviour<UserDataManager>.instance.Proxy.TrainingNotice = noticeBool;
	}
}
