/*
 * Converts the "mission_info" array under "api_return" into a List<MissionInfo> and stores it in
 * ApiDataManager as MISSION_INFO, replacing the earlier value.
 */
using UnityEngine;
using System.Collections.Generic;
using ApiData;
using MasterData;

/*
MissionInfo
*/
public class MissionInfoResponseParam : ResponseUnpack
{
	public MissionInfoResponseParam() : base()
	{
	}

	public override void Unpack(string json)
	{
		// The base call comes first because the root dictionary is read from m_Data right after
		// it.
		base.Unpack(json);
		var root = (Dictionary<string,object>)m_Data;
		var api_return = root.GetChildAsDict("api_return");
		var type_MissionInfo = Utility.StringToType("ApiData.MissionInfo");
		var mission_info = api_return.GetChildAsList("mission_info");
		var typeList_MissionInfo = (typeof(List<>)).CreateGenericType(type_MissionInfo);
		var List_MissionInfo = (List<MissionInfo>)MasterTableUtil.ParseFromObject(mission_info, typeList_MissionInfo);
		StaticMonoBehaviour<ApiDataManager>.instance.UpdateApiData(ApiDataEnum.MISSION_INFO, List_MissionInfo);
	}
}
