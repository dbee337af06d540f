/*
 * Shows the mission list scene. The start coroutine places the MissionList prefab under this
 * object and requests the uncleared mission list; once the reply arrives, it hands the collected
 * items to MissionList.Init. The scene reports READY right after the request starts, without
 * waiting for it. GetMissionListFromServer is public and fills pDatas keyed by mission id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ApiData;
public class MissionListScene : SceneBase
{
	private MissionList missionList;
	private Dictionary<int, MissionListItemData> pDatas = new Dictionary<int, MissionListItemData>();
	

	#region MonoBehaviour Events
	/// <summary>
	/// 「初期化」
	/// </summary>
	private void Awake()
	{
		m_SceneStart = OnStart();
	}

	private IEnumerator OnStart()
	{
		UIManager.DrawShareMenu(true, true, true);
		GameObject inst = ResourceManager.LoadPrefab("Prefabs/UI/MissionList");
		missionList = inst.GetComponent<MissionList>();
		missionList.transform.parent = transform;
		missionList.transform.localPosition = Vector3.zero;
		missionList.transform.localScale = Vector3.one;
		pDatas = new Dictionary<int,MissionListItemData>();
			
		// The callback ignores isSuccess, so Init also runs after a failed request, with pDatas
		// still empty.
		StartCoroutine(GetMissionListFromServer((isSuccess)=>{
			missionList.Init(ref pDatas, this);
		},false));
		
		m_State = SCENE_STATE.READY;
		yield return null;
	}
		#endregion

	#region canvas system

	/// <summary>
	/// メニューに戻るボタン押下
	/// </summary>
	public void BackToMenu()
	{
		if (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
		{
			return;
		}
		SceneDirector.instance.NextScene(Scenes.MAIN, null, UIManager.TransitionType.Default);
	}

	public IEnumerator GetMissionListFromServer(BoolParameterDel onServerCallback, bool isGetClearList)
	{
		// isGetClearList selects request argument 1, or 0 when false. Entries are stored by
		// mission id, so a repeated id replaces the earlier entry, and older entries stay until
		// pDatas is replaced.
		int packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestMissionList(isGetClearList == false ? 0 : 1);
		while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
		{
			yield return null;
		}
		if (!HTTP.PacketSuccession(packetNumber))
		{
			if (onServerCallback != null) {
				onServerCallback(false);
			}
			yield break;
		}
		List<MissionInfo> presentDatas = (List<MissionInfo>)StaticMonoBehaviour<ApiDataManager>.instance.GetApiData(ApiDataEnum.MISSION_INFO);
		foreach (MissionInfo p in presentDatas) {
			this.pDatas[p.id] = new MissionListItemData()
			{
				MissionInfo = p,
			};
		}
		if (onServerCallback != null) {
			onServerCallback(true);
		}
	}
	#endregion
}
