/*
 * Parses the "payment_history" array under "api_return" into a List<PaymentHistory>, keeps it in a
 * field, and passes the same list to UserDataManager as PAYMENT_HISTORY.
 */
using UnityEngine;
using System.Collections.Generic;
using ApiData;
using MasterData;

/*
決済履歴取得
*/
public class PaymentHistoryResponseParam : ResponseUnpack
{
	/// <summary>
	/// Holds the last parsed history after Unpack returns; it is the same instance given to
	/// UserDataManager.
	/// </summary>
	private List<PaymentHistory> m_PaymentHistory;
	
	public PaymentHistoryResponseParam() : base()
	{
	}

	public override void Unpack(string json)
	{
		base.Unpack(json);
		var root = (Dictionary<string,object>)m_Data;
		var api_return = root.GetChildAsDict("api_return");
		var payment_history = api_return.GetChildAsList("payment_history");
		var type_PaymentHistory = Utility.StringToType("ApiData.PaymentHistory");
		var typeList_PaymentHistory = (typeof(List<>)).CreateGenericType(type_PaymentHistory);
		m_PaymentHistory = (List<PaymentHistory>)MasterTableUtil.ParseFromObject(payment_history, typeList_PaymentHistory);
		StaticMonoBehaviour<UserDataManager>.instance.UpdateUserData(UserDataType.PAYMENT_HISTORY, m_PaymentHistory);
	}
}
