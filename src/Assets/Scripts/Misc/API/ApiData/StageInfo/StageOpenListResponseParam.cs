/*
 * Parses api_return.stage_open_list into ApiData.StageOpenList items and stores the list in
 * UserDataManager under STAGE_OPEN_LIST, while StageListResponseParam sends its single object to
 * ApiDataManager.
 */
using System.Collections.Generic;
using MasterData;

public class StageOpenListResponseParam : ResponseUnpack 
{
	public StageOpenListResponseParam()
	{
	}
	
	public override void Unpack(string json)
	{
		base.Unpack( json);
		
		var data = (Dictionary<string, object>)m_Data;
		var returnDic = data.GetChildAsDict("api_return");
		// Despite its name, this holds a list read with GetChildAsList.
		var shoplistDic = returnDic.GetChildAsList("stage_open_list");
		
		System.Type stage = Utility.StringToType("ApiData.StageOpenList");
		System.Type list = MasterData.Utility.CreateGenericType(typeof(List<>), stage);
		List<ApiData.StageOpenList> stageData = (List<ApiData.StageOpenList>)MasterTableUtil.ParseFromObject( shoplistDic, list);

		StaticMonoBehaviour<UserDataManager>.instance.UpdateUserData(UserDataType.STAGE_OPEN_LIST, stageData);
	}
}
