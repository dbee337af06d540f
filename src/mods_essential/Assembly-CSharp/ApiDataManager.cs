/*
 * Sends requests to the game server and keeps parsed API data for the client. Each request method
 * raises one shared busy flag and builds a dictionary whose key is the lowercased API enum name.
 * The value is either packed parameters or an empty dictionary. The method hands this to
 * HTTP.Request with a handler and returns the packet number. Handlers build the matching response
 * object through APIParamBuilder, unpack the response text into it and lower the flag. Separately,
 * a per-type store written by UpdateApiData and read by GetApiData backs the event checks, which
 * read EVENT_INFO.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ApiDataManager : StaticMonoBehaviour<ApiDataManager>
{
	/// <summary>
	/// Backing value for m_IsBusy. Write it only through that property so that overlapping requests
	/// still get logged.
	/// </summary>
	private bool _isBusy;

	public bool IsForceInRegister;

	/// <summary>
	/// Cache of API results keyed by ApiDataEnum. UpdateApiData overwrites any earlier value for
	/// the same key. Values are stored as object, so readers must cast to the type the writer
	/// stored.
	/// </summary>
	private Dictionary<ApiDataEnum, object> m_ApiDataDict = new Dictionary<ApiDataEnum, object>();

	public bool UseSkipScenes = true;

	public ApiDataManager() {
	}

	/// <summary>
	/// One flag serves all requests: each new request sets it and its handler clears it. Setting it
	/// true while it is already true logs an error but does not stop the second request. The first
	/// handler to finish clears the flag even if another request is still outstanding.
	/// </summary>
	private bool m_IsBusy {
		get { return _isBusy; }
		set {
			if (value && _isBusy) {
				Debug.LogError(new object[] { "Request is Busy" });
			}
			_isBusy = value;
		}
	}

	/// <summary>
	/// Asks for event info with no parameters. The handler does nothing with the reply beyond
	/// EventInfoResponseParam.Unpack.
	/// </summary>
	public int RequestEventInfo() {
		this.m_IsBusy = true;
		OnHTTPRequestEvent onHTTPRequestEvent = new OnHTTPRequestEvent(this.SetEventInfo);
		System.Collections.IDictionary dict = MasterData.Utility.NewDictionary;
		// Key example: API.EVENT_INFO.ToString() gives "EVENT_INFO", which is lowered to
		// "event_info". The empty dictionary sends the call with no arguments.
		dict[API.EVENT_INFO.ToString().ToLower()] = MasterData.Utility.NewDictionary;
		return HTTP.Request(dict, null, onHTTPRequestEvent, false).packetNumber;
	}

	public void SetEventInfo(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet) {
		// Busy is cleared only on COMPLETE; any other event leaves the flag set, so the next
		// request logs "Request is Busy". The transfer handlers below follow this same rule.
		if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE) {
			string response = (string)packet.response;
			EventInfoResponseParam responseParam = APIParamBuilder.MakeResponseParam<EventInfoResponseParam>(API.EVENT_INFO);
			responseParam.Unpack(response);
			this.m_IsBusy = false;
		}
	}

	public bool MaintainenceMode {
		get;
		set;
	}

	public string MaintainenceTime {
		get;
		set;
	}

	/// <summary>
	/// The event id is sent in the request's game_id field.
	/// </summary>
	public int RequestEventPoint(int event_id) {
		this.m_IsBusy = true;
		OnHTTPRequestEvent onHTTPRequestEvent = new OnHTTPRequestEvent(this.SetEventPoint);
		EventPointRequestParam param = APIParamBuilder.MakeRequestParam<EventPointRequestParam>(API.EVENT_POINT);
		param.game_id = event_id;
		System.Collections.IDictionary dict = MasterData.Utility.NewDictionary;
		dict[API.EVENT_POINT.ToString().ToLower()] = param.Pack();
		return HTTP.Request(dict, null, onHTTPRequestEvent, false).packetNumber;
	}

	public void SetEventPoint(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet) {
		// Here the flag is cleared on every event, not just on COMPLETE.
		if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE) {
			string response = (string)packet.response;
			EventPointResponseParam responseParam = APIParamBuilder.MakeResponseParam<EventPointResponseParam>(API.EVENT_POINT);
			responseParam.Unpack(response);
		}
		this.m_IsBusy = false;
	}

	/// <summary>
	/// Puts EVENT_POINT and EVENT_NEXT_REWARD_POINT under separate keys in one dictionary, so a
	/// single HTTP request carries both calls. Each call gets the same event id as its game_id.
	/// </summary>
	public int RequestEventPointWithNextReward(int event_id) {
		this.m_IsBusy = true;
		OnHTTPRequestEvent onHTTPRequestEvent = new OnHTTPRequestEvent(this.SetEventPointWithNextReward);
		EventPointRequestParam pointParam = APIParamBuilder.MakeRequestParam<EventPointRequestParam>(API.EVENT_POINT);
		pointParam.game_id = event_id;
		System.Collections.IDictionary dict = MasterData.Utility.NewDictionary;
		dict[API.EVENT_POINT.ToString().ToLower()] = pointParam.Pack();
		EventNextRewardPointRequestParam nextRewardParam = APIParamBuilder.MakeRequestParam<EventNextRewardPointRequestParam>(API.EVENT_NEXT_REWARD_POINT);
		nextRewardParam.game_id = event_id;
		dict[API.EVENT_NEXT_REWARD_POINT.ToString().ToLower()] = nextRewardParam.Pack();
		return HTTP.Request(dict, null, onHTTPRequestEvent, false).packetNumber;
	}

	public void SetEventPointWithNextReward(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet) {
		if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE) {
			string response = (string)packet.response;
			// The whole response text is passed to both Unpack calls, point first and next reward
			// second.
			EventPointResponseParam pointResponseParam = APIParamBuilder.MakeResponseParam<EventPointResponseParam>(API.EVENT_POINT);
			pointResponseParam.Unpack(response);
			EventNextRewardPointResponseParam nextRewardResponseParam = APIParamBuilder.MakeResponseParam<EventNextRewardPointResponseParam>(API.EVENT_NEXT_REWARD_POINT);
			nextRewardResponseParam.Unpack(response);
		}
		this.m_IsBusy = false;
	}

	/// <summary>
	/// Requests transfer info with no parameters; OnGetTransferCode handles the reply.
	/// </summary>
	public int RequestTransferCode() {
		this.m_IsBusy = true;
		OnHTTPRequestEvent onHTTPRequestEvent = new OnHTTPRequestEvent(this.OnGetTransferCode);
		System.Collections.IDictionary dict = MasterData.Utility.NewDictionary;
		dict[API.TRANSFER_INFO.ToString().ToLower()] = MasterData.Utility.NewDictionary;
		return HTTP.Request(dict, null, onHTTPRequestEvent, false).packetNumber;
	}

	private void OnGetTransferCode(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet) {
		if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE) {
			string response = (string)packet.response;
			TransferInfoResponseParam responseParam = APIParamBuilder.MakeResponseParam<TransferInfoResponseParam>(API.TRANSFER_INFO);
			responseParam.Unpack(response);
			this.m_IsBusy = false;
		}
	}

	/// <summary>
	/// Handler for RequestTransferDoVer2. It unpacks the TRANSFER_DO reply and clears busy on
	/// COMPLETE only.
	/// </summary>
	private void OnTransferDo(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet) {
		if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE) {
			string response = (string)packet.response;
			TransferDoResponseParam responseParam = APIParamBuilder.MakeResponseParam<TransferDoResponseParam>(API.TRANSFER_DO);
			responseParam.Unpack(response);
			this.m_IsBusy = false;
		}
	}

	/// <summary>
	/// Sends account and password for TRANSFER_DO using an explicit URL. Most other requests here
	/// call the HTTP.Request overload without a URL.
	/// </summary>
	public int RequestTransferDoVer2(string email, string pass) {
		Debug.Log("-------------------------------------------------- RequestTransferDoVer2(email : " + email + ")");
		this.m_IsBusy = true;
		TransferDoRequestParam param = APIParamBuilder.MakeRequestParam<TransferDoRequestParam>(API.TRANSFER_DO);
		param.account = email;
		param.password = pass;
		OnHTTPRequestEvent onHTTPRequestEvent = new OnHTTPRequestEvent(this.OnTransferDo);
		System.Collections.IDictionary dict = MasterData.Utility.NewDictionary;
		dict[API.TRANSFER_DO.ToString().ToLower()] = param.Pack();
		// The URL is GlobalSettings.SERVER_URL plus "v1/init/exec". This is the same path that
		// VersionCheck and FetchTutorialGachaResult set through urlOverride.
		string url = GlobalSettings.SERVER_URL + "v1/init/exec";
		return HTTP.Request(url, dict, null, onHTTPRequestEvent, false).packetNumber;
	}

	/// <summary>
	/// pass1 and pass2 are sent unchanged as password and password_confirm; no check that they
	/// match is made here.
	/// </summary>
	public int RequestTransferAccountCreate(string email, string pass1, string pass2) {
		Debug.Log("-------------------------------------------------- RequestTransferAccountCreate(email : " + email + ")");
		this.m_IsBusy = true;
		TransferAccountCreateRequestParam param = APIParamBuilder.MakeRequestParam<TransferAccountCreateRequestParam>(API.TRANSFER_ACCOUNT_CREATE);
		param.account = email;
		param.password = pass1;
		param.password_confirm = pass2;
		OnHTTPRequestEvent onHTTPRequestEvent = new OnHTTPRequestEvent(this.ResponseTransferAccountCreate);
		System.Collections.IDictionary dict = MasterData.Utility.NewDictionary;
		dict[API.TRANSFER_ACCOUNT_CREATE.ToString().ToLower()] = param.Pack();
		// Account create, edit and password edit all target "v1/api/exec", not the init path that
		// TRANSFER_DO uses.
		string url = GlobalSettings.SERVER_URL + "v1/api/exec";
		return HTTP.Request(url, dict, null, onHTTPRequestEvent, false).packetNumber;
	}

	private void ResponseTransferAccountCreate(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet) {
		if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE) {
			string response = (string)packet.response;
			TransferAccountCreateResponseParam responseParam = APIParamBuilder.MakeResponseParam<TransferAccountCreateResponseParam>(API.TRANSFER_ACCOUNT_CREATE);
			responseParam.Unpack(response);
			this.m_IsBusy = false;
		}
	}

	/// <summary>
	/// email is sent as the new account value, and email_old goes in account_before.
	/// </summary>
	public int RequestTransferAccountEdit(string email, string email_old) {
		Debug.Log("-------------------------------------------------- RequestTransferAccountEdit(email : " + email + " / email_old : " + email_old + ")");
		this.m_IsBusy = true;
		TransferAccountEditRequestParam param = APIParamBuilder.MakeRequestParam<TransferAccountEditRequestParam>(API.TRANSFER_ACCOUNT_EDIT);
		param.account = email;
		param.account_before = email_old;
		OnHTTPRequestEvent onHTTPRequestEvent = new OnHTTPRequestEvent(this.ResponseTransferAccountEdit);
		System.Collections.IDictionary dict = MasterData.Utility.NewDictionary;
		dict[API.TRANSFER_ACCOUNT_EDIT.ToString().ToLower()] = param.Pack();
		string url = GlobalSettings.SERVER_URL + "v1/api/exec";
		return HTTP.Request(url, dict, null, onHTTPRequestEvent, false).packetNumber;
	}

	private void ResponseTransferAccountEdit(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet) {
		if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE) {
			string response = (string)packet.response;
			TransferAccountEditResponseParam responseParam = APIParamBuilder.MakeResponseParam<TransferAccountEditResponseParam>(API.TRANSFER_ACCOUNT_EDIT);
			responseParam.Unpack(response);
			this.m_IsBusy = false;
		}
	}

	/// <summary>
	/// pass1 and pass2 become password and password_confirm, and pass_old becomes password_before.
	/// </summary>
	public int RequestTransferPasswordEdit(string pass1, string pass2, string pass_old) {
		Debug.Log("-------------------------------------------------- RequestTransferPasswordEdit()");
		this.m_IsBusy = true;
		TransferPasswordEditRequestParam param = APIParamBuilder.MakeRequestParam<TransferPasswordEditRequestParam>(API.TRANSFER_PASSWORD_EDIT);
		param.password = pass1;
		param.password_confirm = pass2;
		param.password_before = pass_old;
		OnHTTPRequestEvent onHTTPRequestEvent = new OnHTTPRequestEvent(this.ResponseTransferPasswordEdit);
		System.Collections.IDictionary dict = MasterData.Utility.NewDictionary;
		dict[API.TRANSFER_PASSWORD_EDIT.ToString().ToLower()] = param.Pack();
		string url = GlobalSettings.SERVER_URL + "v1/api/exec";
		return HTTP.Request(url, dict, null, onHTTPRequestEvent, false).packetNumber;
	}

	private void ResponseTransferPasswordEdit(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet) {
		if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE) {
			string response = (string)packet.response;
			TransferPasswordEditResponseParam responseParam = APIParamBuilder.MakeResponseParam<TransferPasswordEditResponseParam>(API.TRANSFER_PASSWORD_EDIT);
			responseParam.Unpack(response);
			this.m_IsBusy = false;
		}
	}

	/// <summary>
	/// Fetches MASTER_NEWS in one request, adding ASSET_CACHE_SIZE only once the tutorial is done.
	/// </summary>
	public int FetchTitleBanners() {
		this.m_IsBusy = true;
		System.Collections.IDictionary dict = MasterData.Utility.NewDictionary;
		dict[API.MASTER_NEWS.ToString().ToLower()] = MasterData.Utility.NewDictionary;
		if (StaticMonoBehaviour<UserDataManager>.instance.TutorialSystem.IsTutorialDone) {
			dict[API.ASSET_CACHE_SIZE.ToString().ToLower()] = MasterData.Utility.NewDictionary;
		}
		return HTTP.Request(dict, null, new OnHTTPRequestEvent(this.OnTitleBannerFetch), false).packetNumber;
	}

	private void OnTitleBannerFetch(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet) {
		if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE) {
			string response = (string)packet.response;
			MasterNewsResponseParam newsResponseParam = APIParamBuilder.MakeResponseParam<MasterNewsResponseParam>(API.MASTER_NEWS);
			newsResponseParam.Unpack(response);
			// The tutorial flag is read again here rather than remembered from the request. Both
			// checks must see the same value for the unpacks to match what was asked for.
			if (StaticMonoBehaviour<UserDataManager>.instance.TutorialSystem.IsTutorialDone) {
				AssetCacheSizeResponseParam cacheSizeResponseParam = APIParamBuilder.MakeResponseParam<AssetCacheSizeResponseParam>(API.ASSET_CACHE_SIZE);
				cacheSizeResponseParam.Unpack(response);
			}
		}
		// Busy is cleared on every event, whether or not the reply was unpacked.
		this.m_IsBusy = false;
	}

	/// <summary>
	/// Unlike most calls, this one sets no busy flag and passes no handler. It returns the packet
	/// itself, pointing it at "v1/init/exec" through urlOverride, which is set after HTTP.Request
	/// returns.
	/// </summary>
	public HTTPPacket FetchTutorialGachaResult() {
		System.Collections.IDictionary dict = MasterData.Utility.NewDictionary;
		dict[API.GASHA_FIRST.ToString().ToLower()] = MasterData.Utility.NewDictionary;
		HTTPPacket packet = HTTP.Request(dict, null, null, false);
		packet.urlOverride = GlobalSettings.SERVER_URL + "v1/init/exec";
		return packet;
	}

	/// <summary>
	/// status is sent as its int value. When data is given, the packed save goes under key
	/// "puzzle_save_data" in a dictionary that MiniJSON serializes, so param.data carries JSON
	/// text. Without data, param.data keeps whatever MakeRequestParam set.
	/// </summary>
	public int RequestPuzzleSave(ApiData.QUEST_RESTORATION_STATE status, PuzzleSaveData data = null) {
		this.m_IsBusy = true;
		API api = API.PUZZLE_SAVE;
		PuzzleSaveRequestParam param = APIParamBuilder.MakeRequestParam<PuzzleSaveRequestParam>(api);
		param.status = (int)status;
		if (data != null) {
			System.Collections.IDictionary saveDataDict = MasterData.Utility.NewDictionary;
			saveDataDict["PUZZLE_SAVE_DATA".ToLower()] = data.Pack();
			param.data = MiniJSON.Json.Serialize(saveDataDict);
		}
		System.Collections.IDictionary dict = MasterData.Utility.NewDictionary;
		dict[api.ToString().ToLower()] = param.Pack();
		return HTTP.Request(dict, null, new OnHTTPRequestEvent(this.OnPuzzleSaveResponse), true).packetNumber;
	}

	/// <summary>
	/// Sends status 0 with empty data. Before the request goes out, it writes the same two values,
	/// plus IsRestorationData false, into the local Proxy, so local state reads as cleared whatever
	/// the server reply turns out to be.
	/// </summary>
	public int RequestClearPuzzleSave() {
		this.m_IsBusy = true;
		API api = API.PUZZLE_SAVE;
		PuzzleSaveRequestParam param = APIParamBuilder.MakeRequestParam<PuzzleSaveRequestParam>(api);
		param.status = 0;
		param.data = string.Empty;
		StaticMonoBehaviour<UserDataManager>.instance.Proxy.IsRestorationData = false;
		StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleLoad.status = param.status;
		StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleLoad.data = param.data;
		System.Collections.IDictionary dict = MasterData.Utility.NewDictionary;
		dict[api.ToString().ToLower()] = param.Pack();
		return HTTP.Request(dict, null, new OnHTTPRequestEvent(this.OnPuzzleSaveResponse), false).packetNumber;
	}

	/// <summary>
	/// Serves both save calls. It clears busy on any event and never reads the reply.
	/// </summary>
	private void OnPuzzleSaveResponse(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet) {
		this.m_IsBusy = false;
	}

	/// <summary>
	/// Requests the saved puzzle state with no parameters; OnPuzzleLoadResponse unpacks the reply.
	/// </summary>
	public int FetchPuzzleLoad() {
		this.m_IsBusy = true;
		API api = API.PUZZLE_LOAD;
		System.Collections.IDictionary dict = MasterData.Utility.NewDictionary;
		dict[api.ToString().ToLower()] = MasterData.Utility.NewDictionary;
		return HTTP.Request(dict, null, new OnHTTPRequestEvent(this.OnPuzzleLoadResponse), false).packetNumber;
	}

	private void OnPuzzleLoadResponse(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet) {
		API api = API.PUZZLE_LOAD;
		if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE) {
			string response = (string)packet.response;
			PuzzleLoadResponseParam responseParam = APIParamBuilder.MakeResponseParam<PuzzleLoadResponseParam>(api);
			responseParam.Unpack(response);
		}
		this.m_IsBusy = false;
	}

	/// <summary>
	/// Follows the FetchTutorialGachaResult pattern: no busy flag, no handler, and the returned
	/// packet is pointed at the init path through urlOverride.
	/// </summary>
	public HTTPPacket VersionCheck() {
		System.Collections.IDictionary dict = MasterData.Utility.NewDictionary;
		dict[API.VERSION_CHECK.ToString().ToLower()] = MasterData.Utility.NewDictionary;
		HTTPPacket packet = HTTP.Request(dict, null, null, false);
		packet.urlOverride = GlobalSettings.SERVER_URL + "v1/init/exec";
		return packet;
	}

	public bool VersionUp {
		get;
		set;
	}

	/// <summary>
	/// Asks for stamina recovery with no parameters. The handler only clears busy and never reads
	/// the reply.
	/// </summary>
	public int PuzzleStaminaRecovery() {
		this.m_IsBusy = true;
		API api = API.PUZZLE_STAMINA_RECOVERY;
		System.Collections.IDictionary dict = MasterData.Utility.NewDictionary;
		dict[api.ToString().ToLower()] = MasterData.Utility.NewDictionary;
		return HTTP.Request(dict, null, new OnHTTPRequestEvent(this.OnStaminaRecoveryResponse), false).packetNumber;
	}

	private void OnStaminaRecoveryResponse(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet) {
		this.m_IsBusy = false;
	}

	/// <summary>
	/// Returns true (outdated) in four cases: eventId is not positive, no event info is cached,
	/// eventId differs from the first cached event's id, or the local time has reached the end
	/// time. infoIncluded picks info_end instead of to_date as that end time.
	/// </summary>
	public bool IsEventOutdated(int eventId, bool infoIncluded = false) {
		if (eventId <= 0) {
			return true;
		}
		if (!this.IsEventExists()) {
			return true;
		}
		object eventInfoList = this.GetApiData(ApiDataEnum.EVENT_INFO);
		// Only element 0 is checked. The cached EVENT_INFO value must be a
		// List<ApiData.EventInfo>, or this cast throws InvalidCastException.
		ApiData.EventInfo eventInfo = ((System.Collections.Generic.List<ApiData.EventInfo>)eventInfoList)[0];
		if (eventId != eventInfo.id) {
			return true;
		}
		System.DateTime now = System.DateTime.Now;
		string endDate = infoIncluded ? eventInfo.info_end : eventInfo.to_date;
		// Both end strings must be in "yyyy-MM-dd HH:mm:ss" form, or ParseExact throws.
		System.DateTime endTime = System.DateTime.ParseExact(endDate, "yyyy-MM-dd HH:mm:ss", null);
		// Compare returns 0 when now equals the end time exactly, so that moment already counts as
		// outdated.
		return System.DateTime.Compare(now, endTime) >= 0;
	}

	/// <summary>
	/// Returns false when EVENT_INFO was never stored, was stored as null, or is an empty list. The
	/// same cast rule as in IsEventOutdated applies.
	/// </summary>
	public bool IsEventExists() {
		object eventInfoList = this.GetApiData(ApiDataEnum.EVENT_INFO);
		if (eventInfoList == null) {
			return false;
		}
		int count = ((System.Collections.Generic.List<ApiData.EventInfo>)eventInfoList).Count;
		if (count <= 0) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// The override is empty, so no base Start body runs for this component.
	/// </summary>
	protected override void Start() {
	}

	public void UpdateApiData(ApiDataEnum type, object data) {
		this.m_ApiDataDict[type] = data;
	}

	/// <summary>
	/// Returns null for a type that was never stored. A stored null also comes back as null, so
	/// callers cannot tell the two cases apart.
	/// </summary>
	public object GetApiData(ApiDataEnum type) {
		if (this.m_ApiDataDict.ContainsKey(type)) {
			return this.m_ApiDataDict[type];
		}
		return null;
	}

	/// <summary>
	/// Empties the cache; every GetApiData call then returns null until UpdateApiData runs again.
	/// </summary>
	public void ClearAll() {
		this.m_ApiDataDict.Clear();
		this.m_ApiDataDict = new System.Collections.Generic.Dictionary<ApiDataEnum, object>();
	}

	/// <summary>
	/// Read-only view of the shared flag. It is true between a request and its handler's reset.
	/// </summary>
	public bool IsBusy {
		get {
			return this.m_IsBusy;
		}
	}
}
