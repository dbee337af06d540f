/*
 * Parses the "mission_reward" array under "api_return" into a List<MissionReward> and stores it in
 * ApiDataManager as MISSION_REWARD.
 */
using UnityEngine;
using System.Collections.Generic;
using ApiData;
using MasterData;

/*
MissionReward
*/
public class MissionRewardResponseParam : ResponseUnpack
{
	public MissionRewardResponseParam() : base()
	{
	}

	public override void Unpack(string json)
	{
		base.Unpack(json);
		var root = (Dictionary<string,object>)m_Data;
		var api_return = root.GetChildAsDict("api_return");
		var type_MissionReward = Utility.StringToType("ApiData.MissionReward");
		var mission_reward = api_return.GetChildAsList("mission_reward");
		var typeList_MissionReward = (typeof(List<>)).CreateGenericType(type_MissionReward);
		// A missing array stores null rather than an empty list, so code reading MISSION_REWARD
		// must handle null.
		if ( mission_reward != null )
		{
			var List_MissionReward = (List<MissionReward>)MasterTableUtil.ParseFromObject(mission_reward, typeList_MissionReward);
			StaticMonoBehaviour<ApiDataManager>.instance.UpdateApiData(ApiDataEnum.MISSION_REWARD, List_MissionReward);
		}
		else
		{
			StaticMonoBehaviour<ApiDataManager>.instance.UpdateApiData(ApiDataEnum.MISSION_REWARD, null);
		}
	}
}
