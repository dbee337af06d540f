/*
 * Fills a popup with one skill row per skill returned for the "skillMasterId" entry of the init
 * data. Each row is a SkillDetail instantiated under content; if the key is missing, it logs an
 * error and adds no rows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup skill detail list.
/// </summary>
public class PopupSkillDetailList : UIPopup
{
	[SerializeField]
	private RectTransform content = null;
	[SerializeField]
	private SkillDetail skillDetailPrefab  = null;

	public override void Init( Dictionary<string, object> _Data, System.Action<object> _CallBackOnDone = null )
	{
		base.Init( _Data, _CallBackOnDone );

		object skillMasterIdObj = null;
		int skillMasterId = -1;
		if(!_Data.TryGetValue("skillMasterId", out skillMasterIdObj) ){
			Debug.LogError("skillMasterid 取得エラー");
			return;
		}
		// The value is unboxed straight to int, so the caller must store an int under this key;
		// any other boxed type throws here.
		skillMasterId = (int)skillMasterIdObj ;
		List<MasterData.MasterSkill> lst = MasterDataManager.instance.GetSkillsById( skillMasterId);
		foreach( var mt  in lst )
		{
			var instance = Instantiate( skillDetailPrefab , content ) as SkillDetail;
			instance.SetUp( mt );

		}
	}

}
