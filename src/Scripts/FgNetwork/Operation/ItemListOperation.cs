/*
 * Turns the item_list array inside api_return into a list of ItemList records and stores it in the
 * user data under ITEM_LIST.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ApiData;
using MasterData;

public class ItemListResponseParam : ResponseUnpack
{
	private List<ItemList> m_ItemList;

	public ItemListResponseParam() : base()
	{
	}

	public override void Unpack(string json)
	{
		// 親クラスの処理を呼び出す
		base.Unpack(json);

		// dictionary 解析
		Dictionary<string, object> apiData = (Dictionary<string, object>)m_Data;
		IDictionary retDataDict = MasterData.Utility.GetChildAsDict(apiData, "api_return");


		IList list = MasterData.Utility.GetChildAsList(retDataDict, "item_list");

		Type tableType = Utility.StringToType("ApiData.ItemList");
		Type genericListType = MasterData.Utility.CreateGenericType(typeof(List<>), tableType);
		// The cast holds only if ParseFromObject returns the run-time built List<ItemList> or
		// null; either is stored as is.
		m_ItemList = (List<ItemList>)MasterTableUtil.ParseFromObject(list, genericListType);

		UserDataManager.instance.UpdateUserData (UserDataType.ITEM_LIST, m_ItemList);
	}
}
