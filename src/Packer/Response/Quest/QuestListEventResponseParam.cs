/*
 * Parses the "quest_list_event" array into QuestList entries and merges them into ApiDataManager's
 * QUEST_LIST. It appends to an existing list in place, or stores the event list as QUEST_LIST when
 * none exists yet.
 */
using UnityEngine;
using System.Collections.Generic;
using ApiData;
using MasterData;

/*
クエスト取得
*/
public class QuestListEventResponseParam : ResponseUnpack
{
	public QuestListEventResponseParam() : base()
	{
	}

	public override void Unpack(string json)
	{
		base.Unpack(json);
		var root = (Dictionary<string,object>)m_Data;
		var api_return = root.GetChildAsDict("api_return");
		var quest_list_event = api_return.GetChildAsList("quest_list_event");
		var type_QuestList = Utility.StringToType("ApiData.QuestList");
		var typeList_QuestList = (typeof(List<>)).CreateGenericType(type_QuestList);
		var List_QuestList = (List<QuestList>)MasterTableUtil.ParseFromObject(quest_list_event, typeList_QuestList);
		var questLists = (List<QuestList>)StaticMonoBehaviour<ApiDataManager>.instance.GetApiData(ApiDataEnum.QUEST_LIST);
		// Appending changes the stored list directly, so with 3 stored quests and 2 event quests
		// QUEST_LIST then holds 5 without another update call.
		if ( questLists != null )
		{
			foreach( var cur in List_QuestList )
			{
				questLists.Add(cur);
			}
		}
		else
		{
			StaticMonoBehaviour<ApiDataManager>.instance.UpdateApiData(ApiDataEnum.QUEST_LIST, List_QuestList);
		}
	}
}
