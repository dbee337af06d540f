/*
 * Converts the "quest_list" array under "api_return" into a List<QuestList> and stores it in
 * ApiDataManager as QUEST_LIST, replacing any list there, including entries appended from an event
 * response.
 */
using UnityEngine;
using System.Collections.Generic;
using ApiData;
using MasterData;

/*
クエスト取得
*/
public class QuestListResponseParam : ResponseUnpack
{
	public QuestListResponseParam() : base()
	{
	}

	public override void Unpack(string json)
	{
		base.Unpack(json);
		var root = (Dictionary<string,object>)m_Data;
		var api_return = root.GetChildAsDict("api_return");
		var quest_list = api_return.GetChildAsList("quest_list");
		var type_QuestList = Utility.StringToType("ApiData.QuestList");
		var typeList_QuestList = (typeof(List<>)).CreateGenericType(type_QuestList);
		var List_QuestList = (List<QuestList>)MasterTableUtil.ParseFromObject(quest_list, typeList_QuestList);
		StaticMonoBehaviour<ApiDataManager>.instance.UpdateApiData(ApiDataEnum.QUEST_LIST, List_QuestList);
	}
}
