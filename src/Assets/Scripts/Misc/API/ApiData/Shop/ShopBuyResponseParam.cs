/*
 * Copies the boolean api_return.shop_buy into UserDataManager.Proxy.ShopBuy without building any
 * ApiData object.
 */
using System.Collections.Generic;
using MasterData;

public class ShopBuyResponseParam : ResponseUnpack 
{
	public ShopBuyResponseParam()
	{
	}
	
	public override void Unpack(string json)
	{
		base.Unpack( json);
		
		var data = (Dictionary<string, object>)m_Data;
		var returnDic = data.GetChildAsDict("api_return");
		// Unboxing cast, so the value must be a JSON boolean.
		var shopBuy = (bool)returnDic["shop_buy"];
		
		StaticMonoBehaviour<UserDataManager>.instance.Proxy.ShopBuy = shopBuy;
	}
}
