/*
 * Converts the "present_received_list" array into a List<PresentData>, the same element type the
 * present list uses, and stores it in ApiDataManager as PRESENT_RECEIVED_LIST.
 */
using ApiData;
using MasterData;
using System.Collections.Generic;

/// <summary>
/// プレゼント受取済み一覧取得
/// </summary>
public class PresentReceivedListResponseParam : ResponseUnpack
{
	public PresentReceivedListResponseParam()
		: base()
	{
	}

	public override void Unpack(string json)
	{
		base.Unpack(json);
		var root = (Dictionary<string, object>)m_Data;
		var api_return = root.GetChildAsDict("api_return");
		// Received presents reuse PresentData, so both present lists can be read with one model.
		var type_PresentData = Utility.StringToType("ApiData.PresentData");
		var present_received_list = api_return.GetChildAsList("present_received_list");
		var typeList_PresentData = (typeof(List<>)).CreateGenericType(type_PresentData);
		var List_PresentData = (List<PresentData>)MasterTableUtil.ParseFromObject(present_received_list, typeList_PresentData);
		StaticMonoBehaviour<ApiDataManager>.instance.UpdateApiData(ApiDataEnum.PRESENT_RECEIVED_LIST, List_PresentData);
	}
}
