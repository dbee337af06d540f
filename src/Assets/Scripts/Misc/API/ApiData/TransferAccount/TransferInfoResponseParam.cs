/*
 * Parses api_return.transfer_info into an ApiData.TransferInfo and stores it in ApiDataManager
 * under the TRANSFER_CODE key.
 */
using System.Collections;
using System.Collections.Generic;
using MasterData;

public class TransferInfoResponseParam : ResponseUnpack 
{
	public TransferInfoResponseParam()
	{
	}
	
	public override void Unpack(string json)
	{
		base.Unpack(json);
		
		Dictionary<string, object> data = (Dictionary<string, object>)m_Data;
		IDictionary returnDic = data.GetChildAsDict("api_return");
		IDictionary codeDic = returnDic.GetChildAsDict("transfer_info");

		System.Type res = Utility.StringToType("ApiData.TransferInfo");
		
		// The cast needs ParseFromObject to return a TransferInfo for the type resolved above.
		ApiData.TransferInfo tr = (ApiData.TransferInfo)MasterTableUtil.ParseFromObject(codeDic, res);
		
		StaticMonoBehaviour<ApiDataManager>.instance.UpdateApiData(ApiDataEnum.TRANSFER_CODE, tr);
	}
}
