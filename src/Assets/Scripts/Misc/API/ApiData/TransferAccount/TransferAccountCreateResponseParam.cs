/*
 * Parses api_return.transfer_account_create into an ApiData.TransferResult, keeps it in the tr
 * field and stores it in ApiDataManager under TRANSFER_RESULT.
 */
using System.Collections;
using System.Collections.Generic;
using MasterData;

public class TransferAccountCreateResponseParam : ResponseUnpack 
{
	/// <summary>
	/// Last parsed result; it is written only by Unpack.
	/// </summary>
	ApiData.TransferResult tr;
	
	public TransferAccountCreateResponseParam()
	{
	}
	
	public override void Unpack(string json)
	{
		base.Unpack(json);
		
		Dictionary<string, object> data = (Dictionary<string, object>)m_Data;
		IDictionary returnDic = data.GetChildAsDict("api_return");
		IDictionary codeDic = returnDic.GetChildAsDict("transfer_account_create");
		
		System.Type res = Utility.StringToType("ApiData.TransferResult");
		tr = (ApiData.TransferResult)MasterTableUtil.ParseFromObject(codeDic, res);
		
		StaticMonoBehaviour<ApiDataManager>.instance.UpdateApiData(ApiDataEnum.TRANSFER_RESULT, tr);
	}
}
