/*
 * Unpacks a training relation list response: reads api_return.training_relation_list, parses its
 * items into ApiData.TrainingRelationList objects, keeps them in a field and hands the same list
 * to UserDataManager under TRAINING_RELATION_LIST.
 */
using System.Collections.Generic;
using MasterData;

public class TrainingRelationListResponseParam : ResponseUnpack 
{
	/// <summary>
	/// Holds the last parsed list; it is set only in Unpack.
	/// </summary>
	List<ApiData.TrainingRelationList> m_TrainingRelationList;
	
	public TrainingRelationListResponseParam()
	{
	}
	
	public override void Unpack(string json)
	{
		base.Unpack( json);
		
		var data = (Dictionary<string, object>)m_Data;
		var returnDic = data.GetChildAsDict("api_return");
		var charList = returnDic.GetChildAsList("training_relation_list");
		
		System.Type rank = Utility.StringToType("ApiData.TrainingRelationList");
		System.Type list = MasterData.Utility.CreateGenericType(typeof(List<>), rank);
		m_TrainingRelationList = (List<ApiData.TrainingRelationList>)MasterTableUtil.ParseFromObject( charList, list);
		
		StaticMonoBehaviour<UserDataManager>.instance.UpdateUserData(UserDataType.TRAINING_RELATION_LIST, m_TrainingRelationList);
	}

}
