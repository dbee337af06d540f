/*
 * Parses the "payment_list_diamond" array under "api_return" into a List<PaymentListDiamond>,
 * keeps it in a field, and hands that list to UserDataManager as PAYMENT_LIST_DIAMOND.
 */
using UnityEngine;
using System.Collections.Generic;
using ApiData;
using MasterData;

/*
決済リスト取得
*/
public class PaymentListDiamondResponseParam : ResponseUnpack
{
	/// <summary>
	/// Replaced on every Unpack call, so it holds only the list from the most recent response,
	/// shared with UserDataManager.
	/// </summary>
	private List<PaymentListDiamond> m_PaymentListDiamond;
	
	public PaymentListDiamondResponseParam() : base()
	{
	}

	public override void Unpack(string json)
	{
		base.Unpack(json);
		var root = (Dictionary<string,object>)m_Data;
		var api_return = root.GetChildAsDict("api_return");
		var payment_list_diamond = api_return.GetChildAsList("payment_list_diamond");
		var type_PaymentListDiamond = Utility.StringToType("ApiData.PaymentListDiamond");
		var typeList_PaymentListDiamond = (typeof(List<>)).CreateGenericType(type_PaymentListDiamond);
		m_PaymentListDiamond = (List<PaymentListDiamond>)MasterTableUtil.ParseFromObject(payment_list_diamond, typeList_PaymentListDiamond);
		StaticMonoBehaviour<UserDataManager>.instance.UpdateUserData(UserDataType.PAYMENT_LIST_DIAMOND, m_PaymentListDiamond);
	}
}
