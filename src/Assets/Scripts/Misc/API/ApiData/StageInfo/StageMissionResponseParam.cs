/*
 * Parses api_return.stage_mission, a single object, into ApiData.StageMission and stores it in
 * ApiDataManager under STAGE_MISSION.
 */
using System.Collections.Generic;
using MasterData;

public class StageMissionResponseParam : ResponseUnpack 
{
	public StageMissionResponseParam()
	{
	}
	
	public override void Unpack(string json)
	{
		base.Unpack( json);
		
		var data = (Dictionary<string, object>)m_Data;
		var returnDic = data.GetChildAsDict("api_return");
		var missionDic = returnDic.GetChildAsDict("stage_mission");
		
		System.Type mission = Utility.StringToType("ApiData.StageMission");
		System.Type list = MasterData.Utility.CreateGenericType(typeof(List<>), mission);
		
		// Parsed with the element type itself rather than a list type, because stage_mission is
		// read as a dictionary.
		ApiData.StageMission missionData = (ApiData.StageMission)MasterTableUtil.ParseFromObject(missionDic, mission);
		
		StaticMonoBehaviour<ApiDataManager>.instance.UpdateApiData(ApiDataEnum.STAGE_MISSION, missionData);
	}
}
