/*
 * Fills four texts with the before and after amounts from the popup data, formatted with thousands
 * separators.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// ゴーゴーメダル交換結果（交換前後のゴーゴーメダルとタツノコイン）
/// </summary>
public class CoinResult : MonoBehaviour {

	[SerializeField]
	Text m_BeforeCoin;

	[SerializeField]
	Text m_AfterCoin;

	[SerializeField]
	Text m_BeforeDiamond;

	[SerializeField]
	Text m_AfterDiamond;

	public void Init( Dictionary<string,object> _Data, System.Action<object> _CallBackOnDone )
	{
		// The values must be boxed ints; "{0:n0}" adds group separators, so 12345 shows as
		// "12,345" in an English culture.
		m_BeforeCoin.text		= string.Format("{0:n0}", (int)_Data["Before"]);
		m_AfterCoin.text		= string.Format("{0:n0}", (int)_Data["After"]);
		m_BeforeDiamond.text	= string.Format("{0:n0}", (int)_Data["BeforeDia"]);
		m_AfterDiamond.text		= string.Format("{0:n0}", (int)_Data["AfterDia"]);
	}
}
