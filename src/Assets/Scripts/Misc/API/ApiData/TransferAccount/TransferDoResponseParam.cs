/*
 * Stores a TransferDo under TRANSFER_DO in ApiDataManager on both outcomes: when error_code is
 * 10000 it parses api_return.transfer_do, and for any other code it builds a blank one without
 * reading api_return.
 */
using System.Collections;
using System.Collections.Generic;
using MasterData;

public class TransferDoResponseParam : ResponseUnpack 
{
	public TransferDoResponseParam()
	{
	}
	
	public override void Unpack(string json)
	{
		base.Unpack(json);
		
		Dictionary<string, object> data = (Dictionary<string, object>)m_Data;
		
		// Unboxing cast, so error_code must be present and arrive as a long.
		long errorCode = (long)data["error_code"];

		if(10000 != errorCode)
		{
			ApiData.TransferDo tr = new ApiData.TransferDo();
			tr.user_id = null;
			
			// phone bind error
			if(27010 == errorCode)
			{
				tr.IsSamePhone = true;
			}
			
			StaticMonoBehaviour<ApiDataManager>.instance.UpdateApiData(ApiDataEnum.TRANSFER_DO, tr);
			// Returning here keeps the failure path from reading api_return.
			return;
		}
		
		IDictionary returnDic = data.GetChildAsDict("api_return");
		IDictionary codeDic = returnDic.GetChildAsDict("transfer_do");
		
		System.Type res = Utility.StringToType("ApiData.TransferDo");
		ApiData.TransferDo tr2 = (ApiData.TransferDo)MasterTableUtil.ParseFromObject(codeDic, res);
		
		StaticMonoBehaviour<ApiDataManager>.instance.UpdateApiData(ApiDataEnum.TRANSFER_DO, tr2);
	}
}
