/*
 * Parses api_return.training_reward into ApiData.TrainingReward items and stores them under
 * TRAINING_REWARD, passing null when the list is absent.
 */
using System.Collections.Generic;
using MasterData;

public class TrainingRewardResponseParam : ResponseUnpack 
{
	public TrainingRewardResponseParam()
	{
	}
	
	public override void Unpack(string json)
	{
		base.Unpack( json);
		
		var data = (Dictionary<string, object>)m_Data;
		var returnDic = data.GetChildAsDict("api_return");
		var shoplistDic = returnDic.GetChildAsList("training_reward");
		
		System.Type list = Utility.StringToType("ApiData.TrainingReward");
		System.Type dropList = MasterData.Utility.CreateGenericType(typeof(List<>), list);
		
		// UpdateUserData is called on both branches, so TRAINING_REWARD is written on every
		// unpack; when no list is present, null is passed instead of a parsed list.
		if(null != shoplistDic)
		{
			var rewardData = (List<ApiData.TrainingReward>)MasterTableUtil.ParseFromObject( shoplistDic, dropList);
			StaticMonoBehaviour<UserDataManager>.instance.UpdateUserData(UserDataType.TRAINING_REWARD, rewardData);
		}
		else
		{
			StaticMonoBehaviour<UserDataManager>.instance.UpdateUserData(UserDataType.TRAINING_REWARD, null);
		}
	}
}
