/*
 * Parses api_return.use_exp_item into an ApiData.ResultUseExpItem, keeps it in a field and stores
 * it in UserDataManager under USE_EXP_ITEM.
 */
using System.Collections.Generic;
using MasterData;

public class UseExpItemResponseParam : ResponseUnpack 
{
	ApiData.ResultUseExpItem m_ResultUseExpItem;

	public UseExpItemResponseParam()
	{
	}
	
	public override void Unpack(string json)
	{
		base.Unpack( json);
		
		var data = (Dictionary<string, object>)m_Data;
		var returnDic = data.GetChildAsDict("api_return");

		var reward = returnDic.GetChildAsDict("use_exp_item");
		// The local named Reward holds the resolved type, not a reward value.
		System.Type Reward = Utility.StringToType("ApiData.ResultUseExpItem");
		m_ResultUseExpItem = (ApiData.ResultUseExpItem)MasterTableUtil.ParseFromObject( reward, Reward);
			
		StaticMonoBehaviour<UserDataManager>.instance.UpdateUserData(UserDataType.USE_EXP_ITEM, m_ResultUseExpItem);
	}
}
