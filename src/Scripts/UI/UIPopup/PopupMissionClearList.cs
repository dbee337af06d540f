/*
 * Fills an endless list with one row per mission reward taken from the "mission_reward" entry.
 * That entry must hold a List of MissionReward, otherwise the cast or key lookup throws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupMissionClearList : UIPopup
{

	[SerializeField]
	GameObject _rewardPrefab;
	[SerializeField]
	EndlessList _endlessList;

    MasterData.CharacterMaster m_Cm;
	public static readonly string MISSION_REWARD_PARAM = "mission_reward";



    public override void Init(Dictionary<string, object> _Data, Action<object> _CallBackOnDone)
    {
        base.Init(_Data, _CallBackOnDone);

        var missionReward = (List<ApiData.MissionReward>)_Data[MISSION_REWARD_PARAM];

		// The list is initialised and cleared before filling, so reopening the popup does not keep
		// old rows.
		_endlessList.Init(null);
		_endlessList.ClearAllItem();

		foreach( var m in missionReward)
		{
			MissionRewardListItemData data = new MissionRewardListItemData();
			data.MissionReward = m;
			_endlessList.AddData( data );
		}
    }

	public void OnClick_OK()
	{
		Hide();
	}
}
