/*
 * Parses api_return.training_achivement into ApiData.TrainingAchivement items and stores the list
 * in UserDataManager under TRAINING_ACHIVEMENT.
 */
using System.Collections.Generic;
using MasterData;

public class TrainingAchivementResponseParam : ResponseUnpack 
{
	public TrainingAchivementResponseParam()
	{
	}
	
	public override void Unpack(string json)
	{
		base.Unpack( json);
		
		var data = (Dictionary<string, object>)m_Data;
		var returnDic = data.GetChildAsDict("api_return");
		var shoplistDic = returnDic.GetChildAsList("training_achivement");
		
		// Here list names the element type and dropList the List<> type built from it; only
		// dropList is passed to the parser.
		System.Type list = Utility.StringToType("ApiData.TrainingAchivement");
		System.Type dropList = MasterData.Utility.CreateGenericType(typeof(List<>), list);
		var missionData = (List<ApiData.TrainingAchivement>)MasterTableUtil.ParseFromObject( shoplistDic, dropList);
		
		StaticMonoBehaviour<UserDataManager>.instance.UpdateUserData(UserDataType.TRAINING_ACHIVEMENT, missionData);
	}
}
