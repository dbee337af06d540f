/*
 * Drives title-scene startup as a coroutine that SceneBase starts. It creates the audio and
 * parameter managers if they are missing, starts the master data load, and waits for master data
 * and audio. An existing user is logged in, then tutorial state and saved puzzle data are fetched
 * one after another, each waiting on its busy flag. A user who has finished the tutorial goes to
 * MAIN. Anyone else, including a user not yet created, enters the tutorial system.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// タイトル（START シーン）
/// サウンドとマスタデータを準備し、Tips を表示しながらログインして、チュートリアルかメインへ進む
/// </summary>
public class StartScreen : SceneBase
{
	/// <summary>ホームのバナーの切り替え間隔（秒）</summary>
	public const float BANNER_SWITCH_TIME = 5.0f;

	[SerializeField] private Loading m_Loading;

	private void Awake()
	{
		// This is assigned in Awake so that it is already set when SceneBase.Start chooses between
		// this coroutine and the default header path.
		m_SceneStart = OnStart();
	}

	private IEnumerator OnStart()
	{
		if (AudioManager.instance == null) AudioManager.Create();
		if (ParameterManager.instance == null) DontDestroyOnLoad(new GameObject("ParameterManager").AddComponent<ParameterManager>().gameObject);
		StaticMonoBehaviour<MasterDataManager>.instance.MasterLoad();
		// READY is set before the waits below, so SceneBase.Start can finish and call
		// UIManager.OnNewScene while loading and login continue here.
		m_State = SCENE_STATE.READY;

		while (!StaticMonoBehaviour<MasterDataManager>.instance.IsReady || !AudioManager.Loaded) yield return null;

		UserDataManager userData = StaticMonoBehaviour<UserDataManager>.instance;
		if (CryptographicProtection.IsUserCreated())
		{
			userData.LoginUser();
			// 再試行で「いいえ」のときは LoginUser がログインし直すので、ユーザー情報が届くまで待つ
			while (userData.IsBusy || userData.Proxy.UserInfoData == null) yield return null;
			userData.FetchTutorial();
			while (userData.IsBusy) yield return null;
			StaticMonoBehaviour<ApiDataManager>.instance.FetchPuzzleLoad();
			while (StaticMonoBehaviour<ApiDataManager>.instance.IsBusy) yield return null;
			if (userData.TutorialSystem.IsTutorialDone)
			{
				SceneDirector.instance.NextScene(Scenes.MAIN);
				yield break;
			}
		}
		userData.TutorialSystem.Execute();
	}
}
