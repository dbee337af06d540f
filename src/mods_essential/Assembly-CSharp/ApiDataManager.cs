using UnityEngine;
using System;
using System.Collections.Generic;

public class ApiDataManager : StaticMonoBehaviour<ApiDataManager>
{
	private bool _isBusy;

	public bool IsForceInRegister;

	private Dictionary<ApiDataEnum, object> m_ApiDataDict = new Dictionary<ApiDataEnum, object>();

	public bool UseSkipScenes = true;

	public ApiDataManager() {
	}

	private bool m_IsBusy {
		get { return _isBusy; }
		set {
			if (value && _isBusy) {
				Debug.LogError(new object[] { "Request is Busy" });
			}
			_isBusy = value;
		}
	}

	public int RequestEventInfo() {
		this.m_IsBusy = true;
		OnHTTPRequestEvent a = new OnHTTPRequestEvent(this.SetEventInfo);
		System.Collections.IDictionary b = MasterData.Utility.NewDictionary;
		b[API.EVENT_INFO.ToString().ToLower()] = MasterData.Utility.NewDictionary;
		return HTTP.Request(b, null, a, false).packetNumber;
	}

	public void SetEventInfo(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet) {
		if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE) {
			string a = (string)packet.response;
			EventInfoResponseParam b = APIParamBuilder.MakeResponseParam<EventInfoResponseParam>(API.EVENT_INFO);
			b.Unpack(a);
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

	public int RequestEventPoint(int event_id) {
		this.m_IsBusy = true;
		OnHTTPRequestEvent a = new OnHTTPRequestEvent(this.SetEventPoint);
		EventPointRequestParam b = APIParamBuilder.MakeRequestParam<EventPointRequestParam>(API.EVENT_POINT);
		b.game_id = event_id;
		System.Collections.IDictionary c = MasterData.Utility.NewDictionary;
		c[API.EVENT_POINT.ToString().ToLower()] = b.Pack();
		return HTTP.Request(c, null, a, false).packetNumber;
	}

	public void SetEventPoint(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet) {
		if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE) {
			string a = (string)packet.response;
			EventPointResponseParam b = APIParamBuilder.MakeResponseParam<EventPointResponseParam>(API.EVENT_POINT);
			b.Unpack(a);
		}
		this.m_IsBusy = false;
	}

	public int RequestEventPointWithNextReward(int event_id) {
		this.m_IsBusy = true;
		OnHTTPRequestEvent a = new OnHTTPRequestEvent(this.SetEventPointWithNextReward);
		EventPointRequestParam b = APIParamBuilder.MakeRequestParam<EventPointRequestParam>(API.EVENT_POINT);
		b.game_id = event_id;
		System.Collections.IDictionary c = MasterData.Utility.NewDictionary;
		c[API.EVENT_POINT.ToString().ToLower()] = b.Pack();
		EventNextRewardPointRequestParam f = APIParamBuilder.MakeRequestParam<EventNextRewardPointRequestParam>(API.EVENT_NEXT_REWARD_POINT);
		f.game_id = event_id;
		c[API.EVENT_NEXT_REWARD_POINT.ToString().ToLower()] = f.Pack();
		return HTTP.Request(c, null, a, false).packetNumber;
	}

	public void SetEventPointWithNextReward(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet) {
		if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE) {
			string a = (string)packet.response;
			EventPointResponseParam b = APIParamBuilder.MakeResponseParam<EventPointResponseParam>(API.EVENT_POINT);
			b.Unpack(a);
			EventNextRewardPointResponseParam c = APIParamBuilder.MakeResponseParam<EventNextRewardPointResponseParam>(API.EVENT_NEXT_REWARD_POINT);
			c.Unpack(a);
		}
		this.m_IsBusy = false;
	}

	public int RequestTransferCode() {
		this.m_IsBusy = true;
		OnHTTPRequestEvent a = new OnHTTPRequestEvent(this.OnGetTransferCode);
		System.Collections.IDictionary b = MasterData.Utility.NewDictionary;
		b[API.TRANSFER_INFO.ToString().ToLower()] = MasterData.Utility.NewDictionary;
		return HTTP.Request(b, null, a, false).packetNumber;
	}

	private void OnGetTransferCode(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet) {
		if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE) {
			string a = (string)packet.response;
			TransferInfoResponseParam b = APIParamBuilder.MakeResponseParam<TransferInfoResponseParam>(API.TRANSFER_INFO);
			b.Unpack(a);
			this.m_IsBusy = false;
		}
	}

	private void OnTransferDo(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet) {
		if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE) {
			string a = (string)packet.response;
			TransferDoResponseParam b = APIParamBuilder.MakeResponseParam<TransferDoResponseParam>(API.TRANSFER_DO);
			b.Unpack(a);
			this.m_IsBusy = false;
		}
	}

	public int RequestTransferDoVer2(string email, string pass) {
		Debug.Log("-------------------------------------------------- RequestTransferDoVer2(email : " + email + ")");
		this.m_IsBusy = true;
		TransferDoRequestParam a = APIParamBuilder.MakeRequestParam<TransferDoRequestParam>(API.TRANSFER_DO);
		a.account = email;
		a.password = pass;
		OnHTTPRequestEvent b = new OnHTTPRequestEvent(this.OnTransferDo);
		System.Collections.IDictionary c = MasterData.Utility.NewDictionary;
		c[API.TRANSFER_DO.ToString().ToLower()] = a.Pack();
		string f = GlobalSettings.SERVER_URL + "v1/init/exec";
		return HTTP.Request(f, c, null, b, false).packetNumber;
	}

	public int RequestTransferAccountCreate(string email, string pass1, string pass2) {
		Debug.Log("-------------------------------------------------- RequestTransferAccountCreate(email : " + email + ")");
		this.m_IsBusy = true;
		TransferAccountCreateRequestParam a = APIParamBuilder.MakeRequestParam<TransferAccountCreateRequestParam>(API.TRANSFER_ACCOUNT_CREATE);
		a.account = email;
		a.password = pass1;
		a.password_confirm = pass2;
		OnHTTPRequestEvent b = new OnHTTPRequestEvent(this.ResponseTransferAccountCreate);
		System.Collections.IDictionary c = MasterData.Utility.NewDictionary;
		c[API.TRANSFER_ACCOUNT_CREATE.ToString().ToLower()] = a.Pack();
		string f = GlobalSettings.SERVER_URL + "v1/api/exec";
		return HTTP.Request(f, c, null, b, false).packetNumber;
	}

	private void ResponseTransferAccountCreate(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet) {
		if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE) {
			string a = (string)packet.response;
			TransferAccountCreateResponseParam b = APIParamBuilder.MakeResponseParam<TransferAccountCreateResponseParam>(API.TRANSFER_ACCOUNT_CREATE);
			b.Unpack(a);
			this.m_IsBusy = false;
		}
	}

	public int RequestTransferAccountEdit(string email, string email_old) {
		Debug.Log("-------------------------------------------------- RequestTransferAccountEdit(email : " + email + " / email_old : " + email_old + ")");
		this.m_IsBusy = true;
		TransferAccountEditRequestParam a = APIParamBuilder.MakeRequestParam<TransferAccountEditRequestParam>(API.TRANSFER_ACCOUNT_EDIT);
		a.account = email;
		a.account_before = email_old;
		OnHTTPRequestEvent b = new OnHTTPRequestEvent(this.ResponseTransferAccountEdit);
		System.Collections.IDictionary c = MasterData.Utility.NewDictionary;
		c[API.TRANSFER_ACCOUNT_EDIT.ToString().ToLower()] = a.Pack();
		string f = GlobalSettings.SERVER_URL + "v1/api/exec";
		return HTTP.Request(f, c, null, b, false).packetNumber;
	}

	private void ResponseTransferAccountEdit(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet) {
		if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE) {
			string a = (string)packet.response;
			TransferAccountEditResponseParam b = APIParamBuilder.MakeResponseParam<TransferAccountEditResponseParam>(API.TRANSFER_ACCOUNT_EDIT);
			b.Unpack(a);
			this.m_IsBusy = false;
		}
	}

	public int RequestTransferPasswordEdit(string pass1, string pass2, string pass_old) {
		Debug.Log("-------------------------------------------------- RequestTransferPasswordEdit()");
		this.m_IsBusy = true;
		TransferPasswordEditRequestParam a = APIParamBuilder.MakeRequestParam<TransferPasswordEditRequestParam>(API.TRANSFER_PASSWORD_EDIT);
		a.password = pass1;
		a.password_confirm = pass2;
		a.password_before = pass_old;
		OnHTTPRequestEvent b = new OnHTTPRequestEvent(this.ResponseTransferPasswordEdit);
		System.Collections.IDictionary c = MasterData.Utility.NewDictionary;
		c[API.TRANSFER_PASSWORD_EDIT.ToString().ToLower()] = a.Pack();
		string f = GlobalSettings.SERVER_URL + "v1/api/exec";
		return HTTP.Request(f, c, null, b, false).packetNumber;
	}

	private void ResponseTransferPasswordEdit(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet) {
		if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE) {
			string a = (string)packet.response;
			TransferPasswordEditResponseParam b = APIParamBuilder.MakeResponseParam<TransferPasswordEditResponseParam>(API.TRANSFER_PASSWORD_EDIT);
			b.Unpack(a);
			this.m_IsBusy = false;
		}
	}

	public int FetchTitleBanners() {
		this.m_IsBusy = true;
		System.Collections.IDictionary a = MasterData.Utility.NewDictionary;
		a[API.MASTER_NEWS.ToString().ToLower()] = MasterData.Utility.NewDictionary;
		if (StaticMonoBehaviour<UserDataManager>.instance.TutorialSystem.IsTutorialDone) {
			a[API.ASSET_CACHE_SIZE.ToString().ToLower()] = MasterData.Utility.NewDictionary;
		}
		return HTTP.Request(a, null, new OnHTTPRequestEvent(this.OnTitleBannerFetch), false).packetNumber;
	}

	private void OnTitleBannerFetch(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet) {
		if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE) {
			string a = (string)packet.response;
			MasterNewsResponseParam b = APIParamBuilder.MakeResponseParam<MasterNewsResponseParam>(API.MASTER_NEWS);
			b.Unpack(a);
			if (StaticMonoBehaviour<UserDataManager>.instance.TutorialSystem.IsTutorialDone) {
				AssetCacheSizeResponseParam c = APIParamBuilder.MakeResponseParam<AssetCacheSizeResponseParam>(API.ASSET_CACHE_SIZE);
				c.Unpack(a);
			}
		}
		this.m_IsBusy = false;
	}

	public HTTPPacket FetchTutorialGachaResult() {
		System.Collections.IDictionary a = MasterData.Utility.NewDictionary;
		a[API.GASHA_FIRST.ToString().ToLower()] = MasterData.Utility.NewDictionary;
		HTTPPacket d = HTTP.Request(a, null, null, false);
		d.urlOverride = GlobalSettings.SERVER_URL + "v1/init/exec";
		return d;
	}

	public int RequestPuzzleSave(ApiData.QUEST_RESTORATION_STATE status, PuzzleSaveData data = null) {
		this.m_IsBusy = true;
		API a = API.PUZZLE_SAVE;
		PuzzleSaveRequestParam b = APIParamBuilder.MakeRequestParam<PuzzleSaveRequestParam>(a);
		b.status = (int)status;
		if (data != null) {
			System.Collections.IDictionary c = MasterData.Utility.NewDictionary;
			c["PUZZLE_SAVE_DATA".ToLower()] = data.Pack();
			b.data = MiniJSON.Json.Serialize(c);
		}
		System.Collections.IDictionary e = MasterData.Utility.NewDictionary;
		e[a.ToString().ToLower()] = b.Pack();
		return HTTP.Request(e, null, new OnHTTPRequestEvent(this.OnPuzzleSaveResponse), true).packetNumber;
	}

	public int RequestClearPuzzleSave() {
		this.m_IsBusy = true;
		API a = API.PUZZLE_SAVE;
		PuzzleSaveRequestParam b = APIParamBuilder.MakeRequestParam<PuzzleSaveRequestParam>(a);
		b.status = 0;
		b.data = string.Empty;
		StaticMonoBehaviour<UserDataManager>.instance.Proxy.IsRestorationData = false;
		StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleLoad.status = b.status;
		StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleLoad.data = b.data;
		System.Collections.IDictionary c = MasterData.Utility.NewDictionary;
		c[a.ToString().ToLower()] = b.Pack();
		return HTTP.Request(c, null, new OnHTTPRequestEvent(this.OnPuzzleSaveResponse), false).packetNumber;
	}

	private void OnPuzzleSaveResponse(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet) {
		this.m_IsBusy = false;
	}

	public int FetchPuzzleLoad() {
		this.m_IsBusy = true;
		API a = API.PUZZLE_LOAD;
		System.Collections.IDictionary b = MasterData.Utility.NewDictionary;
		b[a.ToString().ToLower()] = MasterData.Utility.NewDictionary;
		return HTTP.Request(b, null, new OnHTTPRequestEvent(this.OnPuzzleLoadResponse), false).packetNumber;
	}

	private void OnPuzzleLoadResponse(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet) {
		API a = API.PUZZLE_LOAD;
		if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE) {
			string b = (string)packet.response;
			PuzzleLoadResponseParam c = APIParamBuilder.MakeResponseParam<PuzzleLoadResponseParam>(a);
			c.Unpack(b);
		}
		this.m_IsBusy = false;
	}

	public HTTPPacket VersionCheck() {
		System.Collections.IDictionary a = MasterData.Utility.NewDictionary;
		a[API.VERSION_CHECK.ToString().ToLower()] = MasterData.Utility.NewDictionary;
		HTTPPacket d = HTTP.Request(a, null, null, false);
		d.urlOverride = GlobalSettings.SERVER_URL + "v1/init/exec";
		return d;
	}

	public bool VersionUp {
		get;
		set;
	}

	public int PuzzleStaminaRecovery() {
		this.m_IsBusy = true;
		API a = API.PUZZLE_STAMINA_RECOVERY;
		System.Collections.IDictionary b = MasterData.Utility.NewDictionary;
		b[a.ToString().ToLower()] = MasterData.Utility.NewDictionary;
		return HTTP.Request(b, null, new OnHTTPRequestEvent(this.OnStaminaRecoveryResponse), false).packetNumber;
	}

	private void OnStaminaRecoveryResponse(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet) {
		this.m_IsBusy = false;
	}

	public bool IsEventOutdated(int eventId, bool infoIncluded = false) {
		if (eventId <= 0) {
			return true;
		}
		if (!this.IsEventExists()) {
			return true;
		}
		object a = this.GetApiData(ApiDataEnum.EVENT_INFO);
		ApiData.EventInfo b = ((System.Collections.Generic.List<ApiData.EventInfo>)a)[0];
		if (eventId != b.id) {
			return true;
		}
		System.DateTime c = System.DateTime.Now;
		string d = infoIncluded ? b.info_end : b.to_date;
		System.DateTime e = System.DateTime.ParseExact(d, "yyyy-MM-dd HH:mm:ss", null);
		return System.DateTime.Compare(c, e) >= 0;
	}

	public bool IsEventExists() {
		object a = this.GetApiData(ApiDataEnum.EVENT_INFO);
		if (a == null) {
			return false;
		}
		int b = ((System.Collections.Generic.List<ApiData.EventInfo>)a).Count;
		if (b <= 0) {
			return false;
		}
		return true;
	}

	protected override void Start() {
	}

	public void UpdateApiData(ApiDataEnum type, object data) {
		this.m_ApiDataDict[type] = data;
	}

	public object GetApiData(ApiDataEnum type) {
		if (this.m_ApiDataDict.ContainsKey(type)) {
			return this.m_ApiDataDict[type];
		}
		return null;
	}

	public void ClearAll() {
		this.m_ApiDataDict.Clear();
		this.m_ApiDataDict = new System.Collections.Generic.Dictionary<ApiDataEnum, object>();
	}

	public bool IsBusy {
		get {
			return this.m_IsBusy;
		}
	}
}
