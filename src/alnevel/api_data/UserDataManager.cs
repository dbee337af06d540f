/*
 * Keeps the player's data in one dictionary keyed by UserDataType, saves chosen entries to
 * PlayerPrefs as JSON, and wraps the game's server API calls. Nearly every request method builds a
 * dictionary whose keys are lowercased API enum names and whose values are packed parameters or
 * MasterData.Utility.NewDictionary. It sends that dictionary through HTTP.Request with a callback,
 * and when several APIs share one request, the callback unpacks each part from the same response
 * string. A shared busy flag is raised by most request methods and lowered by their callbacks, and
 * coroutines poll either that flag or the returned HTTPPacket. Login picks user creation or a
 * user-info fetch and repeats until success or a forced stop. Data transfer wipes local state and
 * restarts from the start scene.
 */
using System.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reached through the static instance from StaticMonoBehaviour; the code below calls it as
/// UserDataManager.instance, StaticMonoBehaviour&lt;UserDataManager&gt;.instance or plain instance,
/// all the same object.
/// </summary>
public class UserDataManager : StaticMonoBehaviour<UserDataManager>
{
    /// <summary>
    /// Created in Awake and again in Reset from the current dictionary; SetProxy can replace it
    /// with any instance until the next Reset.
    /// </summary>
    public UserDataProxy Proxy { get; private set; }
    /// <summary>
    /// Set only by CacheUserInfo from the INFO entry and cleared by ClearCacheUserInfo; later
    /// changes to the INFO entry do not update it until CacheUserInfo runs again.
    /// </summary>
    public ApiData.UserInfo CachedUserInfo { get; private set; }
    /// <summary>
    /// Holds one object per UserDataType, each of whatever runtime type was stored; readers below
    /// cast on access, so a mismatched type shows up as InvalidCastException. Reset swaps in a new
    /// dictionary instead of clearing this one.
    /// </summary>
    private Dictionary<UserDataType, object> m_UserDataDict = new Dictionary<UserDataType, object>();

    public int followerCount = 0;

    #region HTTP Call
    /// <summary>
    /// Backing store for the shared request flag; being protected, subclasses can write it directly
    /// and skip the error log in m_IsBusy.
    /// </summary>
    protected bool _isBusy = false;
    /// <summary>
    /// Raising the flag while it is already raised logs an error but still goes ahead, so
    /// overlapping requests are reported, not blocked; lowering it never logs. Request methods set
    /// it true and their callbacks set it false.
    /// </summary>
    private bool m_IsBusy { get { return _isBusy; } set { if (value == true && _isBusy == true) Debug.LogError("Request is Busy"); _isBusy = value; } }
    /// <summary>
    /// Read-only view polled by OpLoginUser, RequestUserItems and RequestCharacterPieceAll, and
    /// available to outside callers that need to wait for the current request.
    /// </summary>
    public bool IsBusy { get { return m_IsBusy; } }
	
	/// <summary>
	/// Replaced with a new instance in Reset, so a TutorialHandler obtained from TutorialSystem
	/// before a reset still points at the old handler.
	/// </summary>
	private TutorialHandler m_Tutorial;
	public TutorialHandler TutorialSystem {get{return m_Tutorial;}}
	
    /// <summary>
    /// Loads the saved tutorial state into the dictionary before the proxy is built from that same
    /// dictionary instance; base.Awake runs last and its result is returned unchanged.
    /// </summary>
    protected override bool Awake()
    {
        LoadUserData(UserDataType.SCENE_TUTORIAL_STATE, new SceneTutorialState());
		m_Tutorial = new TutorialHandler();
        Proxy = new UserDataProxy(m_UserDataDict);
        return base.Awake();
    }
    #endregion

    #region Loading/Saving
    /// <summary>
    /// Reads the JSON saved under the enum name, falling back to the JSON of defaultData when
    /// nothing is saved, and deserializes it into a new object of defaultData's runtime type that
    /// replaces the dictionary entry. A null default is refused with an error log, because its
    /// runtime type is what drives deserialization.
    /// </summary>
    public void LoadUserData(UserDataType type, object defaultData)
    {
        if (defaultData == null)
        {
            Debug.LogError("defaultData に null を指定することはできません");
            return;
        }
        Type dataType = defaultData.GetType();
        // Example: on first launch SCENE_TUTORIAL_STATE has no saved key, so the default is
        // serialized and read straight back, and the dictionary receives a fresh copy, not the
        // caller's object.
        string str = PlayerPrefs.GetString(type.ToString(), JsonUtility.ToJson(defaultData));
        object obj = JsonUtility.FromJson(str, dataType);
        UpdateUserData(type, obj);
    }

    /// <summary>
    /// Writes the current entry under the same enum-name key that LoadUserData reads and flushes
    /// PlayerPrefs; a type with no entry is skipped without any log.
    /// </summary>
    public void SaveUserData(UserDataType type)
    {
        if (m_UserDataDict.ContainsKey(type) == true)
        {
            PlayerPrefs.SetString(type.ToString(), JsonUtility.ToJson(m_UserDataDict[type]));
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Adds or overwrites the entry with no type or null check, unlike LoadUserData.
    /// </summary>
    public void UpdateUserData(UserDataType type, object data)
    {
        m_UserDataDict[type] = data;
    }
    #endregion

    #region UserInfo
    /// <summary>
    /// Throws KeyNotFoundException if no INFO entry has been stored yet, and InvalidCastException
    /// if that entry is not an ApiData.UserInfo.
    /// </summary>
    public void CacheUserInfo() { CachedUserInfo = (ApiData.UserInfo)m_UserDataDict[UserDataType.INFO]; }
    public void ClearCacheUserInfo() { CachedUserInfo = null; }
    #endregion

    #region Since Suikaden2 v2
    /// <summary>
    /// Runs the login sequence as a coroutine on this component; OnInitDone and NecessityConnection
    /// call it again to continue after creation or to retry.
    /// </summary>
    public void LoginUser()
    {
        StartCoroutine(OpLoginUser());
    }

    /// <summary>
    /// Waits, one frame at a time, until no request holds the busy flag. It then sends the
    /// user-info fetch if a user already exists, or user creation if not, and hands the packet to
    /// NecessityConnection.
    /// </summary>
    private IEnumerator OpLoginUser()
    {
        //初期化を考慮し、HTTPCallコンポーネントでなくUserDataManagerのBusy状態を参照する。
        while(UserDataManager.instance.IsBusy) yield return null;

        HTTPPacket packet;
        if (CryptographicProtection.IsUserCreated())
        {
            packet = FetchUserInfo();
        }
        else
        {
            packet = InitUser();
        }
        // Watching happens in a separate coroutine, so this one ends at once and retries are
        // driven from NecessityConnection.
        StartCoroutine( NecessityConnection(packet) );
        yield break;
    }
    
	/// <summary>
	/// Polls the packet once per second until it is no longer busy, then waits for the end of the
	/// frame before judging it. Success or a forced stop ends the sequence; any other outcome
	/// starts a whole new LoginUser, which again chooses creation or fetch, with no limit on
	/// attempts.
	/// </summary>
	private IEnumerator NecessityConnection(HTTPPacket packet)
    {
		while( packet.isBusy )yield return new WaitForSeconds(1f);
		yield return new WaitForEndOfFrame();
		
		if(packet.isSucceeded)yield break;
		if(packet.isForced)yield break;//リトライ禁止なら抜ける

        LoginUser();
    }

    /// <summary>
    /// Asks the user to confirm that their data moved to another device, and on confirmation wipes
    /// local identity, caches, API data and PlayerPrefs before loading the start scene. Returns
    /// false without a popup in the Splash and WWTest_Scene scenes, and true once the popup has
    /// been requested.
    /// </summary>
    public bool DeleteUseCacheAndGoToTitleScene()
    {
        if (gameObject.scene.name == "Splash") return false;
        if (gameObject.scene.name == "WWTest_Scene") return false;

        // The {0} placeholder receives the id found below; if both lookups fail, string.Format
        // inserts an empty string for a null id.
        var message = "他端末にデータを引き継ぎました\nお心あたりのない方は<color=purple>【ID:{0}】</color>を\nメモしてお問い合わせください";
        string id = CryptographicProtection.GetCryptId();

        // When the local id is null or empty, falls back to crypted_user_id from the stored
        // TRANSFER_DO response; if that response is absent as well, id stays null or empty.
        if (string.IsNullOrEmpty(id))
        {
            var obj = ApiDataManager.instance.GetApiData(ApiDataEnum.TRANSFER_DO);
            if (obj != null)
            {
                id = ((ApiData.TransferDo)obj).crypted_user_id;
            }
        }

        message = string.Format(message, id);

        Helper.ShowPopupCommon("データ引き継ぎ",
            message,
            () => {
                // Runs only when the popup's action fires. PlayerPrefs.DeleteAll also removes
                // every entry written by SaveUserData, and Reset then rebuilds the dictionary,
                // tutorial handler and proxy, so in-memory state is empty too before the scene
                // change.
                CryptographicProtection.DeleteUUIdKey();
                CryptographicProtection.DeleteUser();
                Caching.ClearCache();
                ApiDataManager.instance.ClearAll();
                PlayerPrefs.DeleteAll();
                Reset();
                SceneDirector.instance.NextScene(Scenes.START);
            });

        return true;
    }
    #endregion


    #region API Connectors
    /// <summary>インスタンスの状態をリセットする。
    /// 2017-03-22 引き継ぎ時のリセットで使用する。
    /// </summary>
    public void Reset()
    {
        // A new dictionary rather than Clear, so code still holding the old dictionary keeps its
        // old contents; entries loaded in Awake, such as SCENE_TUTORIAL_STATE, are not loaded
        // again here.
        m_UserDataDict = new Dictionary<UserDataType, object>();
        m_Tutorial = new TutorialHandler();
        // Rebuilt so that the proxy is constructed from the new dictionary instead of the
        // discarded one.
        Proxy = new UserDataProxy(m_UserDataDict);
        // Lowered directly so the next request can start, even if a callback from a request sent
        // before the reset has not run yet.
        m_IsBusy = false;
    }

    /// <summary>
    /// Replaces only the proxy; m_UserDataDict and the tutorial handler stay as they are, and a
    /// later Reset replaces this proxy again.
    /// </summary>
    public void SetProxy(UserDataProxy udp)
    {
        Proxy = udp;
    }

    /// <summary>
    /// Creates the account on the server with chara_id fixed at 24; OnInitDone unpacks the reply
    /// and starts LoginUser again.
    /// </summary>
    private HTTPPacket InitUser()
    {
        m_IsBusy = true;
        var param = APIParamBuilder.MakeRequestParam<UserInitRequestParam>(API.USER_INIT);
        param.chara_id = 24;
        // The request key is the enum name in lower case, so API.USER_INIT is sent as "user_init";
        // every request below builds its keys the same way.
        return HTTP.Request(
            new Dictionary<string, object>() {
                { API.USER_INIT.ToString().ToLower(), param.Pack() }
            },
            null,
            OnInitDone
        );
    }

    /// <summary>
    /// Requests USER_INFO, with the empty dictionary as its parameter value. OnUserInfoFetch also
    /// asks StatusHandler to update with STATUS.ALL.
    /// </summary>
    public HTTPPacket FetchUserInfo()
    {
        m_IsBusy = true;
        return HTTP.Request(
            new Dictionary<string, object>() {
                { API.USER_INFO.ToString().ToLower(), MasterData.Utility.NewDictionary}
            },
            null,
            OnUserInfoFetch
            );
    }

    /// <summary>
    /// Sends the rename and a USER_INFO fetch in one request, so the reply already carries the
    /// updated profile for OnUserInfoFetch. It does not raise the busy flag, though the callback
    /// lowers it.
    /// </summary>
    public HTTPPacket UpdateUserInfo(string name)
    {
        var param = APIParamBuilder.MakeRequestParam<UserInfoUpdateRequestParam>(API.USER_INFO_UPDATE);
        param.name = name;
        return HTTP.Request(
            new Dictionary<string, object>() {
                { API.USER_INFO_UPDATE.ToString().ToLower(), param.Pack()},
                { API.USER_INFO.ToString().ToLower(), MasterData.Utility.NewDictionary}
            },
            null,
            OnUserInfoFetch,
            false
        );
    }
    
    /// <summary>
    /// Sends the current party from the proxy as four ids in the order front, support, bottom, top,
    /// and refetches CHARACTER_SET in the same request so the callback receives the saved
    /// arrangement. It does not raise the busy flag.
    /// </summary>
    public HTTPPacket UpdatePartyChracter()
    {
        var param = APIParamBuilder.MakeRequestParam<CharacterSetUpdateRequestParam>(API.CHARACTER_SET_UPDATE);
        var charaList = new List<int>();
        var userParty = UserDataManager.instance.Proxy.UserPartyChara;
        charaList.Add(userParty.front_chara_id);
        charaList.Add(userParty.support_chara_id);
        charaList.Add(userParty.bottom_chara_id);
        charaList.Add(userParty.top_chara_id);
        param.chara_id_list = charaList;

        return HTTP.Request(
            new Dictionary<string, object>() {
                { API.CHARACTER_SET_UPDATE.ToString().ToLower(), param.Pack() },
                { API.CHARACTER_SET.ToString().ToLower(), MasterData.Utility.NewDictionary }
            },
            null,
            OnUserCharacterSetFetch
             );
    }

    /// <summary>パーティーDATA更新</summary>
    public HTTPPacket UpdatePartyChracter(int deckId, List<int> charaIdList)
    {
        // Sends a caller-built id list in the given order with deckId as the type field, again
        // with a CHARACTER_SET refetch in the same request.
        var param = APIParamBuilder.MakeRequestParam<CharacterSetUpdateRequestParam>(API.CHARACTER_SET_UPDATE);

        param.chara_id_list = charaIdList;
        param.type = deckId;

        return HTTP.Request(
            new Dictionary<string, object>() {
                { API.CHARACTER_SET_UPDATE.ToString().ToLower(), param.Pack() },
                { API.CHARACTER_SET.ToString().ToLower(), MasterData.Utility.NewDictionary }
            },
            null,
            OnUserCharacterSetFetch
             );
    }

    /// <summary>
    /// Fetches only CHARACTER_SET; the reply goes through OnUserCharacterSetFetch, the same
    /// callback used by both party-update overloads.
    /// </summary>
    public HTTPPacket FetchUserCharacterSet()
    {
        m_IsBusy = true;
        return HTTP.Request(
            new Dictionary<string, object>() {
                { API.CHARACTER_SET.ToString().ToLower(), MasterData.Utility.NewDictionary }
            },
            null,
            OnUserCharacterSetFetch
        );
    }

    /// <summary>
    /// Unpacks the CHARACTER_SET part of the response; the busy flag is lowered for every event,
    /// not only COMPLETE.
    /// </summary>
    private void OnUserCharacterSetFetch(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            string response = (string)packet.response;
            var resp = APIParamBuilder.MakeResponseParam<CharacterSetResponseParam>(API.CHARACTER_SET);
            resp.Unpack(response);
        }
        m_IsBusy = false;
    }

    /// <summary>
    /// Always requests CHARACTER_LIST and, unless skipCharaSet is true, also CHARACTER_SET in the
    /// same call; OnUserCharacterFetch attempts to unpack both parts either way.
    /// </summary>
    public HTTPPacket FetchUserCharacters(bool skipCharaSet = false)
    {
        m_IsBusy = true;
        //2017-03-21 所持アバター一覧API反映漏れで、他端末データ引継ぎケースで【探検の条件】系の脱出方法で変わらない現象不具合
        var dict = new Dictionary<string, object>();
        dict[API.CHARACTER_LIST.ToString().ToLower()] = MasterData.Utility.NewDictionary;
        if( skipCharaSet == false ) dict[API.CHARACTER_SET.ToString().ToLower()] = MasterData.Utility.NewDictionary;
        return HTTP.Request( dict, null, OnUserCharacterFetch );
    }

    /// <summary>新規データ取得まで待機する。無限ループの危険性が多分に負うので取扱注意</summary>
    public IEnumerator FetchUserCharacterFinish( System.Action cbForced = null )
    {
        var packet = UserDataManager.instance.FetchUserCharacters();
        // Loops until a packet succeeds. Each packet is waited out in one-second steps plus one
        // end-of-frame wait; a forced packet calls cbForced and ends the coroutine, and any other
        // failure sends a new request at once.
        while(!packet.isSucceeded){
            while(packet.isBusy) yield return new WaitForSeconds(1f);
            yield return new WaitForEndOfFrame();
            if( packet.isForced ){
                if( cbForced != null ) cbForced();
                yield break;
            }
            // Example: the first packet fails without force, so a second FetchUserCharacters is
            // sent and the loop checks it; if that one succeeds, the loop ends and cbForced is
            // never called.
            if(!packet.isSucceeded)packet = UserDataManager.instance.FetchUserCharacters();
        }
        yield break;
    }

    /// <summary>
    /// On COMPLETE, unpacks the creation reply and calls LoginUser before lowering the flag. The
    /// new login coroutine therefore sees IsBusy still true on its first step, yields one frame,
    /// and then proceeds with the flag cleared.
    /// </summary>
    private void OnInitDone(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            string response = (string)packet.response;
            var initResp = APIParamBuilder.MakeResponseParam<UserInitResponseParam>(API.USER_INIT);
            initResp.Unpack(response);
            LoginUser();
        }
        m_IsBusy = false;
    }

    /// <summary>
    /// After unpacking USER_INFO, tells StatusHandler to update everything; for events other than
    /// COMPLETE, both steps are skipped but the flag is still lowered.
    /// </summary>
    private void OnUserInfoFetch(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            string response = (string)packet.response;
            var userInfoResp = APIParamBuilder.MakeResponseParam<UserInfoResponseParam>(API.USER_INFO);
            userInfoResp.Unpack(response);

            StaticMonoBehaviour<StatusHandler>.instance.UpdateStatus(StatusHandler.STATUS.ALL);
        }
        m_IsBusy = false;
    }

    /// <summary>
    /// Unpacks CHARACTER_LIST and then CHARACTER_SET from the same response string;
    /// FetchUserCharacters and RequestChangeViewCharacterEvolution both send their replies here.
    /// </summary>
    private void OnUserCharacterFetch(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;

            //アバター一覧
            var charaListResponse = APIParamBuilder.MakeResponseParam<CharacterListResponseParam>(API.CHARACTER_LIST);
            charaListResponse.Unpack(response);

            //アバター配置データ
            var charaSetResponse = APIParamBuilder.MakeResponseParam<CharacterSetResponseParam>(API.CHARACTER_SET);
            charaSetResponse.Unpack(response);
        }
        m_IsBusy = false;
    }

    /// <summary>
    /// Sends the evolution change together with a CHARACTER_LIST refetch, so OnUserCharacterFetch
    /// can refresh the list in the same round trip; the busy flag is not raised here.
    /// </summary>
    public HTTPPacket RequestChangeViewCharacterEvolution(int chara_id)
    {
        //PNのためにはavatarList取得API必要。2016-10-20
        var param = APIParamBuilder.MakeRequestParam<CharacterEvolutionChangeRequestParam>(API.CHARACTER_EVOLUTION_CHANGE);
        param.chara_id = chara_id;

        return HTTP.Request(
            new Dictionary<string, object>() {
                { API.CHARACTER_EVOLUTION_CHANGE.ToString().ToLower(), param.Pack() },
                { API.CHARACTER_LIST.ToString().ToLower(), MasterData.Utility.NewDictionary }
            },
            null,
            OnUserCharacterFetch
            );
    }

    /// <summary>
    /// Batches the gacha list with MASTER_NEWS under one request; SetListGacha unpacks both.
    /// </summary>
    public HTTPPacket RequestListGacha()
    {
        m_IsBusy = true;
        return HTTP.Request(
            new Dictionary<string, object>() {
                { API.GASHA_LIST.ToString().ToLower(), MasterData.Utility.NewDictionary },
                { API.MASTER_NEWS.ToString().ToLower(), MasterData.Utility.NewDictionary }
            },
            null,
            SetListGacha
        );
    }

    /// <summary>
    /// Unpacks GASHA_LIST and then MASTER_NEWS from the same response string, and lowers the flag
    /// on any event.
    /// </summary>
    public void SetListGacha(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            string response = (string)packet.response;
            var listGachaResp = APIParamBuilder.MakeResponseParam<GashaListResponseParam>(API.GASHA_LIST);
            listGachaResp.Unpack(response);

            var masterNewsResponse = APIParamBuilder.MakeResponseParam<MasterNewsResponseParam>(API.MASTER_NEWS);
            masterNewsResponse.Unpack(response);
        }
        m_IsBusy = false;
    }

    /// <summary>
    /// Starts a gacha draw for the given id and returns only the packet number; a caller can check
    /// the outcome with HTTP.PacketSuccession, as RequestUserItems does.
    /// </summary>
    public int RequestExecGacha(string id_gacha)
    {
        m_IsBusy = true;

        var gachaDoParam = APIParamBuilder.MakeRequestParam<GashaDoRequestParam>(API.GASHA_DO);
        gachaDoParam.gasha_id = id_gacha;

        return HTTP.Request(
            new Dictionary<string, object>() {
                { API.GASHA_DO.ToString().ToLower(), gachaDoParam.Pack() }
            },
            null,
            SetResultGacha,
            true
             ).packetNumber;
    }

    /// <summary>
    /// Unpacks the GASHA_DO result on COMPLETE and lowers the flag on any event.
    /// </summary>
    public void SetResultGacha(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            string response = (string)packet.response;
            var gachaDoResp = APIParamBuilder.MakeResponseParam<GashaDoResponseParam>(API.GASHA_DO);
            gachaDoResp.Unpack(response);
        }
        m_IsBusy = false;
    }

    /// <summary>
    /// Fetches the diamond purchase list with empty parameters and returns the packet number.
    /// </summary>
    public int RequestListBuyDiamond()
    {
        m_IsBusy = true;
        return HTTP.Request(
            new Dictionary<string, object>() {
                { API.PAYMENT_LIST_DIAMOND.ToString().ToLower(), MasterData.Utility.NewDictionary }
            },
            null,
            SetListBuyDiamond
             ).packetNumber;
    }

    /// <summary>
    /// Unpacks PAYMENT_LIST_DIAMOND on COMPLETE and lowers the flag on any event.
    /// </summary>
    public void SetListBuyDiamond(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            string response = (string)packet.response;
            var paymentListDiamondResp = APIParamBuilder.MakeResponseParam<PaymentListDiamondResponseParam>(API.PAYMENT_LIST_DIAMOND);
            paymentListDiamondResp.Unpack(response);
        }
        m_IsBusy = false;
    }

    /// <summary>
    /// Fetches the purchase history with empty parameters and returns the packet number.
    /// </summary>
    public int RequestListBuyDiamondHistory()
    {
        m_IsBusy = true;
        return HTTP.Request(
            new Dictionary<string, object>() {
                { API.PAYMENT_HISTORY.ToString().ToLower(), MasterData.Utility.NewDictionary }
            },
            null,
            SetListBuyDiamondHistory
             ).packetNumber;
    }

    public void SetListBuyDiamondHistory(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            string response = (string)packet.response;
            var paymentHistoryResp = APIParamBuilder.MakeResponseParam<PaymentHistoryResponseParam>(API.PAYMENT_HISTORY);
            paymentHistoryResp.Unpack(response);
        }
        m_IsBusy = false;
    }

    /// <summary>
    /// Sends payment_id as the receipt together with the signature to PAYMENT_GOOGLE; the signature
    /// defaults to an empty string.
    /// </summary>
    public HTTPPacket RequestExecBuy(string payment_id, string signature = "")
    {
        m_IsBusy = true;

        var paymentGoogleParam = APIParamBuilder.MakeRequestParam<PaymentGoogleRequestParam>(API.PAYMENT_GOOGLE);
        paymentGoogleParam.receipt = payment_id;
        paymentGoogleParam.signature = signature;

        return HTTP.Request(
            new Dictionary<string, object>() {
                { API.PAYMENT_GOOGLE.ToString().ToLower(), paymentGoogleParam.Pack() },
            },
            null,
            SetResultBuy
             );
    }

    /// <summary>
    /// Lowers the busy flag only for COMPLETE, unlike most callbacks here; on any other event
    /// IsBusy stays true until another callback or Reset lowers it.
    /// </summary>
    public void SetResultBuy(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            //ダイヤの量は決済APIから取ってくるので更新は不要
            m_IsBusy = false;
        }
    }

    /// <summary>
    /// Fetches the coin exchange list with empty parameters and returns the packet number.
    /// </summary>
    public int RequestListExchangeCoin()
    {
        m_IsBusy = true;
        return HTTP.Request(
            new Dictionary<string, object>() {
                { API.PAYMENT_LIST_COIN.ToString().ToLower(), MasterData.Utility.NewDictionary }
            },
            null,
            SetListExchangeCoin
             ).packetNumber;
    }

    /// <summary>
    /// Unpacks PAYMENT_LIST_COIN on COMPLETE and lowers the flag on any event.
    /// </summary>
    public void SetListExchangeCoin(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            string response = (string)packet.response;
            var paymentListCoinResp = APIParamBuilder.MakeResponseParam<PaymentListCoinResponseParam>(API.PAYMENT_LIST_COIN);
            paymentListCoinResp.Unpack(response);
        }
        m_IsBusy = false;
    }

    public int RequestExecExchangeByDiamond(string id)
    {
        m_IsBusy = true;

        var paymentCoinParam = APIParamBuilder.MakeRequestParam<PaymentCoinRequestParam>(API.PAYMENT_COIN);
        // int.Parse turns "12" into receipt 12; a string that is not an integer or is outside int
        // range throws FormatException or OverflowException before the request is sent.
        paymentCoinParam.receipt = int.Parse(id);

        return HTTP.Request(
            new Dictionary<string, object>() {
                { API.PAYMENT_COIN.ToString().ToLower(), paymentCoinParam.Pack() },
            },
            null,
            SetResultExchangeByDiamond
             ).packetNumber;
    }

    /// <summary>
    /// Nothing is unpacked, and the flag is lowered on every event.
    /// </summary>
    public void SetResultExchangeByDiamond(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            //所持ダイヤの量は記録しておくので更新は不要
        }
        m_IsBusy = false;
    }
	
	/// <summary>
	/// Fetches the heart exchange list with empty parameters and returns the packet number.
	/// </summary>
	public int RequestListExchangeHeart()
    {
        m_IsBusy = true;
        return HTTP.Request(
            new Dictionary<string, object>() {
                { API.PAYMENT_LIST_HEART.ToString().ToLower(), MasterData.Utility.NewDictionary }
            },
            null,
            SetListExchangeHeart
             ).packetNumber;
    }

    /// <summary>
    /// Unpacks PAYMENT_LIST_HEART on COMPLETE and lowers the flag on any event.
    /// </summary>
    public void SetListExchangeHeart(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            string response = (string)packet.response;
            var api = APIParamBuilder.MakeResponseParam<PaymentListHeartResponseParam>(API.PAYMENT_LIST_HEART);
            api.Unpack(response);
        }
        m_IsBusy = false;
    }

    /// <summary>
    /// Unpacks nothing and lowers the busy flag only on COMPLETE.
    /// </summary>
    public void SetResultChangeViewCharacterEvolution(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            m_IsBusy = false;
        }
    }

    /// <summary>
    /// Batches five APIs in one request: user news, login bonus, mission reward, mission info, and
    /// the present list from offset 0 with limit 500. OnNewsFetch unpacks all five from a single
    /// response.
    /// </summary>
    public int FetchNews()
    {
        m_IsBusy = true;
        var dict = new Dictionary<string, object>();
        dict[API.USER_NEWS.ToString().ToLower()] = MasterData.Utility.NewDictionary;
        dict[API.LOGIN_BONUS.ToString().ToLower()] = MasterData.Utility.NewDictionary;
        dict[API.MISSION_REWARD.ToString().ToLower()] = MasterData.Utility.NewDictionary;
        dict[API.MISSION_INFO.ToString().ToLower()] = MasterData.Utility.NewDictionary;
        API api = API.PRESENT_LIST;
        var param = APIParamBuilder.MakeRequestParam<PresentListRequestParam>(api);
        param.offset = 0;
        param.limit = 500;
        dict[api.ToString().ToLower()] = param.Pack();

        return HTTP.Request( dict, null, OnNewsFetch ).packetNumber;
    }

    /// <summary>
    /// Each MakeResponseParam call is made for the same API that FetchNews used as a key, and the
    /// parts are unpacked in request order.
    /// </summary>
    private void OnNewsFetch(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            string response = (string)packet.response;
            var resUserNews = APIParamBuilder.MakeResponseParam<UserNewsResponseParam>(API.USER_NEWS);
            resUserNews.Unpack(response);

            var resLoginBonus = APIParamBuilder.MakeResponseParam<LoginBonusResponseParam>(API.LOGIN_BONUS);
            resLoginBonus.Unpack(response);

            var resMissionReward = APIParamBuilder.MakeResponseParam<MissionRewardResponseParam>(API.MISSION_REWARD);
            resMissionReward.Unpack(response);

            var resMissionInfo = APIParamBuilder.MakeResponseParam<MissionInfoResponseParam>(API.MISSION_INFO);
            resMissionInfo.Unpack(response);

            var responsePresentList = APIParamBuilder.MakeResponseParam<PresentListResponseParam>(API.PRESENT_LIST);
            responsePresentList.Unpack(response);
        }
        m_IsBusy = false;
    }

    /// <summary>
    /// Batches the quest list with the character set and character list; OnSecondary unpacks the
    /// three in that order.
    /// </summary>
    public int FetchSecondary()
    {
        m_IsBusy = true;
        var dict = new Dictionary<string, object>();
        dict[API.QUEST_LIST.ToString().ToLower()] = MasterData.Utility.NewDictionary;
        dict[API.CHARACTER_SET.ToString().ToLower()] = MasterData.Utility.NewDictionary;
        dict[API.CHARACTER_LIST.ToString().ToLower()] = MasterData.Utility.NewDictionary;
        return HTTP.Request(dict, null, OnSecondary).packetNumber;
    }

    /// <summary>
    /// Unpacks QUEST_LIST, CHARACTER_SET and CHARACTER_LIST from one response on COMPLETE, and
    /// lowers the flag on any event.
    /// </summary>
    private void OnSecondary(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            string response = (string)packet.response;
            var resQuestList = APIParamBuilder.MakeResponseParam<QuestListResponseParam>(API.QUEST_LIST);
            resQuestList.Unpack(response);

            var resCharacterSet = APIParamBuilder.MakeResponseParam<CharacterSetResponseParam>(API.CHARACTER_SET);
            resCharacterSet.Unpack(response);

            var resCharacterList = APIParamBuilder.MakeResponseParam<CharacterListResponseParam>(API.CHARACTER_LIST);
            resCharacterList.Unpack(response);
        }
        m_IsBusy = false;
    }

    /// <summary>
    /// isGetReceivedPresents picks the API, parameter type and callback together: true uses
    /// PRESENT_RECEIVED_LIST with SetPresentReceivedDataList, false uses PRESENT_LIST with
    /// SetPresentDataList. Offset and limit are passed through unchanged.
    /// </summary>
    public int RequestPresentDataList(int offset, int limit, bool isGetReceivedPresents)
    {
        m_IsBusy = true;
        API api;
        // Both parameter types are held as RequestPack, so one Pack call below serves either
        // branch.
        RequestPack param;
        OnHTTPRequestEvent onHTTPRequestEvent;

        if (isGetReceivedPresents)
        {
            api = API.PRESENT_RECEIVED_LIST;
            var pram = APIParamBuilder.MakeRequestParam<PresentReceivedListRequestParam>(api);
            pram.offset = offset;
            pram.limit = limit;
            param = pram;
            onHTTPRequestEvent = SetPresentReceivedDataList;
        }
        else
        {
            api = API.PRESENT_LIST;
            var pram = APIParamBuilder.MakeRequestParam<PresentListRequestParam>(api);
            pram.offset = offset;
            pram.limit = limit;
            param = pram;
            onHTTPRequestEvent = SetPresentDataList;
        }

        return HTTP.Request(
            new Dictionary<string, object>() {
                { api.ToString().ToLower(), param.Pack() }
            },
            null,
            onHTTPRequestEvent
            ).packetNumber;
    }

    /// <summary>
    /// Claims one present by id and kind; SetReceiveOnePresent unpacks the PRESENT_RECEIVE reply.
    /// </summary>
    public int RequestReceiveOnePresent(int presentID, int kind)
    {
        m_IsBusy = true;

        var param = APIParamBuilder.MakeRequestParam<PresentReceiveRequestParam>(API.PRESENT_RECEIVE);
        param.id = presentID;
        param.kind = kind;

        return HTTP.Request(
            new Dictionary<string, object>() {
                { API.PRESENT_RECEIVE.ToString().ToLower(), param.Pack() }
            },
            null,
            SetReceiveOnePresent
            ).packetNumber;
    }

    /// <summary>
    /// Claims all presents with empty parameters; SetReceiveAllPresent unpacks the reply.
    /// </summary>
    public int RequestReceiveAllPresent()
    {
        m_IsBusy = true;

        return HTTP.Request(new Dictionary<string, object>() { { API.PRESENT_RECEIVE_ALL.ToString().ToLower(), MasterData.Utility.NewDictionary } }, null, SetReceiveAllPresent).packetNumber;
    }

    /// <summary>
    /// Passes done straight into the MISSION_INFO parameters; SetMissionList unpacks the same
    /// response type that OnNewsFetch uses for this API.
    /// </summary>
    public int RequestMissionList(int done)
    {
        m_IsBusy = true;

        API api = API.MISSION_INFO;
        var param = APIParamBuilder.MakeRequestParam<MissionInfoRequestParam>(api);
        OnHTTPRequestEvent onHTTPRequestEvent = SetMissionList;

        param.done = done;

        return HTTP.Request(
            new Dictionary<string, object>() {
                { api.ToString().ToLower(), param.Pack() }
            },
            null,
            onHTTPRequestEvent
            ).packetNumber;
    }

    private void SetPresentDataList(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;
            var resp = APIParamBuilder.MakeResponseParam<PresentListResponseParam>(API.PRESENT_LIST);
            resp.Unpack(response);
        }
        m_IsBusy = false;
    }

    private void SetPresentReceivedDataList(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;
            var resp = APIParamBuilder.MakeResponseParam<PresentReceivedListResponseParam>(API.PRESENT_RECEIVED_LIST);
            resp.Unpack(response);
        }
        m_IsBusy = false;
    }

    private void SetReceiveOnePresent(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;
            var resp = APIParamBuilder.MakeResponseParam<PresentReceiveResponseParam>(API.PRESENT_RECEIVE);
            resp.Unpack(response);
        }
        m_IsBusy = false;
    }

    private void SetReceiveAllPresent(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;
            var resp = APIParamBuilder.MakeResponseParam<PresentReceiveAllResponseParam>(API.PRESENT_RECEIVE_ALL);
            resp.Unpack(response);
        }
        m_IsBusy = false;
    }

    private void SetMissionList(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;
            var resp = APIParamBuilder.MakeResponseParam<MissionInfoResponseParam>(API.MISSION_INFO);
            resp.Unpack(response);
        }
        m_IsBusy = false;
    }
    
    /// <summary>
    /// Defaults to 20 followers starting at offset 0.
    /// </summary>
    public int RequestListFollower()
    {
        return RequestListFollower(0,20);
    }

    public int RequestListFollower(int offset, int limit)
    {
        m_IsBusy = true;

        var param = APIParamBuilder.MakeRequestParam<FollowersListRequestParam>(API.FOLLOWERS_LIST);
        param.offset = offset;
        param.limit = limit;
        return HTTP.Request(
            new Dictionary<string, object>()
            {
                {API.FOLLOWERS_LIST.ToString().ToLower(),param.Pack()}
            },
            null,
            GetListFollowers
            ).packetNumber;
    }

    /// <summary>
    /// Unpacks FOLLOWERS_LIST on COMPLETE and lowers the flag on any event.
    /// </summary>
    public void GetListFollowers(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;
            var resp = APIParamBuilder.MakeResponseParam<FollowersListResponseParam>(API.FOLLOWERS_LIST);
            resp.Unpack(response);
        }
        m_IsBusy = false;
    }

    /// <summary>
    /// The search text goes in the name field, and limit and offset are sent as strings, so the
    /// defaults become "100" and "0".
    /// </summary>
    public int RequestSearchFriend(string id, int limit=100, int offset=0)
    {
        m_IsBusy = true;

        var param = APIParamBuilder.MakeRequestParam<FriendSearchRequestParam>(API.FRIEND_SEARCH);
        param.name = id;
        param.limit = limit.ToString();
        param.offset = offset.ToString();
        return HTTP.Request(
            new Dictionary<string, object>()
            {
                {API.FRIEND_SEARCH.ToString().ToLower(),param.Pack()}
            },
            null,
            GetSearchedFriend
            ).packetNumber;
    }

    public void GetSearchedFriend(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;
            var resp = APIParamBuilder.MakeResponseParam<FriendSearchResponseParam>(API.FRIEND_SEARCH);
            resp.Unpack(response);
        }
        m_IsBusy = false;
    }

    public int RequestAddFriend(int id)
    {
        m_IsBusy = true;

        var param = APIParamBuilder.MakeRequestParam<FriendFollowingRequestParam>(API.FRIEND_FOLLOWING);
        param.follow_id = id;
        return HTTP.Request(
            new Dictionary<string, object>()
            {
                {API.FRIEND_FOLLOWING.ToString().ToLower(),param.Pack()}
            },
            null,
            ResponceAddFriend
            ).packetNumber;
    }

    /// <summary>
    /// Lowers the busy flag for any event without reading the response.
    /// </summary>
    public void ResponceAddFriend(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        m_IsBusy = false;
    }

    /// <summary>
    /// Lists friends, with offset, limit and the followed filter passed through as given;
    /// ResponseFriend unpacks FRIEND_LIST.
    /// </summary>
    public int RequestListFriend(int offset,int limit,int followed)
    {
        m_IsBusy = true;
        var dict=new Dictionary<string,object>();

        var param = APIParamBuilder.MakeRequestParam<FriendListRequestParam>(API.FRIEND_LIST);
        param.offset = offset;
        param.limit = limit;
        param.followed = followed;
        dict[API.FRIEND_LIST.ToString().ToLower()] = param.Pack();
        
        return HTTP.Request(dict, null,ResponseFriend).packetNumber;
    }

    public void ResponseFriend(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;
            var resp = APIParamBuilder.MakeResponseParam<FriendListResponseParam>(API.FRIEND_LIST);
            resp.Unpack(response);
        }
        m_IsBusy = false;
    }

    /// <summary>
    /// Parameterless overload that sends the follower list request with offset 0 and limit 20, not
    /// FRIEND_LIST.
    /// </summary>
    public int RequestListFriend()
    {
        return RequestListFollower();
    }

    /// <summary>
    /// Sends FRIEND_RELEASE for the given follow id; the callback only lowers the flag.
    /// </summary>
    public int RequestReleaseFriendById(int id)
    {
        m_IsBusy = true;

        var param = APIParamBuilder.MakeRequestParam<FriendReleaseRequestParam>(API.FRIEND_RELEASE);
        param.follow_id = id;
        return HTTP.Request(
            new Dictionary<string, object>()
            {
                {API.FRIEND_RELEASE.ToString().ToLower(),param.Pack()}
            },
            null,
            ResponceReleaseFriend
            ).packetNumber;
    }

    public void ResponceReleaseFriend(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        m_IsBusy = false;
    }


    /// <summary>
    /// A target id of -1 switches to PRESENT_HEART_ALL with empty parameters; any other id,
    /// including 0, sends a single PRESENT_HEART to that user.
    /// </summary>
    public int RequestSendHeart(int target_id)
    {
        m_IsBusy = true;

        var dict = new Dictionary<string, object>();
        if (target_id != -1)
        {
            var param = APIParamBuilder.MakeRequestParam<PresentHeartRequestParam>(API.PRESENT_HEART);
            param.target_user_id = target_id;
            dict[API.PRESENT_HEART.ToString().ToLower()] = param.Pack();
        }
        else
        {
            dict[API.PRESENT_HEART_ALL.ToString().ToLower()] = MasterData.Utility.NewDictionary;
        }

        return HTTP.Request(dict, null, ResponceSendHeart).packetNumber;
    }

    /// <summary>
    /// Lowers the flag for any event without reading the reply.
    /// </summary>
    void ResponceSendHeart(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        m_IsBusy = false;
    }
    #endregion

    /// <summary>チュートリアルデータ取得（カレント用）</summary>
    public int FetchTutorial(int step)
    {
        m_IsBusy = true;

        var param = APIParamBuilder.MakeRequestParam<UserTutorialRequestParam>(API.USER_TUTORIAL);
        // A negative step leaves param.step as MakeRequestParam created it; the sub-step always
        // comes from the proxy's current TutorialSubStep.
        if (step >= 0)
        {
            param.step = step;
        }
        param.sub_step = UserDataManager.instance.Proxy.TutorialSubStep;

        return HTTP.Request(
            new Dictionary<string, object>()
            {
                {API.USER_TUTORIAL.ToString().ToLower(),param.Pack()}
            },
            null,
            OnTutorialFetch
            ).packetNumber;
    }

    /// <summary>
    /// チュートリアルデータ取得
    /// カレント情報は取得できないパターン
    /// サブステップリセットが役割の中心区
    /// </summary>
    /// <returns>PacketNumber</returns>
    public int FetchTutorial()
    {
        // Sends USER_TUTORIAL with the empty dictionary, so neither step nor sub_step is included
        // in the request.
        m_IsBusy = true;
        return HTTP.Request(
            new Dictionary<string, object>()
            {
                {API.USER_TUTORIAL.ToString().ToLower(), MasterData.Utility.NewDictionary}
            },
            null,
            OnTutorialFetch
        ).packetNumber;
    }

    /// <summary>チュートリアルデータ取得</summary>
    public int FetchTutorial(int step, int sub_step)
    {
        // Same as the one-argument overload, except that the sub-step is taken from the argument
        // instead of the proxy.
        m_IsBusy = true;

        var param = APIParamBuilder.MakeRequestParam<UserTutorialRequestParam>(API.USER_TUTORIAL);
        //step = -1 とした場合はオリジナルステップを参照する。
        if (step >= 0)
        {
            param.step = step;
        }
        param.sub_step = sub_step;

        return HTTP.Request(
            new Dictionary<string, object>()
            {
                {API.USER_TUTORIAL.ToString().ToLower(),param.Pack()}
            },
            null,
            OnTutorialFetch
        ).packetNumber;
    }
    /// <summary>チュートリアルデータ取得</summary>
    public int FetchTutorialSubStep(int sub_step)
    {
        m_IsBusy = true;

        var param = APIParamBuilder.MakeRequestParam<UserTutorialRequestParam>(API.USER_TUTORIAL);
        // The step sent is the proxy's TutorialSetp, and the sub-step sent is the argument.
        param.step = param.sub_step = UserDataManager.instance.Proxy.TutorialSetp;
        param.sub_step = sub_step;

        return HTTP.Request(
            new Dictionary<string, object>()
            {
                {API.USER_TUTORIAL.ToString().ToLower(),param.Pack()}
            },
            null,
            OnTutorialFetch
        ).packetNumber;
    }

    /// <summary>チュートリアルデータパース</summary>
    private void OnTutorialFetch(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        // All four tutorial fetches send their replies here, so the reply is parsed the same way
        // whatever parameters were sent.
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;
            var resp = APIParamBuilder.MakeResponseParam<UserTutorialResponseParam>(API.USER_TUTORIAL);
            resp.Unpack(response);
        }

        m_IsBusy = false;
    }

    /// <summary>
    /// Batches event info, user message, battle info and advent info list under one request;
    /// ResponseDataForMain unpacks them in that order.
    /// </summary>
    public int RequestDataForMain()
    {
        m_IsBusy = true;
        return HTTP.Request(new Dictionary<string, object>()
        {
            {API.EVENT_INFO.ToString().ToLower(), MasterData.Utility.NewDictionary},
            {API.USER_MESSAGE.ToString().ToLower(), MasterData.Utility.NewDictionary},
            {API.BATTLE_INFO.ToString().ToLower(), MasterData.Utility.NewDictionary},
            {API.ADVENT_INFO_LIST.ToString().ToLower(), MasterData.Utility.NewDictionary}
        }, null, ResponseDataForMain).packetNumber;
    }

    public void ResponseDataForMain(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;
            var responseEventInfo = APIParamBuilder.MakeResponseParam<EventInfoResponseParam>(API.EVENT_INFO);
            responseEventInfo.Unpack(response);
            var resUserMessage = APIParamBuilder.MakeResponseParam<UserMessageResponseParam>(API.USER_MESSAGE);
            resUserMessage.Unpack(response);
            var resBattleInfo = APIParamBuilder.MakeResponseParam<BattleInfoResponseParam>(API.BATTLE_INFO);
            resBattleInfo.Unpack(response);
            var resAdventInfoList = APIParamBuilder.MakeResponseParam<AdventInfoListResponseParam>(API.ADVENT_INFO_LIST);
            resAdventInfoList.Unpack(response);
        }

        m_IsBusy = false;
    }
    #region RANKING

    /// <summary>ハイスコアランキング取得</summary>
    public int RequestHighScoreRankingList(int offset, int limit)
    {
        // Paged high-score ranking, with offset and limit passed through.
        m_IsBusy = true;

        API api = API.RANKING_HIGHSCORE;
        var param = APIParamBuilder.MakeRequestParam<RankingHighscoreRequestParam>(api);
        param.offset = offset;
        param.limit = limit;
        OnHTTPRequestEvent onHTTPRequestEvent = SetHighScoreRankingList;

        return HTTP.Request(
            new Dictionary<string, object>() {
                { api.ToString().ToLower(), param.Pack() }
            },
            null,
            onHTTPRequestEvent
            ).packetNumber;
    }

    /// <summary>自分のイベント個人ランキング取得</summary>
    public int RequestMyEventRankings(int event_id)
    {
        // Along with the personal event ranking, also fetches mission rewards, character set and
        // bingo info in the same request; event_id is used both as the ranking's game_id and as
        // the bingo event_id.
        m_IsBusy = true;


        API api = API.MYRANK_LIST_EVENT;
        var param = APIParamBuilder.MakeRequestParam<MyrankListEventRequestParam>(api);
        param.game_id = event_id;
        OnHTTPRequestEvent onHTTPRequestEvent = SetMyRankList;

        var dict = new Dictionary<string, object>();
        dict[api.ToString().ToLower()] = param.Pack();
        dict[API.MISSION_REWARD.ToString().ToLower()] = MasterData.Utility.NewDictionary;
        dict[API.CHARACTER_SET.ToString().ToLower()] = MasterData.Utility.NewDictionary;
        var bingoParam = APIParamBuilder.MakeRequestParam<EventBingoInfoRequestParam>(API.EVENT_BINGO_INFO);
        bingoParam.event_id = event_id;
        dict[API.EVENT_BINGO_INFO.ToString().ToLower()] = bingoParam.Pack();

        return HTTP.Request(dict,null,onHTTPRequestEvent).packetNumber;
    }

    /// <summary>イベントランキング取得</summary>
    public int RequestEventRankingList(int offset, int limit, int event_id, int schedule_id)
    {
        // event_id is sent as game_id, together with the schedule id and the paging values.
        m_IsBusy = true;

        API api = API.RANKING_SET_EVENT;
        var param = APIParamBuilder.MakeRequestParam<RankingSetEventRequestParam>(api);

        param.offset = offset;
        param.limit = limit;
        param.game_id = event_id;
        param.schedule_id = schedule_id;

        OnHTTPRequestEvent onHTTPRequestEvent = SetEventRankingList;

        return HTTP.Request(
            new Dictionary<string, object>() {
                { api.ToString().ToLower(), param.Pack() }
            },
            null,
            onHTTPRequestEvent
            ).packetNumber;
    }

    /// <summary>レスポンス：自己ランキング</summary>
    private void SetMyRankList(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        // Unpacks the four batched parts in the order RequestMyEventRankings sent them.
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;
            var respBase = APIParamBuilder.MakeResponseParam<MyrankListEventResponseParam>(API.MYRANK_LIST_EVENT);
            respBase.Unpack(response);
            //2016/8/26 追記：キャラIDを解釈するためにアバター一覧が必要です。
            var respChara = APIParamBuilder.MakeResponseParam<CharacterSetResponseParam>(API.CHARACTER_SET);
            respChara.Unpack(response);
            //2016-9-9 報酬一覧―――他と同一のクラスだった。
            var respReward = APIParamBuilder.MakeResponseParam<MissionRewardResponseParam>(API.MISSION_REWARD);
            respReward.Unpack(response);
            //2016-9-13 ビンゴマップ進捗状況、完了報酬状況
            var respBingo = APIParamBuilder.MakeResponseParam<EventBingoInfoResponseParam>(API.EVENT_BINGO_INFO);
            respBingo.Unpack(response);
        }
        m_IsBusy = false;
    }

    /// <summary>コールバック：イベントランキング取得</summary>
    private void SetEventRankingList(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        // Unpacks RANKING_SET_EVENT on COMPLETE and lowers the flag on any event.
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;
            var responseParam = APIParamBuilder.MakeResponseParam<RankingSetEventResponseParam>(API.RANKING_SET_EVENT);
            responseParam.Unpack(response);
        }

        m_IsBusy = false;
    }

    /// <summary>コールバック：ハイスコアランキング取得</summary>
    private void SetHighScoreRankingList(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        // Unpacks RANKING_HIGHSCORE on COMPLETE and lowers the flag on any event.
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;
            var responseParam = APIParamBuilder.MakeResponseParam<RankingHighscoreResponseParam>(API.RANKING_HIGHSCORE);
            responseParam.Unpack(response);
        }
        m_IsBusy = false;
    }
    #endregion

    #region Bingo
    /// <summary>ビンゴマップ</summary>
    public HTTPPacket RequestListBingoInfo(int event_id)
    {
        // Fetches bingo info for one event and returns the packet itself instead of its number.
        m_IsBusy = true;

        var dict = new Dictionary<string, object>();
        var param = APIParamBuilder.MakeRequestParam<EventBingoInfoRequestParam>(API.EVENT_BINGO_INFO);
        param.event_id = event_id;

        dict[API.EVENT_BINGO_INFO.ToString().ToLower()] = param.Pack();

        return HTTP.Request(dict,null,ResponseBingoInfo);
    }

    public void ResponseBingoInfo(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;
            var api = APIParamBuilder.MakeResponseParam<EventBingoInfoResponseParam>(API.EVENT_BINGO_INFO);
            api.Unpack(response);
        }
        m_IsBusy = false;
    }

    /// <summary>ビンゴ報酬</summary>
    public HTTPPacket RequestListBingoReward(int event_id)
    {
        // Fetches the bingo rewards for one event; ResponseBingoReward unpacks them.
        m_IsBusy = true;

        var dict = new Dictionary<string, object>();
        var param = APIParamBuilder.MakeRequestParam<EventBingoRewardRequestParam>(API.EVENT_BINGO_REWARD);
        param.event_id = event_id;

        dict[API.EVENT_BINGO_REWARD.ToString().ToLower()] = param.Pack();

        return HTTP.Request(dict,null,ResponseBingoReward);
    }

    public void ResponseBingoReward(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;
            var api = APIParamBuilder.MakeResponseParam<EventBingoRewardResponseParam>(API.EVENT_BINGO_REWARD);
            api.Unpack(response);
        }
        m_IsBusy = false;
    }

    /// <summary>ビンゴシートを変える</summary>
    public HTTPPacket RequestEventBingoChangeSheet(int event_id, int group_id)
    {
        // Changes the sheet for the given event and group; it sends its reply to
        // ResponseBingoInfo, which unpacks the EVENT_BINGO_INFO part of the response.
        m_IsBusy = true;

        var dict = new Dictionary<string, object>();
        var param = APIParamBuilder.MakeRequestParam<EventBingoChangeSheetRequestParam>(API.EVENT_BINGO_CHANGE_SHEET);
        param.event_id = event_id;
        param.group_id = group_id;

        dict[API.EVENT_BINGO_CHANGE_SHEET.ToString().ToLower()] = param.Pack();

        return HTTP.Request(dict,null,ResponseBingoInfo);
    }

    #endregion

    /// <summary>アイテム保持数一覧</summary>
    public int RequestListUserItem()
    {
        // Fetches item counts with empty parameters and returns the packet number used by
        // RequestUserItems.
        m_IsBusy = true;

        var dict = new Dictionary<string, object>();
        dict[API.ITEM_LIST.ToString().ToLower()] = MasterData.Utility.NewDictionary;

        return HTTP.Request(dict,null,ResponseListUserItem).packetNumber;
    }

    public void ResponseListUserItem(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;
            var api = APIParamBuilder.MakeResponseParam<ItemListResponseParam>(API.ITEM_LIST);
            api.Unpack(response);
        }
        m_IsBusy = false;
    }

    /// <summary>アイテム一覧を取得する。</summary>
    public IEnumerator RequestUserItems(Action cbFail = null)
    {
        //初期化を考慮し、HTTPCallコンポーネントでなくUserDataManagerのBusy状態を参照する。
        int packetNumber = instance.RequestListUserItem();
        while (instance.IsBusy) yield return new WaitForSeconds(1f);
        // The busy flag is lowered inside the callback, so by now the item list has been handled;
        // after one more end-of-frame wait, success is judged by packet number, and only a failure
        // runs cbFail.
        yield return new WaitForEndOfFrame();
        if (!HTTP.PacketSuccession(packetNumber))
        {
            if (cbFail != null) cbFail();
            yield break;
        }
    }

    /// <summary>アイテムを使用して経験値を付与する。</summary>
    public int RequestExecUseItems(int chara_id, List<int> item_ids, List<int> nums)
    {
        // item_ids and nums are each converted with ConvertSplitCommaString into the item_id and
        // num fields.
        m_IsBusy = true;

        var useItemParam = APIParamBuilder.MakeRequestParam<UseExpItemRequestParam>(API.USE_EXP_ITEM);


        useItemParam.chara_id = chara_id;
        useItemParam.item_id = MasterData.Utility.ConvertSplitCommaString(item_ids);
        useItemParam.num = MasterData.Utility.ConvertSplitCommaString(nums);

        return HTTP.Request(
            new Dictionary<string, object>() {
                { API.USE_EXP_ITEM.ToString().ToLower(), useItemParam.Pack() }
            },
            null,
            SetResultUseItem,
            true
             ).packetNumber;
    }

    public int RequestExecUseItem(int item_id, int num, int chara_id)
    {
        // Wraps single values into one-element lists. This method takes chara_id last, while
        // RequestExecUseItems takes it first.
        return RequestExecUseItems(chara_id, new List<int> { item_id }, new List<int> { num });
    }

    public void SetResultUseItem(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;
            var useItemResp = APIParamBuilder.MakeResponseParam<UseExpItemResponseParam>(API.USE_EXP_ITEM);
            useItemResp.Unpack(response);
        }
        m_IsBusy = false;
    }

    /// <summary>ガチャ履歴API</summary>
    public int RequestListHistoryGacha()
    {
        // Fetches gacha history with empty parameters; ResponseListHistoryGacha unpacks it.
        m_IsBusy = true;

        var dict = new Dictionary<string, object>();
        dict[API.GASHA_HISTORY.ToString().ToLower()] = MasterData.Utility.NewDictionary;

        return HTTP.Request(dict,null, ResponseListHistoryGacha).packetNumber;
    }

    public void ResponseListHistoryGacha(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;
            var api = APIParamBuilder.MakeResponseParam<GashaHistoryResponseParam>(API.GASHA_HISTORY);
            api.Unpack(response);
        }
        m_IsBusy = false;
    }

    #region TRAINING

    /// <summary>習得中のマスター・師匠リストAPI</summary>
    public int RequestMasterAndRookie()
    {
        // Fetches the training relation list with empty parameters; OnTrainingRelationList unpacks
        // it.
        m_IsBusy = true;
        
        var dict=new Dictionary<string,object>();
        dict[API.TRAINING_RELATION_LIST.ToString().ToLower()] = MasterData.Utility.NewDictionary;

        return HTTP.Request(dict,null,OnTrainingRelationList).packetNumber;
    }

    public void OnTrainingRelationList(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string) packet.response;
            var resp = APIParamBuilder.MakeResponseParam<TrainingRelationListResponseParam>(API.TRAINING_RELATION_LIST);
            resp.Unpack(response);
        }
        m_IsBusy = false;
    }

    /// <summary>ぼしゅちゅう一覧（自分の募集一覧）API</summary>
    public int RequestOfferList(TRAINING_OFFER_LIST type)
    {
        // The enum value is cast to int for the request's type field.
        m_IsBusy = true;

        var dict=new Dictionary<string,object>();
        var param = APIParamBuilder.MakeRequestParam<TrainingRequestListRequestParam>(API.TRAINING_REQUEST_LIST);
        param.type = (int)type;
        dict[API.TRAINING_REQUEST_LIST.ToString().ToLower()] = param.Pack();

        return HTTP.Request(dict,null,OnTrainingRequestList).packetNumber;
    }

    public void OnTrainingRequestList(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string) packet.response;
            var resp = APIParamBuilder.MakeResponseParam<TrainingRequestListResponseParam>(API.TRAINING_REQUEST_LIST);
            resp.Unpack(response);
        }
        m_IsBusy = false;
    }

    /// <summary>募集取消API</summary>
    public int TrainingRequestCancel(int friendId)
    {
        // Cancels the offer to the given friend; OnTrainingCancel unpacks nothing.
        m_IsBusy = true;
        
        var dict=new Dictionary<string,object>();
        var param = APIParamBuilder.MakeRequestParam<TrainingCancelRequestParam>(API.TRAINING_CANCEL);
        param.friend_id = friendId;
        dict[API.TRAINING_CANCEL.ToString().ToLower()] = param.Pack();

        return HTTP.Request(dict,null,OnTrainingCancel).packetNumber;
    }

    public void OnTrainingCancel(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        //戻り値なし。
        m_IsBusy = false;
    }

    /// <summary>
    /// 師匠・弟子募集API
    /// </summary>
    public int SendRequestMasterOrRookie(int friendId,TRAINING_OFFER_ACTION type)
    {
        // Sends the offer action and, in the same request, refetches the offer list that matches
        // the action so the callback can refresh it.
        m_IsBusy = true;

        OnHTTPRequestEvent onHTTPRequestEvent = null;

        var dict=new Dictionary<string,object>();

        var requestParam = APIParamBuilder.MakeRequestParam<TrainingRequestRequestParam>(API.TRAINING_REQUEST);
        requestParam.friend_id = friendId;
        requestParam.type = (int)type;
        dict[API.TRAINING_REQUEST.ToString().ToLower()] = requestParam.Pack();
        // Accepting an offer also refetches the relation list, which OnTrainingRequestReceived
        // unpacks along with the request list.
        if (type == TRAINING_OFFER_ACTION.ACCEPT_OFFER)
        {
            dict[API.TRAINING_RELATION_LIST.ToString().ToLower()] = MasterData.Utility.NewDictionary;
        }

        var param = APIParamBuilder.MakeRequestParam<TrainingRequestListRequestParam>(API.TRAINING_REQUEST_LIST);
        // Maps each action to the list type to refetch: ACCEPT_OFFER and CANCEL_RECEIVED_OFFER use
        // 2, CANCEL_SENDED_OFFER uses 1, and SEND_OFFER uses 0. Only ACCEPT_OFFER uses the
        // two-part callback.
        switch (type)
        {
        case TRAINING_OFFER_ACTION.ACCEPT_OFFER:
            param.type = 2;//TYPE_RECEIVED;
            onHTTPRequestEvent = OnTrainingRequestReceived;
            break;
        case TRAINING_OFFER_ACTION.CANCEL_RECEIVED_OFFER:
            param.type = 2;
            onHTTPRequestEvent = OnTrainingRequestList;
            break;
        case TRAINING_OFFER_ACTION.CANCEL_SENDED_OFFER:
            param.type = 1;
            onHTTPRequestEvent = OnTrainingRequestList;
            break;
        case TRAINING_OFFER_ACTION.SEND_OFFER:
            param.type = 0;
            onHTTPRequestEvent = OnTrainingRequestList;
            break;
        }
        // The list request is packed after the switch, so it carries the type chosen there.
        dict[API.TRAINING_REQUEST_LIST.ToString().ToLower()] = param.Pack();

        return HTTP.Request(dict,null,onHTTPRequestEvent).packetNumber;
    }

    /// <summary>
    /// Unpacks the relation list before the request list, both from one response, and lowers the
    /// flag on any event.
    /// </summary>
    public void OnTrainingRequestReceived(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string) packet.response;
            var respRelationList = APIParamBuilder.MakeResponseParam<TrainingRelationListResponseParam>(API.TRAINING_RELATION_LIST);
            respRelationList.Unpack(response);
            var respReqestList = APIParamBuilder.MakeResponseParam<TrainingRequestListResponseParam>(API.TRAINING_REQUEST_LIST);
            respReqestList.Unpack(response);
        }
        m_IsBusy = false;
    }

    /// <summary>習得促進APIを投げる。</summary>
    public int RequestTrainingAchivement(int friendId)
    {
        // Sends TRAINING_ACHIVEMENT for one friend; OnTrainingAchivement unpacks the reply.
        m_IsBusy = true;

        var dict=new Dictionary<string,object>();
        var param = APIParamBuilder.MakeRequestParam<TrainingAchivementRequestParam>(API.TRAINING_ACHIVEMENT);
        param.friend_id = friendId;
        dict[API.TRAINING_ACHIVEMENT.ToString().ToLower()] = param.Pack();

        return HTTP.Request(dict,null,OnTrainingAchivement).packetNumber;
    }

    public void OnTrainingAchivement(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string) packet.response;
            var resp = APIParamBuilder.MakeResponseParam<TrainingAchivementResponseParam>(API.TRAINING_ACHIVEMENT);
            resp.Unpack(response);
        }
        m_IsBusy = false;
    }

    /// <summary>弟子修行報酬API</summary>
    public int FetchTrainingPopup()
    {
        // Fetches training reward and notice together with empty parameters; OnFetchTrainingPopup
        // unpacks both.
        m_IsBusy = true;

        var dict=new Dictionary<string,object>();

        dict[API.TRAINING_REWARD.ToString().ToLower()] = MasterData.Utility.NewDictionary;
        dict[API.TRAINING_NOTICE.ToString().ToLower()] = MasterData.Utility.NewDictionary;

        return HTTP.Request(dict,null,OnFetchTrainingPopup).packetNumber;
    }

    public void OnFetchTrainingPopup(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string) packet.response;
            var respReward = APIParamBuilder.MakeResponseParam<TrainingRewardResponseParam>(API.TRAINING_REWARD);
            respReward.Unpack(response);
            var respNotice = APIParamBuilder.MakeResponseParam<TrainingNoticeResponseParam>(API.TRAINING_NOTICE);
            respNotice.Unpack(response);
        }
        m_IsBusy = false;
    }

    #endregion TRAINING

    #region クエスト候補一覧API

    /// <summary>クエスト候補一覧API UserData.questList更新まで</summary>
    public int RequestQuestList()
    {
        // Sends QUEST_LIST with a freshly made parameter object; SetQuestList unpacks the reply.
        m_IsBusy = true;
        API api = API.QUEST_LIST;
        var param = APIParamBuilder.MakeRequestParam<QuestListRequestParam>(api);
        OnHTTPRequestEvent onHTTPRequestEvent = SetQuestList;

        return HTTP.Request(
            new Dictionary<string, object>() {
                { api.ToString().ToLower(), param.Pack() }
            },
            null,
            onHTTPRequestEvent
            ).packetNumber;
    }

    public void SetQuestList(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;
            var responseParam = APIParamBuilder.MakeResponseParam<QuestListResponseParam>(API.QUEST_LIST);
            responseParam.Unpack(response);
        }

        m_IsBusy = false;
    }

    #endregion クエスト候補一覧API

    #region クエスト数量検索API

    /// <summary>クエスト候補一覧API UserData.questList更新まで</summary>
    public int RequestQuestListEvent(int event_id)
    {
        // Sends the event quest list request for event_id, passing false as the last HTTP.Request
        // argument.
        m_IsBusy = true;
        API api = API.QUEST_LIST_EVENT;
        OnHTTPRequestEvent onHTTPRequestEvent = SetQuestListEvent;
        var param = APIParamBuilder.MakeRequestParam<QuestListEventRequestParam>(api);
        param.event_id = event_id;

        return HTTP.Request(
            new Dictionary<string, object>() {
                { api.ToString().ToLower(), param.Pack() }
            },
            null,
            onHTTPRequestEvent,
            false
            ).packetNumber;
    }

    public void SetQuestListEvent(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;
            var responseParam = APIParamBuilder.MakeResponseParam<QuestListEventResponseParam>(API.QUEST_LIST_EVENT);
            responseParam.Unpack(response);
        }

        m_IsBusy = false;
    }

    #endregion クエスト数量検索API

    #region クエストステージ取得API

    /// <summary>クエストステージ取得API UserData.stageListEvent更新まで</summary>
    public int RequestStageList(int event_id, int quest_id)
    {
        // Requests the stage list for one event and quest; SetStageList unpacks it.
        m_IsBusy = true;
        API api = API.STAGE_LIST;
        var param = APIParamBuilder.MakeRequestParam<StageListRequestParam>(api);
        param.event_id = event_id;
        param.quest_id = quest_id;
        OnHTTPRequestEvent onHTTPRequestEvent = SetStageList;

        return HTTP.Request(
            new Dictionary<string, object>() {
                { api.ToString().ToLower(), param.Pack() }
            },
            null,
            onHTTPRequestEvent
            ).packetNumber;
    }

    private void SetStageList(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;
            var responseParam = APIParamBuilder.MakeResponseParam<StageListResponseParam>(API.STAGE_LIST);
            responseParam.Unpack(response);
        }

        m_IsBusy = false;
    }

    #endregion クエストステージ取得API

    #region クエストステージミッションAPI

    /// <summary>クエストステージ取得API UserData.updateStageMission更新まで</summary>
    public int RequestStageMission(int event_id, int quest_id, int stage_id, int difficulty)
    {
        // Requests the missions of one stage, identified by event, quest, stage and difficulty.
        m_IsBusy = true;
        API api = API.STAGE_MISSION;
        var param = APIParamBuilder.MakeRequestParam<StageMissionRequestParam>(api);
        param.event_id = event_id;
        param.quest_id = quest_id;
        param.stage_id = stage_id;
        param.difficulty = difficulty;
        OnHTTPRequestEvent onHTTPRequestEvent = SetStageMission;

        return HTTP.Request(
            new Dictionary<string, object>() {
                { api.ToString().ToLower(), param.Pack() }
            },
            null,
            onHTTPRequestEvent
            ).packetNumber;
    }

    public void SetStageMission(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;
            var responseParam = APIParamBuilder.MakeResponseParam<StageMissionResponseParam>(API.STAGE_MISSION);
            responseParam.Unpack(response);
        }

        m_IsBusy = false;
    }

    #endregion クエストステージミッションAPI

    #region クエストチケット一覧

    /// <summary>クエストチケット一覧API UserData.questTicketList更新まで</summary>
    public int RequestQuestTicketList()
    {
        // Requests the quest ticket list; SetQuestTicketList unpacks it.
        m_IsBusy = true;
        API api = API.QUEST_TICKET_LIST;

        OnHTTPRequestEvent onHTTPRequestEvent = SetQuestTicketList;
        var param = APIParamBuilder.MakeRequestParam<QuestTicketListRequestParam>(api);

        return HTTP.Request(
            new Dictionary<string, object>() {
                { api.ToString().ToLower(), param.Pack() }
            },
            null,
            onHTTPRequestEvent
            ).packetNumber;
    }

    public void SetQuestTicketList(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;

            var responseParam = APIParamBuilder.MakeResponseParam<QuestTicketListResponseParam>(API.QUEST_TICKET_LIST);
            responseParam.Unpack(response);
        }

        m_IsBusy = false;
    }

    #endregion クエストチケット一覧

    #region パズル開始

    /// <summary>クエストステージミッションAPI UserData.updateStageMission更新まで</summary>
    public HTTPPacket FetchPuzzleStart(int game_id, int difficulty, int quest_id, int stage_id, int type)
    {
        // game_id is sent as the request's event_id, together with difficulty, quest, stage and
        // type; the packet itself is returned.
        m_IsBusy = true;
        OnHTTPRequestEvent onHTTPRequestEvent = SetPuzzleStart;
        API api = API.PUZZLE_START;
        var param = APIParamBuilder.MakeRequestParam<PuzzleStartRequestParam>(api);
        param.event_id = game_id;
        param.difficulty = difficulty;
        param.quest_id = quest_id;
        param.stage_id = stage_id;
        param.type = type;

        return HTTP.Request(
            new Dictionary<string, object>() {
                { api.ToString().ToLower(), param.Pack() }
            },
            null,
            onHTTPRequestEvent,
            false
            );
    }

    public void SetPuzzleStart(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;
            var responseParam = APIParamBuilder.MakeResponseParam<PuzzleStartResponseParam>(API.PUZZLE_START);
            responseParam.Unpack(response);
        }

        m_IsBusy = false;
    }

    #endregion パズル開始

    #region チュートリアルパズル開始

    /// <summary>チュートリアルパズル開始API UserData.updateStageMission更新まで</summary>
    public HTTPPacket FetchPuzzleStartTutorial()
    {
        // Starts the tutorial puzzle with empty parameters and returns the packet.
        m_IsBusy = true;
        API api = API.PUZZLE_START_TUTORIAL;
        OnHTTPRequestEvent onHTTPRequestEvent = SetPuzzleStartTutorial;

        return HTTP.Request(
            new Dictionary<string, object>() {
                { api.ToString().ToLower(), MasterData.Utility.NewDictionary }
            },
            null,
            onHTTPRequestEvent
            );
    }

    public void SetPuzzleStartTutorial(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;
            var responseParam = APIParamBuilder.MakeResponseParam<PuzzleStartTutorialResponseParam>(API.PUZZLE_START_TUTORIAL);
            responseParam.Unpack(response);
        }

        m_IsBusy = false;
    }

    #endregion チュートリアルパズル開始

    #region パズル終了

    /// <summary>クエストステージミッションAPI UserData.updateStageMission更新まで</summary>
    public HTTPPacket FetchPuzzleFinish(PuzzleLog puzzleLog, QuestLog questLog, int turn, int hp, int maxHp)
    {
        // Event, quest, stage, difficulty and skill log come from questLog; piece list, bomb list
        // and max combo come from puzzleLog. hp is sent as a two-element list, so 30 out of 120
        // becomes [30, 120].
        m_IsBusy = true;
        OnHTTPRequestEvent onHTTPRequestEvent = SetPuzzleFinish;

        API api = API.PUZZLE_FINISH;

        var param = APIParamBuilder.MakeRequestParam<PuzzleFinishRequestParam>(api);
        param.event_id = questLog.event_id;
        param.quest_id = questLog.quest_id;
        param.stage_id = questLog.stage_id;
        param.difficulty = questLog.difficulty;
        param.piece = puzzleLog.PieceTypeList();
        param.combo = puzzleLog.MaxCombo;
        param.skill = questLog.SkillLog;
        param.bomb = puzzleLog.BombList();
        param.turn = turn;
        param.hp = new List<int> { hp, maxHp };

        var dict = new Dictionary<string, object>();
        dict[api.ToString().ToLower()] = param.Pack();

        return HTTP.Request(dict, null, onHTTPRequestEvent);
    }

    public void SetPuzzleFinish(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;
            var resp = APIParamBuilder.MakeResponseParam<PuzzleFinishResponseParam>(API.PUZZLE_FINISH);
            resp.Unpack(response);
        }

        m_IsBusy = false;
    }

    #endregion パズル終了

    #region チュートリアルパズル終了

    /// <summary>チュートリアルパズル終了API UserData.updateStageMission更新まで</summary>
    public HTTPPacket FetchPuzzleFinishTutorial(PuzzleLog puzzleLog, QuestLog questLog, int turn, int hp, int maxHp)
    {
        // Sends the same puzzle results as FetchPuzzleFinish but without the quest identifiers.
        m_IsBusy = true;
        OnHTTPRequestEvent onHTTPRequestEvent = SetPuzzleFinishTutorial;

        API api = API.PUZZLE_FINISH_TUTORIAL;
        var param = APIParamBuilder.MakeRequestParam<PuzzleFinishTutorialRequestParam>(api);
        param.piece = puzzleLog.PieceTypeList();
        param.combo = puzzleLog.MaxCombo;
        param.skill = questLog.SkillLog;
        param.bomb = puzzleLog.BombList();
        param.turn = turn;
        param.hp = new List<int> { hp, maxHp };

        return HTTP.Request(
            new Dictionary<string, object>() {
                { api.ToString().ToLower(), param.Pack() }
            },
            null,
            onHTTPRequestEvent
            );
    }

    public void SetPuzzleFinishTutorial(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;
            var responseParam = APIParamBuilder.MakeResponseParam<PuzzleFinishTutorialResponseParam>(API.PUZZLE_FINISH_TUTORIAL);
            responseParam.Unpack(response);
        }

        m_IsBusy = false;
    }

    #endregion チュートリアルパズル終了

    #region パズルスキップ

    /// <summary>パズルスキップAPI UserData.updateStageMission更新まで</summary>
    public HTTPPacket FetchPuzzleSkip(int event_id, int quest_id, int stage_id, int difficulty)
    {
        // Requests a puzzle skip for one stage, passing false as the last HTTP.Request argument.
        m_IsBusy = true;
        OnHTTPRequestEvent onHTTPRequestEvent = SetPuzzleSkip;

        API api = API.PUZZLE_SKIP;
        var param = APIParamBuilder.MakeRequestParam<PuzzleSkipRequestParam>(api);
        param.event_id = event_id;
        param.quest_id = quest_id;
        param.stage_id = stage_id;
        param.difficulty = difficulty;

        return HTTP.Request(
            new Dictionary<string, object>() {
                { api.ToString().ToLower(), param.Pack() }
            },
            null,
            onHTTPRequestEvent,
            false
            );
    }

    /// <summary>
    /// On COMPLETE, unpacks the result and moves straight to the RESULT scene before lowering the
    /// busy flag; other events only lower the flag.
    /// </summary>
    public void SetPuzzleSkip(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;
            var responseParam = APIParamBuilder.MakeResponseParam<PuzzleSkipResponseParam>(API.PUZZLE_SKIP);
            responseParam.Unpack(response);

            // API側で再度CharacterListAPIが叩かれているので次画面でmergeしてくれているはず。
            //  持久させておくほどの情報では無いので即遷移で。2016-09-19
            SceneDirector.instance.NextScene(Scenes.RESULT);
        }

        m_IsBusy = false;
    }

    #endregion パズルスキップ

    #region ガチャチケット一覧

    public HTTPPacket FetchGashaTicketList()
    {
        // Fetches the gacha ticket list and returns the packet.
        m_IsBusy = true;
        API api = API.GASHA_TICKET_LIST;
        var param = APIParamBuilder.MakeRequestParam<GashaTicketListRequestParam>(api);
        OnHTTPRequestEvent onHTTPRequestEvent = SetGashaTicketList;

        return HTTP.Request(
            new Dictionary<string, object>() {
                { api.ToString().ToLower(), param.Pack() }
            },
            null,
            onHTTPRequestEvent
        );
    }

    public void SetGashaTicketList(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;

            var responseParam = APIParamBuilder.MakeResponseParam<GashaTicketListResponseParam>(API.GASHA_TICKET_LIST);
            responseParam.Unpack(response);
        }

        m_IsBusy = false;
    }

    #endregion ガチャチケット一覧

    #region UserRecovery

    public int RequestUserRecovery()
    {
        // Sends USER_RECOVERY with a freshly made parameter object; SetUserRecovery unpacks the
        // reply.
        m_IsBusy = true;
        API api = API.USER_RECOVERY;
        OnHTTPRequestEvent onHTTPRequestEvent = SetUserRecovery;
        var param = APIParamBuilder.MakeRequestParam<UserRecoveryRequestParam>(api);

        return HTTP.Request(
            new Dictionary<string, object>() {
                { api.ToString().ToLower(), param.Pack() }
            },
            null,
            onHTTPRequestEvent
            ).packetNumber;
    }

    public void SetUserRecovery(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;

            var responseParam = APIParamBuilder.MakeResponseParam<UserRecoveryResponseParam>(API.USER_RECOVERY);
            responseParam.Unpack(response);
        }

        m_IsBusy = false;
    }

    #endregion UserRecovery

    #region キャラクター欠片所持数取得API

    /// <summary>
    /// Private: called only from RequestCharacterPieceAll, which supplies the ids and handles
    /// retries.
    /// </summary>
    private HTTPPacket RequestCharacterPiece(List<int> ids)
    {
        m_IsBusy = true;
        API api = API.CHARACTER_PIECE;
        OnHTTPRequestEvent onHTTPRequestEvent = SetCharacterPiece;
        var param = APIParamBuilder.MakeRequestParam<CharacterPieceRequestParam>(api);
        param.chara_id = ids;

        return HTTP.Request(
            new Dictionary<string, object>() {
                { api.ToString().ToLower(), param.Pack() }
            },
            null,
            onHTTPRequestEvent,
            false
            );
    }

    private void SetCharacterPiece(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;
            var responseParam = APIParamBuilder.MakeResponseParam<CharacterPieceResponseParam>(API.CHARACTER_PIECE);
            responseParam.Unpack(response);
        }

        m_IsBusy = false;
    }

    /// <summary>パズル中に結合する可能性があるアニメーションの結合に必要な全アイコンが存在することを目的としたAPI</summary>
    public IEnumerator RequestCharacterPieceAll(Action cbForced = null)
    {
        // Collects the character master ids, waits one frame at a time until no request holds the
        // busy flag, then requests piece counts for all of them. It retries like
        // FetchUserCharacterFinish until success, or until a forced stop that calls cbForced.
        var ids = StaticMonoBehaviour<MasterDataManager>.instance.FindCharaOnlyMasterIds();
        //初期化を考慮し、HTTPCallコンポーネントでなくUserDataManagerのBusy状態を参照する。
        while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy) yield return null;
        HTTPPacket packet = UserDataManager.instance.RequestCharacterPiece(ids);
        while(!packet.isSucceeded){
            while(packet.isBusy)yield return new WaitForSeconds(1f);
            yield return new WaitForEndOfFrame();
            if( packet.isForced ){
                if( cbForced != null )cbForced();
                yield break;
            }
            // The same id list is sent again on every retry.
            if(!packet.isSucceeded) packet = UserDataManager.instance.RequestCharacterPiece(ids);
        }
    }

    #endregion キャラクター欠片所持数取得API

    #region キャラクター欠片交換API

    public int RequestCharacterMakePiece(int chara_master_id)
    {
        // Requests a piece exchange for one character master id; SetResultCharacterMakePiece
        // unpacks the reply.
        m_IsBusy = true;
        API api = API.CHARACTER_MAKE_PIECE;
        OnHTTPRequestEvent onHTTPRequestEvent = SetResultCharacterMakePiece;
        var param = APIParamBuilder.MakeRequestParam<CharacterMakePieceRequestParam>(api);
        param.chara_id = chara_master_id;

        return HTTP.Request(
            new Dictionary<string, object>() {
                { api.ToString().ToLower(), param.Pack() }
            },
            null,
            onHTTPRequestEvent
            ).packetNumber;
    }

    public void SetResultCharacterMakePiece(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;
            var responseParam = APIParamBuilder.MakeResponseParam<CharacterMakePieceResponseParam>(API.CHARACTER_MAKE_PIECE);
            responseParam.Unpack(response);

            // API側で再度CharacterPieceAPIが叩かれているので次画面でmergeしてくれているはず。
        }

        m_IsBusy = false;
    }
    #endregion キャラクター欠片交換API
    #region プリロード用API

    /// <summary>ステージ開放状況取得API</summary>
    public int RequestStageClearList()
    {
    	// Fetches STAGE_OPEN_LIST with empty parameters; OnStageClearList unpacks it.
    	m_IsBusy = true;
    	
        OnHTTPRequestEvent onHTTPRequestEvent = OnStageClearList;
        
        var dict = new Dictionary<string,object>();
        dict[API.STAGE_OPEN_LIST.ToString().ToLower()] = MasterData.Utility.NewDictionary;

        return HTTP.Request(dict,null,onHTTPRequestEvent).packetNumber;
    }

    private void OnStageClearList(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;
            var responseParam = APIParamBuilder.MakeResponseParam<StageOpenListResponseParam>(API.STAGE_OPEN_LIST);
            responseParam.Unpack(response);
        }

        m_IsBusy = false;
    }

    public int RequestStageClearListEvent(int event_id)
    {
    	// Fetches the cleared stages of one event; OnStageClearListEvent unpacks them.
    	m_IsBusy = true;
    	
        OnHTTPRequestEvent onHTTPRequestEvent = OnStageClearListEvent;

        API api = API.STAGE_CLEAR_LIST_EVENT;
        var param = APIParamBuilder.MakeRequestParam<StageClearListEventRequestParam>(api);
        param.event_id = event_id;

        return HTTP.Request(
            new Dictionary<string, object>() {
                { api.ToString().ToLower(), param.Pack() }
            },
            null,
            onHTTPRequestEvent
            ).packetNumber;
    }

    private void OnStageClearListEvent(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string)packet.response;
            var responseParam = APIParamBuilder.MakeResponseParam<StageClearListEventResponseParam>(API.STAGE_CLEAR_LIST_EVENT);
            responseParam.Unpack(response);
        }
        m_IsBusy = false;
    }

    #endregion

    #region SHOP

    /// <summary>
    /// Private; RequestShopList wraps it in a retry loop.
    /// </summary>
    private HTTPPacket FetchShopList()
    {
        m_IsBusy = true;
        
        var dict = new Dictionary<string,object>();
        dict[API.SHOP_LIST.ToString().ToLower()] = MasterData.Utility.NewDictionary;

        return HTTP.Request(dict,null,OnShopListFetch);
    }

    private void OnShopListFetch(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string) packet.response;
            var resp = APIParamBuilder.MakeResponseParam<ShopListResponseParam>(API.SHOP_LIST);
            resp.Unpack(response);
        }
        m_IsBusy = false;
    }

    /// <summary>
    /// Retries the shop list until a packet succeeds. A forced packet calls cbForced and ends the
    /// coroutine; any other failure resends right after the end-of-frame wait.
    /// </summary>
    public IEnumerator RequestShopList(Action cbForced = null)
    {
        HTTPPacket packet = UserDataManager.instance.FetchShopList();
        while(!packet.isSucceeded){
            while(packet.isBusy)yield return new WaitForSeconds(1f);
            yield return new WaitForEndOfFrame();
            if( packet.isForced ){
                if( cbForced != null )cbForced();
                yield break;
            }
            if(!packet.isSucceeded) packet = UserDataManager.instance.FetchShopList();
        }
    }

    /// <summary>
    /// Private; callers go through RequestShopBuy.
    /// </summary>
    private HTTPPacket BuyItem(int shopId, int periodId, int itemId)
    {
        m_IsBusy = true;
        
        var dict = new Dictionary<string,object>();
        var param = APIParamBuilder.MakeRequestParam<ShopBuyRequestParam>(API.SHOP_BUY);
        param.shop_id = shopId;
        param.period_id = periodId;
        param.item_id = itemId;
        dict[API.SHOP_BUY.ToString().ToLower()] = param.Pack();

        return HTTP.Request(dict,null,OnBuyItem);
    }

    private void OnBuyItem(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
    {
        if (requestEvent == HTTP_REQUEST_EVENT.COMPLETE)
        {
            var response = (string) packet.response;
            var resp = APIParamBuilder.MakeResponseParam<ShopBuyResponseParam>(API.SHOP_BUY);
            resp.Unpack(response);
        }
        m_IsBusy = false;
    }

    /// <summary>使用を待つ場面もあるかもしれないのでIEnumeratorを返します。使わなくてもいいならルーチンに回してください</summary>
    public IEnumerator RequestShopBuy(int shopId, int periodId, int itemId,Action cbFiled = null)
    {
        // Waits out a single packet without retrying or checking isForced; cbFiled runs whenever
        // the packet ended without success.
        HTTPPacket packet = UserDataManager.instance.BuyItem(shopId, periodId, itemId);
        while( packet.isBusy )yield return new WaitForSeconds(1f);
        if( !packet.isSucceeded && cbFiled != null ) cbFiled();
    }

    #endregion
    
    /// <summary>
    /// Returns null both when no CHARACTER_LIST has been stored and when no character has the
    /// master id; if several match, the first in list order is returned.
    /// </summary>
    public ApiData.UserCharacter GetUserCharacterByMasterId(int masterId)
    {
        object cList = null;
        if( !m_UserDataDict.TryGetValue(UserDataType.CHARACTER_LIST,out cList) ) return null;
        return ((List<ApiData.UserCharacter>)cList).FirstOrDefault(x => x.master_id == masterId);
    }
        
    public List<ApiData.UserCharacter> GetUserCharacterListByType(int type)
    {
        if (type != 2)
        {
            type = 1;
        }
        
        // Indexing throws KeyNotFoundException when no CHARACTER_LIST is stored, and the cast
        // fails if the entry is another type.
        var list = (List<ApiData.UserCharacter>)m_UserDataDict[UserDataType.CHARACTER_LIST];

        var selectQuery =
            from p in list 
            select p;
        
        // ToList builds a new list, so callers can add, remove or reorder entries without changing
        // the stored list.
        return selectQuery.ToList();
    }

    /// <summary>
    /// Keeps news of the given type whose read value is 0 and orders it by priority, highest first.
    /// orderby descending is stable, so equal priorities keep their stored order; priorities 1, 5,
    /// 3 come out as 5, 3, 1.
    /// </summary>
    public List< ApiData.News > GetUnreadNewsSortByPriority( NewsType type )
    {
        var all = ( (ApiData.UserNews)m_UserDataDict[ UserDataType.NEWS ] ).news;

        var selectQuery = from x in all where x.type == ( int )(type) && x.read == 0 orderby x.priority descending select x ;

        return selectQuery.ToList();
    }

    /// <summary>
    /// Same filter and order without the type check; throws KeyNotFoundException if no NEWS entry
    /// is stored.
    /// </summary>
    public List< ApiData.News > GetUnreadNewsSortByPriority()
    {
        var all = ( (ApiData.UserNews)m_UserDataDict[ UserDataType.NEWS ] ).news;

        var selectQuery = from x in all where x.read == 0 orderby x.priority descending select x ;

        return selectQuery.ToList();
    }
}
