/*
 * A static facade over a single UIManager loaded from a prefab and kept across scene loads. Create
 * must run first, because every static member reads m_Instance. It instantiates popups from
 * Resources paths built on UI_OBJECTS_PATH and tracks them both by name and in open order; the
 * open order drives the Escape key. It also builds the shared header and footer lazily under
 * m_ShareMenu, runs scene transitions, and toggles the blocking overlays and the EventSystem. Item
 * icons are resolved through coroutines started on this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public sealed class UIManager : MonoBehaviour {
	private const string UI_MANAGER_PATH = "Prefabs/UIManager";
	private const string SHARE_MENU		 = "ShareMenu/";
	private const string HEADER			 = "HeaderMenu";
	private const string FOOTER_SHORTCUT = "FooterShortcut";

	/// <summary>PopupCommon の "type"：OKボタンのみ（PopupCommon.Type.ALERT）</summary>
	public const int TYPE_OK = 0;

	[SerializeField] private GameObject	m_Popup;
	[SerializeField] private GameObject	m_Overlay;
	[SerializeField] private GameObject	m_Transition;
	[SerializeField] private GameObject	m_ShareMenu;
	[SerializeField] private GameObject m_ConnectionBlock;
	[SerializeField] private GameObject m_ConnectionWait;
	[SerializeField] private List<UITransition> m_Transitions;
	[SerializeField] private EventSystem m_EventSystem;
	[SerializeField] private GameObject m_MaintenenceImage;
	[SerializeField] private SpriteItemIcon _spriteIcon;
	[SerializeField] private Image _inputBlock;

	public string UI_OBJECTS_PATH;
	
	private static UIManager m_Instance;
	
	private Dictionary<string, UIBase> m_Caches;
	private Dictionary<string, UIBase> m_Preloads;
	/// <summary>
	/// Keyed by prefab name. A name already present makes ShowPopup do nothing, so at most one
	/// instance of each popup is registered.
	/// </summary>
	private Dictionary<string, UIBase> m_Popups;
	private Dictionary<string, UIBase> m_Overlays;
	private Dictionary<string, UIBase> m_ShareMenus;
	/// <summary>
	/// Popups in the order they were opened; the last element is the one Escape closes.
	/// </summary>
	private List<UIBase> 			   m_PopupOrderList;

	private UITransition m_CurrentTransition;

	/// <summary>
	/// Sets the instance that all static calls use and keeps the manager alive across scene loads.
	/// </summary>
	public static void Create(){
		GameObject uiManager = ResourceManager.LoadPrefab(UI_MANAGER_PATH);
		m_Instance = uiManager.GetComponent<UIManager> ();
		DontDestroyOnLoad (uiManager);
	}

	void Awake(){
		InitUIObjects ();
	}

	void InitUIObjects(){
		m_Caches		 = new Dictionary<string, UIBase>();
		m_Preloads		 = new Dictionary<string, UIBase>();
		m_Popups		 = new Dictionary<string, UIBase>();
		m_Overlays		 = new Dictionary<string, UIBase>();
		m_ShareMenus	 = new Dictionary<string, UIBase>();
		m_PopupOrderList = new List<UIBase> ();
	}

	/// <summary>
	/// Returns null when a popup of that name is already registered or its prefab fails to load.
	/// The callback goes to UIBase, which invokes it with the popup's data after the close
	/// animation.
	/// </summary>
	public static UIBase ShowPopup(string PopupName, Dictionary<string, object> Param = null, System.Action<object> Callback = null){
		UIBase uiBase = null;

		if(!m_Instance.m_Popups.ContainsKey(PopupName))
		{
			GameObject popup = m_Instance.LoadGameObject(PopupName);

			if(popup != null)
			{
				GameObject child = UIUtil.AddChild(m_Instance.m_Popup, popup);

				UIPopup newPopup = child.GetComponent<UIPopup>();
				newPopup.Init(Param, Callback);
				// The sheet becomes a child of the popup, which is how UIPopup.Hide later finds it
				// by its clone name.
				if(newPopup.UseBlackSheet){
					m_Instance.AddBlackSheet(child);
				}

               	UIPopup component = child.GetComponent<UIPopup> ();

				m_Instance.m_PopupOrderList.Add(component);

				m_Instance.m_Popups.Add(PopupName, component);
				// Order is the popup's index in the list when it opens: opening A and then B gives
				// A 0 and B 1.
				component.Order = m_Instance.m_PopupOrderList.Count - 1;

				uiBase = m_Instance.m_Popups[PopupName];
			}
		}
		return uiBase;
	}

	public static UIBase ShowOverlay(string OverlayName, Dictionary<string, object> Param = null, System.Action Callback = null){
		return null;
	}

	public static void Connection(bool flag){
		m_Instance.m_ConnectionBlock.SetActive (flag);
	}

	public static void ConnectionWait(bool flag){
		// Skips SetActive when the overlay is already in the requested state.
		if (IsConnectionWait ()==flag) {
			return;
		} else {
			m_Instance.m_ConnectionWait.SetActive (flag);
		}
	}

	public static bool IsConnectionWait(){
		return m_Instance.m_ConnectionWait.activeSelf;
	}

	/// <summary>
	/// Showing creates the header if it is missing, but not the footer; an existing footer is shown
	/// or hidden according to showFooter. Hiding turns off every registered share menu.
	/// </summary>
	public static void DrawShareMenu(bool flag, bool isUpdateImmediate = true, bool showFooter = true){
		if (flag && !m_Instance.m_ShareMenus.ContainsKey (HEADER))
		{
			m_Instance.CreateHeaderMenu (isUpdateImmediate);
		}
		
		foreach (var key in m_Instance.m_ShareMenus.Keys)
		{
			UIBase menu = m_Instance.m_ShareMenus [key];
			menu.gameObject.SetActive (flag);
			if (flag && key.Equals(FOOTER_SHORTCUT)) {
				GetFooterShortcut().gameObject.SetActive(showFooter);
			}
		}
	}

	/// <summary>
	/// This helper and the header helpers below create the header on first use and then delegate to
	/// HeaderMenu.
	/// </summary>
	public static void UpdateHeaderMenu(){
		if(!m_Instance.m_ShareMenus.ContainsKey (HEADER)){
			m_Instance.CreateHeaderMenu ();
		}
		((HeaderMenu)m_Instance.m_ShareMenus [HEADER]).UpdateHeader ();
	}
	/// <summary>
	/// The header must already exist, because this one does not create it; the same holds for
	/// ShowCoinShop.
	/// </summary>
	public static void UpdateHeaderMenu_LocalTest(){
		((HeaderMenu)m_Instance.m_ShareMenus [HEADER]).UpdateHeader_LocalTest ();
	}

	public static void ChangeCondAnimeCoin(bool flag) {
		if(!m_Instance.m_ShareMenus.ContainsKey (HEADER)){
			m_Instance.CreateHeaderMenu ();
		}
		((HeaderMenu)m_Instance.m_ShareMenus [HEADER]).ChangeCondAnimeCoin (flag);
	}
	
	/// <summary>
	/// Does nothing until a user exists, the tutorial is done and the master data is ready. Only
	/// then does GetHeaderMenu run, which may create the header.
	/// </summary>
	public static void OnCoverOnHeader(bool flag){
		//スマートロード対応
		if(!CryptographicProtection.IsUserCreated())	return;
		
		if(!StaticMonoBehaviour<UserDataManager>.instance.TutorialSystem.IsTutorialDone){
			return ;
		}
		
		if(StaticMonoBehaviour<MasterDataManager>.instance.IsReady)
		{
			HeaderMenu header = m_Instance.GetHeaderMenu();
			header.OnCover (flag);
		}
	}
	
	/// <summary>
	/// Returns null when the footer prefab fails to load; otherwise the footer is created once and
	/// cached under its name.
	/// </summary>
	public static FooterShortcut GetFooterShortcut()
	{
		if(!m_Instance.m_ShareMenus.ContainsKey (FOOTER_SHORTCUT)) {
			GameObject footer = m_Instance.LoadGameObject(FOOTER_SHORTCUT, SHARE_MENU);

			if(footer != null)
			{
				CanvasScaler canvasScaler = m_Instance.GetComponentInParent<CanvasScaler>();
				// For a centre anchor and pivot this places the footer flush with the bottom edge:
				// a reference height of 1920 and a footer height of 200 give -(960 - 100) = -860.
				float posY = -1.0f * (canvasScaler.referenceResolution.y * 0.5f - ((RectTransform)footer.transform).rect.height * 0.5f);
				GameObject child = UIUtil.AddChild(m_Instance.m_ShareMenu, footer, 0, posY, 0);
				
				FooterShortcut footerShortcut = child.GetComponent<FooterShortcut>();
				m_Instance.m_ShareMenus.Add(FOOTER_SHORTCUT, footerShortcut);
				return footerShortcut;
			}
		}
		else
		{
			return m_Instance.m_ShareMenus [FOOTER_SHORTCUT] as FooterShortcut;
		}

		return null;
	}

	public static void UpdateHeaderUseHeart(int num_use = 1){
		if(!m_Instance.m_ShareMenus.ContainsKey (HEADER)){
			m_Instance.CreateHeaderMenu ();
		}
		((HeaderMenu)m_Instance.m_ShareMenus [HEADER]).UseStamina(num_use);
	}
	public static void ShowCoinShop(){
		((HeaderMenu)m_Instance.m_ShareMenus [HEADER]).OnClickButton(3);
	}
	public static bool CheckHaveUsableHeart(int num = 1){//入場時に消費する体力をチェック
		Debug.Log ("-------------------------------------------------- UIManager.CheckHaveUsableHeart(num : " + num + ")");
		if(!m_Instance.m_ShareMenus.ContainsKey (HEADER)){
			m_Instance.CreateHeaderMenu ();
		}
		return ((HeaderMenu)m_Instance.m_ShareMenus [HEADER]).IsStaminaOK(num);
	}
	
	/// <summary>
	/// Removes the list slot only when order is below the current count, then removes the name
	/// entry.
	/// </summary>
	public static void RemovePopupReference(string PopupName, int order){
		if (m_Instance.m_PopupOrderList.Count > order) {
			m_Instance.m_PopupOrderList.RemoveAt(order);
		}

		m_Instance.RemoveReference(PopupName, m_Instance.m_Popups);
	}
	private void RemoveReference(string ObjectName, Dictionary<string, UIBase> ReferenceDict)
	{
		if(string.IsNullOrEmpty(ObjectName))	return;

		if(ReferenceDict.ContainsKey(ObjectName))
		{
			ReferenceDict.Remove(ObjectName);
		}
	}

	private GameObject LoadGameObject(string PrefabName, string Type = "")
	{
		string prefabPath = LoadPrefabPath(PrefabName, Type);
		GameObject prefab = ResourceManager.LoadPrefab(prefabPath);

		return prefab;
	}

	/// <summary>
	/// Plain concatenation with no separator added, so Type has to carry its own trailing slash, as
	/// "ShareMenu/" does.
	/// </summary>
	private string LoadPrefabPath(string Name, string Type = "")
	{
		return m_Instance.UI_OBJECTS_PATH + Type + Name;
	}

	private void AddBlackSheet(GameObject ParentObject)
	{
		GameObject sheet = LoadGameObject ("BlackSheet");
		GameObject child = UIUtil.AddChildNoDeltaReset (ParentObject, sheet);
		UIUtil.Backmost(child);
	}

	public static HeaderMenu GetHeaderMenuWithoutCreate()
	{
		if (m_Instance.m_ShareMenus.ContainsKey(HEADER))
		{
			return m_Instance.m_ShareMenus[HEADER] as HeaderMenu;
		}
		return null;
	}

	private HeaderMenu GetHeaderMenu()
	{
		if(!m_ShareMenus.ContainsKey(HEADER))
		{
			GameObject header = m_Instance.LoadGameObject(HEADER, SHARE_MENU);
	
			if(header != null)
			{
				CanvasScaler canvasScaler = GetComponentInParent<CanvasScaler>();
				// The mirror of the footer offset: a reference height of 1920 and a header height
				// of 150 give 960 - 75 = 885, the top edge.
				float posY = canvasScaler.referenceResolution.y * 0.5f - ((RectTransform)header.transform).rect.height * 0.5f;
                GameObject child = UIUtil.AddChild(m_Instance.m_ShareMenu, header, 0, posY, 0);

                HeaderMenu headerMenu = child.GetComponent<HeaderMenu>();
                m_ShareMenus.Add(HEADER, headerMenu);
                return headerMenu;
            }
        }
        else
        {
        	return m_ShareMenus [HEADER] as HeaderMenu;
        }

		return null;
	}

	private void CreateHeaderMenu(bool isUpdateImmediate = true)
	{
		HeaderMenu header = GetHeaderMenu ();

		if (isUpdateImmediate) {
			header.UpdateHeader ();
		}
	}

	/// <summary>
	/// Starts each popup's close animation and then clears the name map at once. CountPopup
	/// therefore reads 0, and ShowPopup can reopen the same names while the old instances are still
	/// closing.
	/// </summary>
	private void HideAllPopup(){
		foreach(var popup in m_Popups.Values)
		{
			if(popup != null)	popup.Hide();
		}

		m_Popups.Clear();
	}

	public static void ForceHidePopup(){
		m_Instance.HideAllPopup();
	}

	/// <summary>
	/// Escape hides the most recently listed popup. Pressing it again while that popup closes hits
	/// the Hide guard in UIBase and does nothing more.
	/// </summary>
	void Update(){
		if(Input.GetKeyDown(KeyCode.Escape)){
			int topIndex = m_PopupOrderList.Count - 1;
			if(topIndex >=0){
				UIBase popup = m_PopupOrderList[topIndex];
				if(popup != null)	popup.Hide();
			}
		}
	}

	public static int CountPopup(){
		return m_Instance.m_Popups.Count;
	}

	/// <summary>
	/// None reuses the WhiteFader entry with its Image disabled, so the timing is the same and
	/// nothing is visible. m_Transitions must be ordered like TransitionType, because the enum
	/// value is used as the index. Open popups are closed before the cover plays, and the share
	/// menus are hidden only once the screen is covered, just before cb.
	/// </summary>
	public static void OnSceneChange(Scenes targetScene, TransitionType transitionType, System.Action cb){
		TransitionType t = transitionType;
		if (transitionType == TransitionType.None)
		{
			t = TransitionType.WhiteFader;
		}
		m_Instance.m_CurrentTransition = m_Instance.m_Transitions[(int)t];
		
		if (transitionType == TransitionType.None)
		{
			Image image = m_Instance.m_CurrentTransition.GetComponentInChildren<Image>();
			image.enabled = false;
		}
		if (transitionType == TransitionType.WhiteFader)
		{
			Image image = m_Instance.m_CurrentTransition.GetComponentInChildren<Image>();
			image.enabled = true;
		}
		m_Instance.HideAllPopup ();
		// The fade-out sound plays only for the first transition, the one TransitionType.Default
		// indexes.
		if(m_Instance.m_CurrentTransition == m_Instance.m_Transitions[0])AudioManager.PlayEffect(AudioConstants.SE(SE.SE6_COMMON_FADE_OUT), 1f, 128);
		m_Instance.m_CurrentTransition.TransitionIn(()=>{
			DrawShareMenu(false);
			if (cb != null) {
				cb ();
			}
		});
	}

	public static void ShowMaintenence(bool flag){
		m_Instance.m_MaintenenceImage.SetActive (flag);
	}

	public enum TransitionType{
		Default,
		WhiteFader,
		None
	}

	public static GameObject GetFadeSheet(){
		return m_Instance.m_CurrentTransition.gameObject;
	}

	/// <summary>
	/// True from TransitionIn until the close clip of TransitionOut has finished.
	/// </summary>
	public static bool IsTransition(){
		return m_Instance.m_CurrentTransition.cover.activeSelf;
	}

	/// <summary>
	/// Uses the transition picked by the last OnSceneChange, so that call must have happened first;
	/// the input block is cleared before the cover starts to leave.
	/// </summary>
	public static void OnNewScene(){
		if(m_Instance.m_CurrentTransition == m_Instance.m_Transitions[0])AudioManager.PlayEffect(AudioConstants.SE(SE.SE7_COMMON_FADE_IN), 1f, 128);
		InputBlock (false);
		m_Instance.m_CurrentTransition.TransitionOut ();
	}
	
	/// <summary>
	/// Goes straight to the purchase popup once the age confirmation has been recorded. Otherwise
	/// it first shows PopupCommon with type 1, and the "confirm" value it returns decides the
	/// branch.
	/// </summary>
	public static void OpenMenuBuyDiamond(System.Action<object> cb = null){
		Debug.Log ("-------------------------------------------------- UIManager.OpenMenuBuyDiamond()");
		if (CryptographicProtection.IsFinishConfirmAge()) {
			ShowPopup ("PopupDiamondBuy", new Dictionary<string, object>(), cb);
		} else {
			Dictionary<string, object> param = new Dictionary<string, object> ();
			param ["title"] = "スターコイン初回購入確認";
			param ["message"] = "あなたのねんれいは20さいいじょうですか";
			param ["type"] = 1;
			param ["txtYes"] = "20歳未満";
			param ["txtNo"] = "20歳以上";
			ShowPopup ("PopupCommon", param, (data)=>{
				// A missing result or a missing "confirm" key leaves both purchase popups
				// unopened.
				if (data != null) {//アップデート挟み込み対応で何かのはずみでdataが無くなるのでチェック
					if (((Dictionary<string, object>)data).ContainsKey("confirm")) {
						if ((bool)((Dictionary<string, object>)data) ["confirm"]) {
							//20歳以上（はい）なのであとは進むだけ
							CryptographicProtection.CreateFinishConfirmAge();
							ShowPopup ("PopupDiamondBuy", new Dictionary<string, object>(), cb);
						} else {
							//20歳未満（いいえ）なので購入できず
							ShowPopup ("PopupDiamondBuyConfirmAge", new Dictionary<string, object>(), cb);
						}
					}
				}
			});
		}
	}
	
	public static void OpenMenuExchangeHeart(){
		ShowPopup ("PopupHeartsExchange", new Dictionary<string, object> (), null);
	}
	
	/// <summary>
	/// num_friend is the follower count minus one, with a floor of 0: 5 followers give 4, and a
	/// null or empty list gives 0.
	/// </summary>
	public static void OnButtonSearchFriend(System.Action<object> _CallBackOnDone = null){
		//フォロワー数を取得
		int num_follower = StaticMonoBehaviour<UserDataManager>.instance.Proxy.FollowersList!=null?StaticMonoBehaviour<UserDataManager> .instance.Proxy.FollowersList.Count:0;

		Dictionary<string, object> data = new Dictionary<string, object> ();
		if (0 < num_follower) {
			data ["num_friend"] = num_follower -1;
		} else {
			data ["num_friend"] = 0;
		}
		data ["max_friend"] = StaticMonoBehaviour<UserDataManager> .instance.Proxy.UserInfoData.max_friend;
		ShowPopup ("PopupFriendSearch", data, _CallBackOnDone);
	}

	/// <summary>
	/// Disabling the EventSystem stops all UI input; UIBase turns it off while clips play.
	/// </summary>
	public static void SetTouch(bool _enabled){
		m_Instance.m_EventSystem.enabled = _enabled;
	}
	
	/// <summary>
	/// 戦歴閲覧
	/// </summary>
	/// <param name="type">レッスン or ライブ</param>
	public static void ViewHistory(TYPE_HISTORY type){
		
		Debug.Log ("-------------------------------------------------- UIManager.ViewHistory(type : " + type + ")");

		Dictionary<string, object> data = new Dictionary<string, object> ();
		data ["type"] = (int)type;
		ShowPopup ("PopupHistory", data);
	}
	
	/// <summary>
	/// The unread count is reset right after the popup opens, not when it closes.
	/// </summary>
	public static void OnButtonInfo(System.Action<object> callback = null){
		string userToken = StaticMonoBehaviour<UserDataManager> .instance.Proxy.UserInfoData.crypted_user_id;
		string infoGateway = GlobalSettings.InfoGateWay (userToken);
		
		Dictionary<string, object> param = new Dictionary<string, object> ();
		param ["title"] = "お知らせ";
		param ["url"] = infoGateway;
		
		ShowPopup ("PopupWebview", param, callback);
		
		//アプリ起動時のはてな表示用
		StaticMonoBehaviour<UserDataManager>.instance.Proxy.NewsData.unread = 0;
	}
	
	/// <summary>
	/// The sprite is assigned whenever the coroutine calls back. Currency kinds answer within the
	/// same call, while the other kinds may take frames.
	/// </summary>
	public static Coroutine SetIconSprite(Image image, int obj_kind, int obj_id){
		return m_Instance.StartCoroutine(m_Instance.OpGetIconSprite(obj_kind, obj_id, (Sprite sprite)=>{
			image.sprite = sprite;
		}));
	}
	
	public static Coroutine GetIconSprite(int obj_kind, int obj_id, UnityEngine.Events.UnityAction<Sprite> onComplete){
		return m_Instance.StartCoroutine(m_Instance.OpGetIconSprite(obj_kind, obj_id, onComplete));
	}
	
	private IEnumerator OpGetIconSprite(int obj_kind, int obj_id, UnityEngine.Events.UnityAction<Sprite> onComplete){
		// A null callback ends at once, and a kind outside the six cases never invokes onComplete.
		if(onComplete == null)yield break;
		ItemIcon itemIcon = (ItemIcon)obj_kind;
		
		switch(itemIcon){
		case ItemIcon.KIND_COIN:
			onComplete(_spriteIcon.spriteCoin);
			yield break;
		case ItemIcon.KIND_HEART:
			onComplete(_spriteIcon.spriteHeart);
			yield break;
		case ItemIcon.KIND_DIAMOND:
			onComplete(_spriteIcon.spriteDiamond);
			yield break;
		case ItemIcon.KIND_CHARACTER:
			yield return StaticMonoBehaviour<ResourceManager>.instance.SetupCharacterThumbnailById(obj_id, onComplete);
			yield break;
		case ItemIcon.KIND_ITEM:
			yield return StaticMonoBehaviour<ResourceManager>.instance.SetupItemIconById(obj_id, onComplete);
			yield break;
		case ItemIcon.KIND_CHARACTER_PIECE:
			yield return StaticMonoBehaviour<ResourceManager>.instance.SetupCharacterPartsThumbnailById(obj_id, onComplete);
			yield break;
		}
	}
	
	public static Canvas GetCanvas(){
		return m_Instance.GetComponent<Canvas>();
	}
	
	// InputBlock
	public static void InputBlock(bool enable){
		m_Instance._inputBlock.gameObject.SetActive(enable);
	}
	
	public static bool IsInputBlock(){
		return m_Instance._inputBlock.gameObject.activeSelf;
	}
	
	//サロゲートペアチェック
	public static bool IsSurrogatePair (string str)	{
		bool result = false;
		return result;
	}
	
	//登録されている絵文字かチェック
	public static bool IsRegisteredTextCode (char c)	{
		return IsRegisteredTextCode(c.ToString());
	}
	public static bool IsRegisteredTextCode (string str)	{
		// True only when a non-empty string consists entirely of characters from the listed
		// Unicode blocks; the + rejects the empty string. A UTF-16 surrogate lies in none of these
		// blocks, so most emoji fail, and so does a lone surrogate char passed to the char
		// overload.
		if(System.Text.RegularExpressions.Regex.IsMatch(str, @"^(\p{IsHiragana}|[\p{IsKatakana}\u31F0-\u31FF\u3099-\u309C\uFF65-\uFF9F]|\p{IsBasicLatin}|\p{IsGeneralPunctuation}|\p{IsCurrencySymbols}|\p{IsLetterlikeSymbols}|\p{IsNumberForms}|\p{IsArrows}|\p{IsMathematicalOperators}|\p{IsEnclosedAlphanumerics}|\p{IsBoxDrawing}|\p{IsGeometricShapes}|\p{IsCJKSymbolsandPunctuation}|\p{IsEnclosedCJKLettersandMonths}|\p{IsCJKCompatibility}|\p{IsCJKUnifiedIdeographs}|\p{IsCJKCompatibilityIdeographs}|\p{IsHalfwidthandFullwidthForms})+$")) {
			return true;
		}
		return false;
	}
	
	//押下状態取得 ダイアログのためのEffectButton
	public static void SetActiveButtons(GameObject gameObject, bool active){
		// GetComponentsInChildren without includeInactive skips buttons on inactive objects, and
		// the same applies in SetEnableButtons.
		EffectButton[] buttons = gameObject.GetComponentsInChildren<EffectButton>();
		for(int i=0;i<buttons.Length;++i){
			buttons[i].SetButtonActive(active);
		}
	}
	
	// EffectButtonのスクリプト自体を無効化する。
	public static void SetEnableButtons(GameObject gameObject, bool enabled){
		EffectButton[] buttons = gameObject.GetComponentsInChildren<EffectButton>();
		for(int i=0;i<buttons.Length;++i){
			buttons[i].enabled = enabled;
		}
	}

	// Icons
	[System.Serializable]
	private class SpriteItemIcon
	{
		/// <summary>
		/// These sprites are returned directly for the coin, heart and diamond kinds, with no
		/// loading.
		/// </summary>
		public Sprite spriteCoin;
		public Sprite spriteHeart;
		public Sprite spriteDiamond;
	}

}
