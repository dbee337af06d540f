/*
 * Parses the "payment_list_coin" array under "api_return" into a List<PaymentListCoin>, keeps it
 * in a field, and hands that list to UserDataManager as PAYMENT_LIST_COIN.
 */
using UnityEngine;
using System.Collections.Generic;
using ApiData;
using MasterData;

/*
決済リスト取得
*/
public class PaymentListCoinResponseParam : ResponseUnpack
{
	/// <summary>
	/// Replaced on every Unpack call; it is the same list object that UserDataManager receives.
	/// </summary>
	private List<PaymentListCoin> m_PaymentListCoin;
	
	public PaymentListCoinResponseParam() : base()
	{
	}

	public override void Unpack(string json)
	{
		base.Unpack(json);
		var root = (Dictionary<string,object>)m_Data;
		var api_return = root.GetChildAsDict("api_return");
		var payment_list_coin = api_return.GetChildAsList("payment_list_coin");
		var type_PaymentListCoin = Utility.StringToType("ApiData.PaymentListCoin");
		var typeList_PaymentListCoin = (typeof(List<>)).CreateGenericType(type_PaymentListCoin);
		m_PaymentListCoin = (List<PaymentListCoin>)MasterTableUtil.ParseFromObject(payment_list_coin, typeList_PaymentListCoin);
		StaticMonoBehaviour<UserDataManager>.instance.UpdateUserData(UserDataType.PAYMENT_LIST_COIN, m_PaymentListCoin);
	}
}
