/*
 * Shows a friend's level, front character level, name, high score and thumbnail, then lists that
 * friend's achievement requests fetched from the server. Init fills the profile at once from the
 * friendData entry. It then starts a coroutine that requests the list by friend id, polls until
 * the user data manager is idle and hands each entry it receives to the achievement list.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

//育成要求popup

public class PopupTrainingAchivement : UIPopup
{
	//画像のフロントキャラ
	[SerializeField]
	Image icon;
	//フレンドのランク
	[SerializeField]
	NumberManager LevelNum;
	//フレンドのフロントキャラのランク
	[SerializeField]
	NumberManager charaNum;
	//フレンドの最高スコア
	[SerializeField]
	NumberManager scoreNum;
	//フレンドの名前
	[SerializeField]
	Text txtName;
	//目標の要求一覧
	[SerializeField]
	TrainingAchivementList AchivementList;

	public override void Init (Dictionary<string, object> _Data, Action<object> _CallBackOnDone)
	{
		base.Init(_Data,_CallBackOnDone);

		// The key must exist and hold a TrainingRelationList. A missing key throws, and any other
		// type gives null, which fails on the next line.
		ApiData.TrainingRelationList data = _Data["friendData"] as ApiData.TrainingRelationList;

		int friendId = data.friend_id;

		SetFraiendData (data);
		StartCoroutine (SetAchivementData (friendId));
	}

	///フレンドのデータを生成
	private void SetFraiendData(ApiData.TrainingRelationList data)
	{
		LevelNum.Value = data.level;
		charaNum.Value = data.front_chara_level;
		txtName.text  = data.name;
		scoreNum.Value = data.high_score;

		// The thumbnail is set only when the resource manager already exists; otherwise the icon
		// keeps its current image.
		if(StaticMonoBehaviour<ResourceManager>.isInstantiated)
		{
			StaticMonoBehaviour<ResourceManager>.instance.SetupFrontThumbnailById(data.front_chara_id , data.isEvole ,icon);
		}
	}
	/// <summary>
	/// 目標達成要求を生成
	/// </summary>
	/// <returns>The achivement data.</returns>
	/// <param name="friendId">Friend identifier.</param>
	private IEnumerator SetAchivementData(int friendId)
	{
		var packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestTrainingAchivement(friendId);
		while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy) {
			yield return new WaitForSeconds(0.3f);
		}
		yield return new WaitForEndOfFrame();

		// A failed packet is only logged here; the stored list is still read below.
		if (HTTP.PacketSuccession(packetNumber) == false) {
			Debug.LogError(string.Format("Error"));
		}

		//目標の要求を取得
		var serverData = StaticMonoBehaviour<UserDataManager>.instance.Proxy.TrainingAchivementList;
		if(serverData == null){ yield break;}

		for(int i =0; i < serverData.Count;i++)
		{
			AchivementList.CreateData(serverData[i]);
		}
	}

}
