/*
 * Converts the "present_receive" array under "api_return" into a List<PresentReceive> and stores
 * it in ApiDataManager as PRESENT_RECEIVE, replacing the earlier value.
 */
using ApiData;
using MasterData;
using System.Collections.Generic;

/// <summary>
/// プレゼント受取
/// </summary>
public class PresentReceiveResponseParam : ResponseUnpack
{
	public PresentReceiveResponseParam()
		: base()
	{

	}

	public override void Unpack(string json)
	{
		base.Unpack(json);
		var root = (Dictionary<string, object>)m_Data;
		var api_return = root.GetChildAsDict("api_return");
		var type_PresentReceive = Utility.StringToType("ApiData.PresentReceive");
		var present_receive = api_return.GetChildAsList("present_receive");
		// The parser gets a runtime-built List<PresentReceive> type, so the cast on the next line
		// matches what it returns.
		var typeList_PresentReceive = (typeof(List<>)).CreateGenericType(type_PresentReceive);
		var List_PresentReceive = (List<PresentReceive>)MasterTableUtil.ParseFromObject(present_receive, typeList_PresentReceive);
		StaticMonoBehaviour<ApiDataManager>.instance.UpdateApiData(ApiDataEnum.PRESENT_RECEIVE, List_PresentReceive);
	}
}
