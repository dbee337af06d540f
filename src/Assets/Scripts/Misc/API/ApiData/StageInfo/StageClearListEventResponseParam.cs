/*
 * Reads the array under "stage_clear_list_event" in "api_return", turns it into a list of
 * StageOpenList records, and hands that list to the user data manager under
 * STAGE_CLEAR_LIST_EVENT. The override calls the base Unpack before it reads m_Data.
 */
using System.Collections.Generic;
using MasterData;

public class StageClearListEventResponseParam : ResponseUnpack 
{
	public StageClearListEventResponseParam()
	{
	}
	
	public override void Unpack(string json)
	{
		base.Unpack( json);
		
		var data = (Dictionary<string, object>)m_Data;
		var returnDic = data.GetChildAsDict("api_return");
		var shoplistDic = returnDic.GetChildAsList("stage_clear_list_event");
		
		System.Type stage = Utility.StringToType("ApiData.StageOpenList");
		// The element type is looked up by its name and wrapped as List<StageOpenList>, so a
		// single parser call builds the whole list; the cast below relies on this type.
		System.Type list = MasterData.Utility.CreateGenericType(typeof(List<>), stage);
		List<ApiData.StageOpenList> stageData = (List<ApiData.StageOpenList>)MasterTableUtil.ParseFromObject( shoplistDic, list);

		StaticMonoBehaviour<UserDataManager>.instance.UpdateUserData(UserDataType.STAGE_CLEAR_LIST_EVENT, stageData);
	}
}

namespace ApiData
{
	public class StageOpenList
	{
		public StageOpenList()
		{
		}
		
		public int event_id
		{
			get;
			set;
		}
		
		public int quest_id
		{
			get;
			set;
		}
		
		public int stage_id
		{
			get;
			set;
		}
		
		public int difficulty
		{
			get;
			set;
		}
		
		public int skip_count
		{
			get;
			set;
		}
		
		public string skip_date
		{
			get;
			set;
		}
	}
}
