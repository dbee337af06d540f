/*
 * Unpacks api_return.training_request_list and stores it in UserDataManager under
 * TRAINING_REQUEST_LIST; the entries are parsed into the same ApiData.TrainingRelationList type
 * that the relation list response uses.
 */
using System.Collections.Generic;
using MasterData;

public class TrainingRequestListResponseParam : ResponseUnpack 
{
	public TrainingRequestListResponseParam()
	{
	}
	
	public override void Unpack(string json)
	{
		base.Unpack( json);
		
		var data = (Dictionary<string, object>)m_Data;
		var returnDic = data.GetChildAsDict("api_return");
		var charList = returnDic.GetChildAsList("training_request_list");
		
		System.Type rank = Utility.StringToType("ApiData.TrainingRelationList");
		System.Type list = MasterData.Utility.CreateGenericType(typeof(List<>), rank);
		// Unlike the relation handler, the result goes into a local rather than a field.
		List<ApiData.TrainingRelationList> m_TrainingRelationList = (List<ApiData.TrainingRelationList>)MasterTableUtil.ParseFromObject( charList, list);
		
		StaticMonoBehaviour<UserDataManager>.instance.UpdateUserData(UserDataType.TRAINING_REQUEST_LIST, m_TrainingRelationList);

	}
}
