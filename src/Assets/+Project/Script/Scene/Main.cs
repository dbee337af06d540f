/*
 * Runs the home menu scene. Its start coroutine fetches user, news, secondary and main-screen
 * data, fills the news, present and mission badges, loads rotating home banners and the character
 * display, optionally runs the tutorial, and then shows a chain of startup popups. Throughout that
 * work, banInput and the header cover block input; only the final callback of the popup chain
 * lifts them. Several parts share the banner sprite list, the banner index and the AutoTimer
 * interval handle: the loader, the rotation timer, the change and tap handlers, and OnDestroy.
 * Menu buttons go through OnClickButton, which turns an enum index into a handler method name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ApiData;
using MasterData;

//=============================================================================
/**
*	@file	Main.cs
*	@brief	シーン：メニュー
*/
//=============================================================================
/// <summary>
/// Scene_11:シーンメニュー
/// </summary>
public class Main : SceneBase
{
	#region ENUM
	/// <summary>
	/// ボタンインデックス
	/// </summary>
	private enum BUTTON_INDEX
	{
		/// <summary>
		/// OnClickButton receives these values as ints, so each value must stay matched to the
		/// button that sends it. The entry name also selects the handler method: for example, QUEST
		/// leads to OnQuest.
		/// </summary>
		PUZZLE = 0,
		MISSION = 1,
		GACHA = 2,
		FRONT = 3,
		SUPPORT = 4,
		EVENT = 5,
		PRESENT = 6,
		INFO = 7,
		SETTING = 8,
		FRIENDSEARCH = 9,
		HEARTGIVING = 10,
		RANKING_SCENE = 11,
		QUEST = 12,
	}
	#endregion


	#region SERIALIZE_FIELD
	/// <summary>
	/// 白フィルター
	/// </summary>
	[SerializeField]
	private GameObject panelShow;

	/// <summary>
	/// Input blocker. It is set active at scene start and by each startup popup that opens. Only
	/// the last callback of the popup chain in OnStart sets it inactive.
	/// </summary>
	[SerializeField]
	private GameObject banInput;


	/// <summary>
	/// Shows the current banner sprite. Its parent object is activated only after at least one
	/// banner sprite has loaded.
	/// </summary>
	[SerializeField]
	private Image m_BannerButtonImage;

	[SerializeField]
	private HomeCharacterRotation _characterSet;

	[SerializeField]
	private Text _textNewsCount = null;

	[SerializeField]
	private Text _textPresentCount = null;

	[SerializeField]
	private Text _textMissionCount = null;
	#endregion

	private TutorialSequence _tutorial;

	//------------------------------------------------------------------------------
	#region Private Member
	/// <summary>
	/// 強制表示用お知らせキューイング
	/// </summary>
	private Queue<ApiData.News> m_ForceDisplayNews;

	/// <summary>
	/// 画像読み込みデータ
	/// </summary>
	private DownLoadImageData m_DownLoadImageData = null;

	/// <summary>
	/// バナースプライト
	/// </summary>
	private List<Sprite> m_BannerSprites = null;

	/// <summary>
	/// 遷移管理者
	/// </summary>
	private Dispatcher m_Dispatcher;

	/// <summary>
	/// Index into m_BannerSprites. The rotation timer and OnBannerChange move it, it may go
	/// negative, and RenewBanner reduces it to a remainder.
	/// </summary>
	private int m_BannerIndex;

	/// <summary>
	/// Handle of the AutoTimer interval that rotates the banners. A value of -1 means no interval
	/// was registered.
	/// </summary>
	private int m_IntervalInstance = -1;
	#endregion

	#region MonoBehaviour Events
	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		// The dispatcher is created here, before any start work, so that OnBannerTap always has
		// one to use.
		m_Dispatcher = new Dispatcher();
		// The start coroutine is only created here and stored in the inherited m_SceneStart. None
		// of its body runs until it is iterated.
		m_SceneStart = OnStart();

        UIManager.GetFooterShortcut();
	}

	/// <summary>
	/// 終了
	/// </summary>
	private void OnDestroy()
	{
		// The interval is removed only when one was registered and the AutoTimer instance still
		// exists.
		if (m_IntervalInstance != -1 &&
			StaticMonoBehaviour<AutoTimer>.instance != null)
		{
			StaticMonoBehaviour<AutoTimer>.instance.DeleteMethod(m_IntervalInstance);

		}
		m_BannerButtonImage.sprite = null;
		// 持たない
		m_Dispatcher = null;
		m_SceneStart = null;
	}
	#endregion
	//------------------------------------------------------------------------------

	#region Private Functions
	//------------------------------------------------------------------------------
	/// <summary>
	/// シーン開始
	/// </summary>
	/// <returns></returns>
	private IEnumerator OnStart()
	{
		// Input and the header stay blocked for the whole startup. Both are released only in the
		// final callback of the popup chain at the end of this coroutine.
		banInput.SetActive(true);
		// ヘッダーカバー設定
		UIManager.OnCoverOnHeader(true);
        UIManager.UpdateHeaderMenu();
		panelShow.SetActive(true);

		// bgm_main
		AudioManager.PlayStream(0, AudioConstants.BGM(BGM.MAIN));

		bool isTutorial = !StaticMonoBehaviour<UserDataManager>.instance.TutorialSystem.IsTutorialDone;

		// チュートリアルユーザ情報チェック
		if (isTutorial)
		{
			// During the tutorial, user info must be present, so a missing value is fetched again
			// until the fetch succeeds. Each attempt waits in 1-second steps while busy. A forced
			// packet ends the coroutine early, which leaves banInput active and the scene state
			// unchanged.
			if(StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData == null)
			{
				HTTPPacket packet = StaticMonoBehaviour<UserDataManager>.instance.FetchUserInfo();
				while(!packet.isSucceeded)
				{
					while (packet.isBusy)
					{
						yield return new WaitForSeconds(1.0f);
					}
					yield return new WaitForEndOfFrame();
					if (packet.isForced)
					{
						yield break;
					}

					if(!packet.isSucceeded) {
						packet = StaticMonoBehaviour<UserDataManager>.instance.FetchUserInfo();
					}
				}
			}

			UserInfo info = StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData;
		}

		// ニュース取得
		int packetNumber = StaticMonoBehaviour<UserDataManager>.instance.FetchNews();
		while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
		{
			yield return 0;
		}
		// The secondary fetch runs only if the news fetch succeeded.
		if (HTTP.PacketSuccession(packetNumber))
		{
			// 2nd
			packetNumber = StaticMonoBehaviour<UserDataManager>.instance.FetchSecondary();
			while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
			{
				yield return 0;
			}
		}

		// packetNumber holds whichever request ran last. The badges are therefore updated only
		// when both the news and secondary fetches succeeded, and are skipped when news failed.
		if (HTTP.PacketSuccession(packetNumber))
		{
			UpdateNewsCount();
			UpdatePresentCount();
			UpdateMissionCount();
		}

		yield return new WaitForEndOfFrame();
		UIManager.DrawShareMenu(true, true, true);
		// シェアメニューが更新するまで待つ(推測)
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
        UIManager.UpdateHeaderMenu();

		// Only the busy flag is awaited here, not the success of this request. After that, the
		// banner, training-popup and character setup steps run one after another.
		packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestDataForMain();
		while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
		{
			yield return null;
		}
		yield return new WaitForSeconds(0.1f);
		yield return StartCoroutine(PrepareHomeBanners());
		yield return StartCoroutine(PrepareTrainingPopup());
		yield return _characterSet.Setup();
        UIManager.UpdateHeaderMenu();

		// The tutorial overlay is loaded before the scene is marked ready. The code waits until
		// the overlay canvas has a camera of its own, then replaces that camera with the UI canvas
		// camera.
		if( isTutorial ) {
			GameObject obj = ResourceManager.LoadPrefab("Prefabs/UI/Tutorial/Tutorial_Main");
			_tutorial = obj.GetComponentInChildren<TutorialSequence>();

			Canvas canvas = obj.GetComponent<Canvas>();
            yield return new WaitUntil(() => canvas.worldCamera != null);
            canvas.worldCamera = UIManager.GetCanvas().worldCamera;
		}

		// READY is set before the 1-second wait, the tutorial and the popups, so all of those run
		// after the scene already reports ready.
		m_State = SCENE_STATE.READY;

		yield return new WaitForSeconds(1.0f);

		if (isTutorial)
		{
			yield return OpTutorial();
		}

		// Startup popups run in this fixed order: news, login bonus, mission rewards, training
		// rewards, stamina gift notice, save-data restore. Each step calls the next one
		// immediately when it has nothing to show, or otherwise from its popup's close callback.
		// With no popups at all, the final lambda runs in this same frame.
		ShowInformation(() => ShowLoginBonus(()=> ShowMissionRewards(() => ShowTrainingIncentive(()=>ShowGetPresentHeart(() =>CheckSaveData(() =>{
			banInput.SetActive(false);
			UIManager.OnCoverOnHeader(false);
		}))))));
	}

	private IEnumerator FetchFollowingFriend()
	{
		int packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestListFriend();
		while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
		{
			yield return new WaitForSeconds(0.3f);
		}
		yield return new WaitForEndOfFrame();

		if ( HTTP.PacketSuccession( packetNumber ) == false ) {
			yield break;
		}
	}

	private IEnumerator TutorialProcess()
	{
		if (StaticMonoBehaviour<UserDataManager>.instance.TutorialSystem.IsTutorialDone)
		{
			yield break;
		}

		// ローディング抜け待ち
		m_State = SCENE_STATE.READY;
		// 処理開始
		StaticMonoBehaviour<UserDataManager>.instance.TutorialSystem.Execute();
		//チュートリアル終了待ち
		while (!StaticMonoBehaviour<UserDataManager>.instance.TutorialSystem.IsTutorialDone)
		{
			yield return new WaitForSeconds(1.0f);
		}
	}

	/// <summary>
	/// ホームバナー取得
	/// </summary>
	private IEnumerator PrepareHomeBanners()
	{
		// The list is replaced first, so if the fetch fails, RenewBanner sees an empty list rather
		// than old sprites.
		m_BannerSprites = new List<Sprite>();

		int packetNumber = StaticMonoBehaviour<ApiDataManager>.instance.FetchTitleBanners();
		while (StaticMonoBehaviour<ApiDataManager>.instance.IsBusy)
		{
			yield return new WaitForSeconds(1.0f);
		}
		yield return new WaitForEndOfFrame();

		if ( !HTTP.PacketSuccession( packetNumber ) ) {
			yield break;
		}

		if ( StaticMonoBehaviour<ApiDataManager>.instance.GetApiData( ApiDataEnum.BANNER ) == null ) {
			yield break;
		}

		var bannerData = (List<ApiData.News>)StaticMonoBehaviour<ApiDataManager>.instance.GetApiData( ApiDataEnum.BANNER );
		foreach (var banner in bannerData)
		{
			// Only entries with category_id 22 are used. Images download one at a time, each
			// polled every frame. An entry whose texture comes back null is skipped without
			// stopping the loop.
			if( banner.category_id != 22 ) {
				continue;
			}
			var url = banner.article_url;
			m_DownLoadImageData = ImageDownLoader.download(url, "img");
			while (!m_DownLoadImageData.IsFinish)
			{
				yield return 0;
			}
			if(m_DownLoadImageData.ImageTexture != null) {
				Sprite newImage = m_DownLoadImageData.convertSprite ();
				m_BannerSprites.Add (newImage);
				m_DownLoadImageData.clear ();
			}
		}
		m_DownLoadImageData = null;
		// With no sprites, the banner area is left as it is and no rotation timer is registered,
		// so m_IntervalInstance stays -1.
		if( m_BannerSprites.Count <= 0 ) {
			yield break;
		}
		m_BannerButtonImage.transform.parent.gameObject.SetActive (true);
		RenewBanner ();
		AddBannerRotation ();
	}

	/// <summary>
	/// Registers an interval of StartScreen.BANNER_SWITCH_TIME that advances the index and redraws
	/// the banner. The new handle overwrites m_IntervalInstance, so OnBannerChange deletes the
	/// previous interval first to keep only one running.
	/// </summary>
	private void AddBannerRotation() {
		m_IntervalInstance = StaticMonoBehaviour<AutoTimer>.instance.AddInterval(StartScreen.BANNER_SWITCH_TIME ,()=>{
			m_BannerIndex++;
			RenewBanner();
			return false;
		});
	}

	private void RenewBanner() {
		if (m_BannerSprites == null) {
			return;
		}
		if (m_BannerSprites.Count <= 0) {
			return;
		}
		// The remainder keeps the index inside the list, and C# keeps its sign. For example, with
		// 3 sprites an index of 4 becomes 1, while -1 stays -1 and Abs then selects sprite 1.
		m_BannerIndex = m_BannerIndex % m_BannerSprites.Count;
		m_BannerButtonImage.sprite = m_BannerSprites [Mathf.Abs(m_BannerIndex)];
	}


	/// <summary>
	/// お知らせ強制表示
	/// </summary>
	private void ShowInformationAll(NoParameterDel onClose)
	{
		if (StaticMonoBehaviour<UserDataManager>.instance.Proxy.NewsData.unread > 0)
		{
			UIManager.OnButtonInfo((d) =>
			{
				if (onClose != null)
				{
					onClose();
				}
			});
		}else{
			if (onClose != null)
			{
				onClose();
			}
		}
	}

	/// <summary>
	/// お知らせ表示
	/// </summary>
	private void ShowInformation(NoParameterDel onClose)
	{
		// お知らせ更新＆キューイング
		QueueForceNews();

		// 表示
		DisplayInformation(onClose);
	}

	/// <summary>
	/// Rebuilds the queue from scratch on every call. The queue stays empty when news data was
	/// never loaded. Otherwise it holds the unread items in the order returned by
	/// GetUnreadNewsSortByPriority.
	/// </summary>
	private void QueueForceNews()
	{
		// 生成
		m_ForceDisplayNews = new Queue<ApiData.News>();

		if (!UpdateNewsCount())
		{
			return;
		}

		// ソート
		List<ApiData.News> newsList = StaticMonoBehaviour<UserDataManager>.instance.GetUnreadNewsSortByPriority();

		// 未読表示のみ
		foreach (var news in newsList)
		{
			if (!news.IsRead())
			{
				m_ForceDisplayNews.Enqueue(news);
			}
		}
	}

	/// <summary>
	/// Only reports whether news data is loaded (NewsData not null); it sets no badge text.
	/// </summary>
	private bool UpdateNewsCount()
	{
		bool isNewsCount = false;
		UserNews info = StaticMonoBehaviour<UserDataManager>.instance.Proxy.NewsData;
		if (info != null)
		{
			isNewsCount = true;
		}

		return isNewsCount;
	}

	private void DisplayInformation(NoParameterDel onClose)
	{
		// An empty queue calls onClose at once, so the popup chain continues without showing
		// anything.
		if (m_ForceDisplayNews.Count == 0)
		{
			if (onClose != null)
			{
				onClose();
			}
			return;
		}

		banInput.SetActive(true);
		// Only the head of the queue is taken and the rest are cleared, so at most one webview
		// opens per call. The webview loads the gateway page built from the encrypted user id, not
		// an item's own article URL.
		ApiData.News info = m_ForceDisplayNews.Dequeue();
		m_ForceDisplayNews.Clear();
		string crypted_user_id = StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData.crypted_user_id;
		Dictionary<string, object> prms = new Dictionary<string, object>();
		prms["title"] = "お知らせ";
		prms ["url"] = GlobalSettings.InfoGateWay(crypted_user_id);

		// お知らせ表示
		UIManager.ShowPopup("PopupWebview", prms, (x) =>
			{
				// 残りのお知らせがある場合
				if (m_ForceDisplayNews.Count > 0)
				{
					// When items remain, the header cover is restored and the next item is shown
					// after 0.5 s, instead of calling onClose.
					UIManager.OnCoverOnHeader(true);
					StaticMonoBehaviour<AutoTimer>.instance.AddDelay(0.5f, () =>
					{
						DisplayInformation(onClose);
					});
					// z軸の関係上、ここでonCloseを呼ぶと表示が崩れる
				}else{
					if (onClose != null)
					{
						onClose();
					}
				}
			});
	}

	#region ボタンイベント

	/// <summary>
	/// Ignored while UserDataManager is busy. Otherwise the index is cast to BUTTON_INDEX, its name
	/// is passed through StartCapital and prefixed with On, and that method is called by name
	/// through Invoke with zero delay. Because Invoke only calls parameterless methods, handlers
	/// such as OnQuest and OnRanking_scene must keep their names and take no parameters.
	/// </summary>
	public void OnClickButton(int buttonIndex)
	{
		if(StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
		{
			return;
		}
		string methodName = ((BUTTON_INDEX)buttonIndex).ToString();
		methodName = MasterData.Utility.StartCapital(methodName);
		methodName = "On" + methodName;
		this.Invoke(methodName, 0);
	}

	/// <summary>
	/// パズルボタン
	/// </summary>
	/// <param name="btn_puzzle"></param>
	public void OnPuzzle(EffectButton btn_puzzle)
	{
		Debug.LogError ("Nop");
		return;
	}

	
	/// <summary>
	/// Each of these handlers moves to another scene with the default transition and no parameters.
	/// </summary>
	private void OnQuest()
	{
		SceneDirector.instance.NextScene(Scenes.QUESTLIST, null, UIManager.TransitionType.Default);
	}

	private void OnRanking_scene()
	{
		SceneDirector.instance.NextScene(Scenes.RANKING, null, UIManager.TransitionType.Default);
	}

	private void OnEvent()
	{
		SceneDirector.instance.NextScene(Scenes.EVENT, null, UIManager.TransitionType.Default);
	}

	/// <summary>
	/// 「ミッション」ボタンイベント
	/// </summary>
	private void OnMission()
	{
		SceneDirector.instance.NextScene(Scenes.MISSIONLIST, null, UIManager.TransitionType.Default);
	}


	/// <summary>
	/// 「ガチャ」ボタンイベント
	/// </summary>
	private void OnGacha()
	{
		SceneDirector.instance.NextScene(Scenes.GACHA, null, UIManager.TransitionType.Default);
	}


	/// <summary>
	/// 「プレゼントBOX」ボタンイベント
	/// </summary>
	private void OnPresent()
	{
		SceneDirector.instance.NextScene(Scenes.PRESENTBOXLIST, null, UIManager.TransitionType.Default);
	}

	/// <summary>
	/// 「お知らせ」ボタンイベント
	/// </summary>
	private void OnInfo()
	{
		UIManager.OnButtonInfo(null);
	}


	/// <summary>
	/// 「friendserch」ボタンイベント
	/// </summary>
	private void OnFriendsearch()
	{
		UIManager.OnButtonSearchFriend(null);
	}


	/// <summary>
	/// 「設定」ボタンイベント
	/// </summary>
	private void OnSetting()
	{
		UIManager.ShowPopup("PopupSetting", null, null);
	}

	/// <summary>
	/// Shows the number of present entries. The badge's parent object is hidden when the count is
	/// zero.
	/// </summary>
	private void UpdatePresentCount()
	{
		List<PresentData> presentDatas = (List<PresentData>)StaticMonoBehaviour<ApiDataManager>.instance.GetApiData(ApiDataEnum.PRESENT_LIST);
		var objectCount = _textPresentCount;
		objectCount.text = presentDatas.Count.ToString();
		objectCount.transform.parent.gameObject.SetActive(presentDatas.Count == 0? false:true);
	}

	/// <summary>
	/// Counts missions whose state is neither 2 nor 3; for example, states 1, 2, 3, 1 give 2. The
	/// badge is hidden first, so it stays hidden when the data is missing or the count is zero.
	/// </summary>
	private void UpdateMissionCount()
	{
		List<ApiData.MissionInfo> missionDatas = (List<ApiData.MissionInfo>)StaticMonoBehaviour<ApiDataManager>.instance.GetApiData (ApiDataEnum.MISSION_INFO);
		var objectCount = _textMissionCount;
		objectCount.transform.parent.gameObject.SetActive (false);
		if (missionDatas == null)
		{
			return;
		}
		var count = 0;
		foreach (var m in missionDatas) {
			if (m.state != 2 && m.state != 3) {
				count++;
			}
		}
		objectCount.text = count.ToString();
		objectCount.transform.parent.gameObject.SetActive(count == 0? false:true);
	}

	#endregion
	/// <summary>
	/// Shows the mission-clear list when rewards exist and plays the clear sound as the popup
	/// opens. onClose runs when the popup closes, or immediately when there are no rewards.
	/// </summary>
	private void ShowMissionRewards(NoParameterDel onClose)
	{
		List<MissionReward> missionInfos = (List<MissionReward>)StaticMonoBehaviour<ApiDataManager>.instance.GetApiData(ApiDataEnum.MISSION_REWARD);
		if (missionInfos == null || missionInfos.Count == 0)
		{
			if (onClose != null)
			{
				onClose();
			}
		}
		else
		{
			banInput.SetActive(true);
			var prms = new Dictionary<string, object>();
			prms[PopupMissionClearList.MISSION_REWARD_PARAM] = missionInfos;
			UIManager.ShowPopup("PopupMissionClearList", prms, (data) =>
				{
					if (onClose != null)
					{
						onClose();
					}
				});
			AudioManager.PlayEffect(AudioConstants.SE(SE.SE38_MISSION_NORMAL_CLEAR), 1, 128);
		}
	}

	private void ShowGetPresentHeart(NoParameterDel onClose)
	{
		// Any positive message count shows the same single fixed notice pointing to the present
		// box, whatever the count.
		int userMessageCount = StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserMessageCount;
		if(userMessageCount <= 0)
		{
			if (onClose != null)
			{
				onClose();
			}
		}
		else
		{
			banInput.SetActive(true);
			var prms = new Dictionary<string, object>();
			prms["title"] = "スタミナのプレゼント";
			prms["message"] = "フォロワーさんから\nスタミナが届きました\nプレゼントボックスから\n受け取りましょう！";
			prms["type"] = 0;
			UIManager.ShowPopup("PopupCommon", prms, (data) =>
				{
					onClose();
				});
		}
	}

	/// <summary>
	/// A popup appears only after the tutorial is done and only when restoration data exists. The
	/// stamina recovery popup is used when the saved puzzle qualifies for compensation, and the
	/// restart confirmation otherwise. Both receive an empty parameter set.
	/// </summary>
	private void CheckSaveData(NoParameterDel onClose)
	{
		if (StaticMonoBehaviour<UserDataManager>.instance.TutorialSystem.IsTutorialDone)
		{// チュートリアルが終了している場合はデータ復旧表示
			if (StaticMonoBehaviour<UserDataManager>.instance.Proxy.IsRestorationData)
			{//復旧データは基本PopupConfirmRestartPuzzle
				var prms = new Dictionary<string, object>();
				if (StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleLoad.IsStaminaCompensation())
				{
					UIManager.ShowPopup("PopupPuzzleStaminaRecovery", prms, (data) =>
						{
							onClose();
						});
				}
				else
				{
					UIManager.ShowPopup("PopupConfirmRestartPuzzle", prms, (data) =>
						{
							onClose();
						});
				}
			}
			else
			{
				if (onClose != null)
				{
					onClose();
				}
			}
		}
		else
		{
			if (onClose != null)
			{
				onClose();
			}
		}
	}

	/// <summary>
	/// The last argument is true only when exactly one login bonus entry exists. PopupLoginBonus
	/// receives onAllShowOver, and the chain continues only if it calls it.
	/// </summary>
	private void ShowLoginBonus(NoParameterDel onAllShowOver)
	{
		List<LoginBonusData> loginBonusDatas = (List<LoginBonusData>)StaticMonoBehaviour<ApiDataManager>.instance.GetApiData(ApiDataEnum.LOGIN_BONUS);
		if (loginBonusDatas == null || loginBonusDatas.Count == 0)
		{
			if (onAllShowOver != null)
			{
				onAllShowOver();
			}
		}
		else
		{
			banInput.SetActive(true);
			PopupLoginBonus.ShowPopupLoginBonus(loginBonusDatas, onAllShowOver, this, loginBonusDatas.Count == 1 ? true : false);
		}
	}

	/// <summary>
	/// Uses the same Abs(index) as RenewBanner. Since RenewBanner stores the reduced index, the tap
	/// matches the banner being shown.
	/// </summary>
	public void OnBannerTap() {
		m_Dispatcher.DipatchByHomeBannerIndex (Mathf.Abs(m_BannerIndex));
	}

	/// <summary>
	/// Deletes the running interval, adds dir to the index, redraws and registers a fresh interval.
	/// After a manual change, the full switch time therefore starts over.
	/// </summary>
	public void OnBannerChange(int dir) {
		if (m_IntervalInstance != -1) {
			StaticMonoBehaviour<AutoTimer>.instance.DeleteMethod(m_IntervalInstance);
		}
		m_BannerIndex += dir;
		RenewBanner ();
		AddBannerRotation ();
	}

	private IEnumerator PrepareTrainingPopup()
	{
		// Only waits for the training popup request to finish; nothing is shown here.
		int packetNumber = StaticMonoBehaviour<UserDataManager>.instance.FetchTrainingPopup();
		while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
		{
			yield return new WaitForSeconds(1.0f);
		}
		yield return new WaitForEndOfFrame();
		
		if (!HTTP.PacketSuccession(packetNumber)) {
			yield break;
		}
		
		if (StaticMonoBehaviour<ApiDataManager>.instance.GetApiData(ApiDataEnum.BANNER) == null) {
			yield break;
		}
	}

	public void ShowTrainingIncentive(NoParameterDel onClose)
	{
		// Shows a popup for the first reward in the list only. The follow-up coroutine removes
		// that entry and calls this method again, so N rewards give N popups, each 0.2 s apart,
		// before onClose.
		var TrainingRewards = StaticMonoBehaviour<UserDataManager>.instance.Proxy.TrainingRewardList;
		if (TrainingRewards == null || TrainingRewards.Count == 0)
		{
			if (onClose != null)
			{
				onClose();
			}
		}
		else
		{
			banInput.SetActive (true);
			var prms = new Dictionary<string, object>();
			prms["title"] = "Training";
			prms["titleType"] = TrainingRewards[0].from_master;
			prms["txtMission"] = TrainingRewards[0].comment;
			prms["count"] = TrainingRewards[0].obj_value;
			prms["itemIcon"] =  (ItemIcon)TrainingRewards[0].obj_kind;
			prms["obj_id"] = TrainingRewards[0].obj_id;
			UIManager.ShowPopup("PopupMissionClear", prms, (data) =>
				{
					UIManager.OnCoverOnHeader(true);
					StartCoroutine(ShowNextPopupTrainingIncentiveClear(TrainingRewards,onClose));

				});
			AudioManager.PlayEffect(AudioConstants.SE(SE.SE5_COMMON_GET_ITEM), 1, 128);
		}
	}

	private IEnumerator ShowNextPopupTrainingIncentiveClear(List<ApiData.TrainingReward> TrainingRewards,NoParameterDel onClose)
	{
		yield return new WaitForSeconds(0.2f);
		// RemoveAt changes the list that was passed in. For example, with 2 rewards: the first is
		// shown and removed, the second is shown and removed, the list is empty, and onClose runs.
		TrainingRewards.RemoveAt(0);
		if (TrainingRewards.Count > 0)
		{
			ShowTrainingIncentive(onClose);
		}
		else if (onClose != null)
		{
			onClose();
		}
	}

	/// <summary>
	/// Runs the tutorial overlay loaded in OnStart and waits for its completion callback. The
	/// overlay's parent object is then destroyed and the tutorial system advances one step.
	/// </summary>
	private IEnumerator OpTutorial() {
		bool isComplete = false;
		_tutorial.Execute(()=> {
			isComplete = true;
		}, null);
		yield return new WaitUntil(()=> isComplete);
		Destroy(_tutorial.transform.parent.gameObject);
		_tutorial = null;
		// チュートリアルステップアップ
		StaticMonoBehaviour<UserDataManager>.instance.TutorialSystem.StepUp().Execute();
	}
	#endregion
}
