/*
 * Shows stamina and coin before and after a recovery, read from four dictionary keys.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// スタミナ回復結果（回復前後のスタミナとタツノコイン）
/// </summary>
public class HeartResult : MonoBehaviour {
	[SerializeField] private Text	m_BeforeHeart;
	[SerializeField] private Text	m_AfterHeart;
	[SerializeField] private Text	m_BeforeDiamond;
	[SerializeField] private Text	m_AfterDiamond;

	public void Init( Dictionary<string, object> _Data, Action<object> _CallBackOnDone )
	{
		// Each value must be a boxed int, so a missing key or a long throws; "{0:n0}" adds
		// current-culture grouping, e.g. 12345 becomes "12,345".
		m_BeforeHeart.text		= string.Format( "{0:n0}", (int)_Data["Before"] );
		m_AfterHeart.text		= string.Format( "{0:n0}", (int)_Data["After"] );
		m_BeforeDiamond.text	= string.Format( "{0:n0}", (int)_Data["BeforeDia"] );
		m_AfterDiamond.text		= string.Format( "{0:n0}", (int)_Data["AfterDia"] );
	}
}
