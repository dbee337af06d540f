/*
 * Turns the gasha_ticket_list array inside api_return into a list of GashaTicketList records and
 * stores it in the user data under GASHA_TICKET_LIST.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ApiData;
using MasterData;

public class GashaTicketListResponseParam : ResponseUnpack
{


	public GashaTicketListResponseParam() : base()
	{
	}

	public override void Unpack(string json)
	{
		// 親クラスの処理を呼び出す
		base.Unpack(json);

		// dictionary 解析
		Dictionary<string, object> apiData = (Dictionary<string, object>)m_Data;
		IDictionary retDataDict = MasterData.Utility.GetChildAsDict(apiData, "api_return");

		IList gachaTicketList = MasterData.Utility.GetChildAsList(retDataDict, "gasha_ticket_list");

		Type tableType = Utility.StringToType("ApiData.GashaTicketList");

		// The generic list type built here has to match the List<GashaTicketList> cast on the next
		// line, or that cast throws.
		Type arrayListType = MasterData.Utility.CreateGenericType(typeof(List<>), tableType);
		List<GashaTicketList> gList = (List<GashaTicketList>)MasterTableUtil.ParseFromObject(gachaTicketList, arrayListType);

		UserDataManager.instance.UpdateUserData (UserDataType.GASHA_TICKET_LIST, gList);
	}
}
