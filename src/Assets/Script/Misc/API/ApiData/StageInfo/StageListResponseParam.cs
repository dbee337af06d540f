/*
 * Unpacks api_return.stage_list, a single object rather than a list, into one ApiData.StageList
 * and stores it in ApiDataManager under STAGE_LIST.
 */
using System.Collections.Generic;
using MasterData;

public class StageListResponseParam : ResponseUnpack 
{
	public StageListResponseParam()
	{
	}
	
	public override void Unpack(string json)
	{
		base.Unpack( json);
		
		var data = (Dictionary<string, object>)m_Data;
		var returnDic = data.GetChildAsDict("api_return");
		var shoplistDic = returnDic.GetChildAsDict("stage_list");
		
		// Resolved by name with no List<> wrapper, since stage_list is read as a dictionary.
		System.Type stage = Utility.StringToType("ApiData.StageList");
		ApiData.StageList stageData = (ApiData.StageList)MasterTableUtil.ParseFromObject(shoplistDic, stage);
		
		StaticMonoBehaviour<ApiDataManager>.instance.UpdateApiData(ApiDataEnum.STAGE_LIST, stageData);
	}
}
