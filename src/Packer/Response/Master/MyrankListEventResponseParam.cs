/*
 * Parses the "myrank_list_event" array into a List<MyEventRanks> and stores it in UserDataManager
 * under MY_EVENT_RANKS.
 */
using UnityEngine;
using System.Collections.Generic;
using ApiData;
using MasterData;

/*
MyrankListEvent
*/
public class MyrankListEventResponseParam : ResponseUnpack
{
	public MyrankListEventResponseParam() : base()
	{
	}

	public override void Unpack(string json)
	{
		base.Unpack(json);
		var root = (Dictionary<string,object>)m_Data;
		var api_return = root.GetChildAsDict("api_return");
		var myrank_list_event = api_return.GetChildAsList("myrank_list_event");
		var type_MyEventRanks = Utility.StringToType("ApiData.MyEventRanks");
		// The generic list type is built at runtime from the element type, then cast back to the
		// concrete List<MyEventRanks> that the store receives.
		var typeList_MyEventRanks = (typeof(List<>)).CreateGenericType(type_MyEventRanks);
		var List_MyEventRanks = (List<MyEventRanks>)MasterTableUtil.ParseFromObject(myrank_list_event, typeList_MyEventRanks);
		StaticMonoBehaviour<UserDataManager>.instance.UpdateUserData(UserDataType.MY_EVENT_RANKS, List_MyEventRanks);
	}
}
