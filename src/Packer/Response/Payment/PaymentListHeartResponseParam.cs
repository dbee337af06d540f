/*
 * Parses the "payment_list_heart" array under "api_return" into a List<PaymentListHeart>, keeps it
 * in a field, and hands that list to UserDataManager as PAYMENT_LIST_HEART.
 */
using UnityEngine;
using System.Collections.Generic;
using ApiData;
using MasterData;

/*
決済リスト取得
*/
public class PaymentListHeartResponseParam : ResponseUnpack
{
	/// <summary>
	/// Replaced on every Unpack call; the same list object is what UserDataManager receives.
	/// </summary>
	private List<PaymentListHeart> m_PaymentListHeart;
	
	public PaymentListHeartResponseParam() : base()
	{
	}

	public override void Unpack(string json)
	{
		base.Unpack(json);
		var root = (Dictionary<string,object>)m_Data;
		var api_return = root.GetChildAsDict("api_return");
		var payment_list_heart = api_return.GetChildAsList("payment_list_heart");
		var type_PaymentListHeart = Utility.StringToType("ApiData.PaymentListHeart");
		var typeList_PaymentListHeart = (typeof(List<>)).CreateGenericType(type_PaymentListHeart);
		m_PaymentListHeart = (List<PaymentListHeart>)MasterTableUtil.ParseFromObject(payment_list_heart, typeList_PaymentListHeart);
		StaticMonoBehaviour<UserDataManager>.instance.UpdateUserData(UserDataType.PAYMENT_LIST_HEART, m_PaymentListHeart);
	}
}
