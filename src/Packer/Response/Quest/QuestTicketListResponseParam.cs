/*
 * Converts the "quest_ticket_list" array under "api_return" into a List<QuestTicketList> and
 * stores it in UserDataManager as QUEST_TICKET_LIST.
 */
using UnityEngine;
using System.Collections.Generic;
using ApiData;
using MasterData;

/*
クエスト取得
*/
public class QuestTicketListResponseParam : ResponseUnpack
{
	public QuestTicketListResponseParam() : base()
	{
	}

	public override void Unpack(string json)
	{
		base.Unpack(json);
		var root = (Dictionary<string,object>)m_Data;
		var api_return = root.GetChildAsDict("api_return");
		var quest_ticket_list = api_return.GetChildAsList("quest_ticket_list");
		var type_QuestTicketList = Utility.StringToType("ApiData.QuestTicketList");
		// The list type is created at runtime from the element type looked up by name, then cast
		// to the concrete list.
		var typeList_QuestTicketList = (typeof(List<>)).CreateGenericType(type_QuestTicketList);
		var List_QuestTicketList = (List<QuestTicketList>)MasterTableUtil.ParseFromObject(quest_ticket_list, typeList_QuestTicketList);
		StaticMonoBehaviour<UserDataManager>.instance.UpdateUserData(UserDataType.QUEST_TICKET_LIST, List_QuestTicketList);
	}
}
