/*
 * Converts the "present_list" array under "api_return" into a List<PresentData> and stores it in
 * ApiDataManager as PRESENT_LIST.
 */
using ApiData;
using MasterData;
using System.Collections.Generic;

/// <summary>
/// プレゼント一覧取得
/// </summary>
public class PresentListResponseParam : ResponseUnpack
{
	public PresentListResponseParam()
		: base()
	{
	}

	public override void Unpack(string json)
	{
		base.Unpack(json);
		var root = (Dictionary<string, object>)m_Data;
		var api_return = root.GetChildAsDict("api_return");
		var type_PresentData = Utility.StringToType("ApiData.PresentData");
		var present_list = api_return.GetChildAsList("present_list");
		// The list type is built from the element type found by name, and the parser's result is
		// cast to List<PresentData>.
		var typeList_PresentData = (typeof(List<>)).CreateGenericType(type_PresentData);
		var List_PresentData = (List<PresentData>)MasterTableUtil.ParseFromObject(present_list, typeList_PresentData);
		StaticMonoBehaviour<ApiDataManager>.instance.UpdateApiData(ApiDataEnum.PRESENT_LIST, List_PresentData);
	}
}
