/*
 * Shows the ranking lobby: on start it requests the player's own high score entry and shows it in
 * the itemPlayer row, and buttons open the high score ranking, the weekly ranking or the rule page
 * in popups.
 */
using System.Collections;
using UnityEngine;

public class RankingScene : SceneBase
{
	private void Awake()
	{
		base.m_SceneStart = this.OnStart();
	}

	private IEnumerator OnStart()
	{
		UIManager.UpdateHeaderMenu();
		UIManager.DrawShareMenu(true, true, true);
		int packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestHighScoreRankingList(0, 1);
		while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
		{
			yield return null;
		}
		if (HTTP.PacketSuccession(packetNumber))
		{
			// The player row is filled only if the request succeeded; the scene becomes READY
			// either way.
			this.LoadPlayerDetailPanel(StaticMonoBehaviour<UserDataManager>.instance.Proxy.MyHighScoreRanking);
		}
		yield return new WaitForSeconds(0.1f);
		this.m_State = SceneBase.SCENE_STATE.READY;
		yield break;
	}

	public void OnClick_HighRanking()
	{
		var arg = new System.Collections.Generic.Dictionary<string, object>();
		// The event ranking popup is reused for high scores by passing isEventRanking false.
		arg.Add("isEventRanking", false);
		Helper.ShowPopup<PopupEventRanking>(arg);
	}

	public void OnClick_WeeklyRanking()
	{
		UIManager.ShowPopup("PopupWeeklyRanking", null, null);
	}
		
	public void OnClick_Rule()
	{
		string crypted_user_id = StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData.crypted_user_id;
		// The rule page address is built from the user's crypted_user_id and shown in a web view
		// popup.
		string website = GlobalSettings.RankingRulePage(crypted_user_id);
		var dic = new System.Collections.Generic.Dictionary<string, object>();
		dic["title"] = "ランキングとは";
		dic["url"] = website;
		UIManager.ShowPopup("PopupWebview", dic, null);
	}

	private void LoadPlayerDetailPanel(ApiData.RankingFriend myData)
	{
		Helper.FindChild<EventRankListItem>(this, "itemPlayer").SetData(new EventRankListItemData(myData), 0);
	}
}
