/*
 * Parses api_return.shop_list into ApiData.ShopList items and stores the list in UserDataManager
 * under SHOP_LIST.
 */
using System.Collections.Generic;
using MasterData;

public class ShopListResponseParam : ResponseUnpack 
{
	public ShopListResponseParam()
	{
	}
	
	public override void Unpack(string json)
	{
		base.Unpack( json);
		
		var data = (Dictionary<string, object>)m_Data;
		var returnDic = data.GetChildAsDict("api_return");
		var shopList = returnDic.GetChildAsList("shop_list");
		
		System.Type shop = Utility.StringToType("ApiData.ShopList");
		// Wraps the element type in List<> so ParseFromObject builds a whole list; the cast after
		// it depends on that.
		System.Type list = MasterData.Utility.CreateGenericType(typeof(List<>), shop);
		List<ApiData.ShopList> shopListData = (List<ApiData.ShopList>)MasterTableUtil.ParseFromObject( shopList, list);

		StaticMonoBehaviour<UserDataManager>.instance.UpdateUserData(UserDataType.SHOP_LIST, shopListData);
	}
}
