/*
 * Builds the character list under spownTrans: a frame for each owned character, then, when the
 * master list is longer than the owned list, a divider and a frame with piece data for each
 * unowned one. An owned frame's button opens a three-page panel (compose, skill, evolution) that
 * slides horizontally. Each page receives a reset coroutine that rebuilds the list and refreshes
 * the page for the character in clickCharaMstId. Creating an unowned character sends a request,
 * plays a get-character effect, refetches owned characters and rebuilds the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Popup character list.
/// </summary>
public class PopUpCharctorList : MonoBehaviour 
{
	[SerializeField]
	private RectTransform spownTrans = null;
	[SerializeField]
	private GameObject charframe = null;
	[SerializeField]
	private GameObject line = null;
	[SerializeField]
	private GameObject noMemberFrame = null;
	[SerializeField]
	private Sprite[] uiHeroSprites = null;
	[SerializeField]
	private GameObject content = null;
	[SerializeField]
	private RectTransform rootCompose = null;
	[SerializeField]
	private RectTransform transSlide = null;

	/// <summary>
	/// Master id of the character whose compose button was last pressed; -1 until then and set back
	/// to -1 by Init. Tab switches and resets look the user character up by it.
	/// </summary>
	private int clickCharaMstId = -1;

	[SerializeField]
	private ComposePage composePage = null;
	[SerializeField]
	private SkillPage skillPage = null;
	[SerializeField]
	private EvolutionPage evoPage = null;
	[SerializeField]
	private EffectButton[] buttonTab = null;

	[SerializeField]
	private GetCharacterEffect prefabGetCharaEffect = null;
	/// <summary>
	/// Effect from the latest creation request; onGetPopUP reads its id and then deletes it.
	/// </summary>
	GetCharacterEffect insCharaEffect = null;

	/// <summary>
	/// Reloaded by each MakeUserCharacter call; its count compared with the owned count decides
	/// whether unowned characters are listed.
	/// </summary>
	List<MasterData.MasterCharcter> masterChara = null;
	List<MasterData.MasterCharcter> noMemberChara = null;

	/// <summary>
	/// Piece data for all characters; NomenberSpown matches entries by character_id.
	/// </summary>
	List<ApiData.CharacterPiece> pieces = null;


	///表示画面種別
	public enum Tab : int
	{
		/// <summary>
		/// The values index buttonTab in ClickTabLock, so the tab buttons must be ordered the same
		/// way.
		/// </summary>
		Compose = 0,
		Skill,
		Evo,

		MAX_NUM
	}



	/// <summary>
	/// MakeUserCharacter must run first because it loads masterChara, which the count check below
	/// reads.
	/// </summary>
	public IEnumerator Init(bool isHide = true) 
	{
		clickCharaMstId = -1;

		//持っているユーザキャラを画面出力
		MakeUserCharacter(isHide);

		//持っていないキャラもいる場合は、もっていないキャラを画面出力
		List< ApiData.UserCharacter > user = UserDataManager.instance.Proxy.UserCharacters;
		// Example: 12 master characters and 9 owned gives true, so a divider and up to 3 unowned
		// frames are added.
		bool isNotHaveCharaAll = masterChara.Count > user.Count;
		if( isNotHaveCharaAll )
		{
			//情報がない時だけ取りに行く
			if( ApiDataManager.instance.GetApiData( ApiDataEnum.CHARACTER_PIECE ) == null ) {
				yield return StartCoroutine( UserDataManager.instance.RequestCharacterPieceAll() );
			}

			pieces = (List<ApiData.CharacterPiece>)ApiDataManager.instance.GetApiData( ApiDataEnum.CHARACTER_PIECE );
			MakeNomemberCharacter();
		}

		yield return null;
	}


	/// <summary>
	/// ユーザが選択しているキャラクタを画面に出力する
	/// </summary>
	void MakeUserCharacter( bool isHide = true )
	{
		//タブの子要素を全て破棄
		UIUtil.DestoryChild( content.transform );
		// Resets pass false so the open panel stays visible while the list is rebuilt.
		if( isHide )
		{
			OnHideComposePage();
		}

		List<ApiData.UserCharacter> user = UserDataManager.instance.Proxy.UserCharacters;

		//マスターデータを取得
		masterChara = MasterDataManager.instance.FindCharaOnly();

		// The icon runs the frame's own handler; the basic button opens the compose panel for that
		// character.
		for( int i=0; i < user.Count; i++ ){
			var prefab = Instantiate( charframe, spownTrans ) ;
			var script = prefab.GetComponent< BasicMemberFrame >();
			script.Setup( user[ i ] );
			script.onClickIcon = script.OnBasicIconClick;
			script.onClickBasicButton = OnComposeClick;
		}
	}

	/// <summary>
	/// ユーザキャラクタのマスタID一覧でマスターデータからキャラクタ一覧を抜いて作成していないキャラを表示
	/// </summary>
	void MakeNomemberCharacter()
	{
		//区切りを表示
		Instantiate( line, spownTrans );

		//作成していないキャラを抽出
		noMemberChara = FindNoMeberCharacter();

		//出力
		NomenberSpown();
	}


	/// <summary>
	/// キャラクター合成リセット
	/// </summary>
	/// <returns></returns>
	public IEnumerator ResetCompose()
	{
		//画面生成
		MakeUserCharacter(false);

		//リセット用処理を渡す
		composePage.OnParentReset = ResetCompose();

		List<ApiData.UserCharacter> user = UserDataManager.instance.Proxy.UserCharacters;

		//持っていないキャラもいる場合は、もっていないキャラを画面出力
		bool isNotHaveCharaAll = masterChara.Count > user.Count;
		if( isNotHaveCharaAll )
		{
			MakeNomemberCharacter();
		}
		// A new ResetCompose iterator was stored on the page above, because an iterator that has
		// run to the end cannot be restarted.
		composePage.Reset( UserDataManager.instance.GetUserCharacterByMasterId(clickCharaMstId) );
		yield return null;
	}

	/// <summary>
	/// スキル強化のリセット
	/// </summary>
	/// <returns></returns>
	public IEnumerator ResetSkill()
	{
		//画面生成
		MakeUserCharacter(false);

		//リセット用処理を渡す
		skillPage.OnParentReset = ResetSkill();

		List<ApiData.UserCharacter> user = UserDataManager.instance.Proxy.UserCharacters;

		//持っていないキャラもいる場合は、もっていないキャラを画面出力
		bool isNotHaveCharaAll = masterChara.Count > user.Count;
		if( isNotHaveCharaAll )
		{
			MakeNomemberCharacter();
		}
		skillPage.Reset( UserDataManager.instance.GetUserCharacterByMasterId(clickCharaMstId) );
		yield return null;
	}

	/// <summary>
	/// 進化のリセット
	/// </summary>
	/// <returns></returns>
	public IEnumerator ResetEvo()
	{
		//画面生成
		MakeUserCharacter(false);


		List<ApiData.UserCharacter> user = UserDataManager.instance.Proxy.UserCharacters;

		//持っていないキャラもいる場合は、もっていないキャラを画面出力
		bool isNotHaveCharaAll = masterChara.Count > user.Count;

		//リセット用処理を渡す
		evoPage.OnParentReset = ResetEvo();
		if( isNotHaveCharaAll )
		{
			// Unlike Init, this path requests piece data again whenever some characters are
			// unowned, without checking the cache.
			yield return StartCoroutine( UserDataManager.instance.RequestCharacterPieceAll() );
			MakeNomemberCharacter();
		}

		evoPage.Reset( UserDataManager.instance.GetUserCharacterByMasterId(clickCharaMstId) );
	}


	/// <summary>
	/// 作成していないキャラを抽出
	/// </summary>
	/// <returns>The nomeber character.</returns>
	List<MasterData.MasterCharcter> FindNoMeberCharacter()
	{

		List<MasterData.MasterCharcter> returnMt = new List<MasterData.MasterCharcter>();

		for( int i = 0, num = masterChara.Count; i < num; i++ )
		{
			MasterData.MasterCharcter mt = masterChara[i];
			// Owned characters are skipped by master id, so the result keeps master list order.
			if( UserDataManager.instance.GetUserCharacterByMasterId( mt.id ) != null ) { continue; }

			returnMt.Add( mt );
		}
			
		return returnMt;
	}


	/// <summary>
	/// 作成していないキャラをスポーン
	/// </summary>
	void NomenberSpown()
	{
		for( int i = 0, num = noMemberChara.Count; i < num; i++ )
		{
			MasterData.MasterCharcter ms = noMemberChara[ i ];
			// Ownership is checked again here, so a character obtained after filtering gets no
			// unowned frame.
			if( UserDataManager.instance.GetUserCharacterByMasterId( ms.id ) != null ) { continue; }

			var prefab = Instantiate( noMemberFrame, spownTrans).GetComponent< NoMemberFrame >();
			// List.Find gives null when no piece entry matches, and that null is passed on to
			// SetUp.
			prefab.SetUp( 
				ms ,
				pieces.Find( e => e.character_id == ms.id ) 
			);
			prefab.onClickIcon = OnNoMemberIconClick;
			prefab.onClickCreate = OnNoMemberCreateClick;
			prefab.onClickQuest = OnNoMemberQuestClick;
		}
	}


	/// <summary>
	/// アイコンクリック
	/// </summary>
	private void OnIconClick( BasicMemberFrame icon )
	{
		Dictionary<string, object> dicData = new Dictionary<string, object>();
		dicData["id"] = icon.paramChar.master_id;
		UIManager.ShowPopup( "PopupCharacterDetail", dicData );
	}


	/// <summary>
	/// 合成クリック処理
	/// </summary>
	/// <param name="icon">Icon.</param>
	private void OnComposeClick( BasicMemberFrame icon )
	{

		// Stored so tab switches and resets can look this character up again.
		clickCharaMstId = icon.paramChar.master_id;

		//合成ページのアクティブ化し、開く
		rootCompose.gameObject.SetActive( true ); 
		composePage.OnParentReset = ResetCompose();
		composePage.Init(  icon.paramChar );
		// Slide x 0 shows the compose page; the skill and evolution tabs use -720 and -1440.
		transSlide.anchoredPosition = new Vector2( 0, 0 );

		ClickTabLock( (int)Tab.Compose );
	}

	/// <summary>
	/// 未作成キャラクリックアイコン処理
	/// </summary>
	private void OnNoMemberIconClick( NoMemberFrame icon )
	{
		Dictionary<string, object> dicData = new Dictionary<string, object>();
		dicData["id"] = icon.ParamChara.id;
		// The detail popup gets the master id and this character's piece entry, which may be null.
		dicData["piece"] = icon.ParamPiece;
		UIManager.ShowPopup( "PopupCharacterDetail", dicData );
	}

	private void OnNoMemberCreateClick( NoMemberFrame icon )
	{
		StartCoroutine( OnCharacterMake( icon.ParamChara.id ) );
	}

	/// <summary>
	/// 未作成キャラのクエストボタン処理
	/// </summary>
	private void OnNoMemberQuestClick( NoMemberFrame button )
	{
		Dictionary<string, object> dicData = new Dictionary<string, object>();
		dicData["mst_chara_id"] = button.ParamChara.id;
		dicData["piece"] = button.ParamPiece;
		UIManager.ShowPopup( "PopupCharaFragmentStageList", dicData );

	}

	IEnumerator OnCharacterMake( int character_master_id )
	{
		// Waits on the manager-wide busy flag rather than on this request, then checks this packet
		// number; on failure the coroutine simply ends.
		int packetNumber = UserDataManager.instance.RequestCharacterMakePiece( character_master_id ); 
		//busyが外れるまで待機
		while( UserDataManager.instance.IsBusy )
		{
			yield return new WaitForSeconds( 1.0f );
		}

		//WebViewを開いていた場合そちらを保管する事も考え、一フレーム停止
		yield return new WaitForEndOfFrame();

		//リクエスト処理が正常終了しているかを確認
		//trueだったら本処理に進む
		//falseだったら処理はここまで
		if( !HTTP.PacketSuccession( packetNumber ) ){
			yield break;
		}

		//メニューバーを隠す
		UIManager.DrawShareMenu( false, true, true );

		// The effect is parented to this object's parent, which must have a RectTransform; its end
		// callback GetPopup continues the flow.
		insCharaEffect = Instantiate( prefabGetCharaEffect, transform.parent.GetComponent< RectTransform >() ) as GetCharacterEffect;
		insCharaEffect.character_master_id = character_master_id;
		insCharaEffect.CbEnd = GetPopup;
		yield return StartCoroutine( insCharaEffect.Init() );
	}

	public void GetPopup()
	{
		StartCoroutine( onGetPopUP() );
	}

	public IEnumerator onGetPopUP()
	{
		//ユーザのカード情報リクエスト
		bool isSucceeded = true;
		// isSucceeded becomes false only if the fetch invokes its failure callback.
		yield return StartCoroutine( UserDataManager.instance.FetchUserCharacterFinish( () => isSucceeded = false ) );


		//メニューバーの表示
		UIManager.DrawShareMenu( true, true, true );

		// On failure the effect is not deleted and the list is not rebuilt.
		if( isSucceeded )
		{
			Dictionary<string, object> dic = new Dictionary<string, object>();
			dic["character_master_id"] = insCharaEffect.character_master_id;
			insCharaEffect.Delete();
			UIManager.ShowPopup( "PopupCharaMakePiece", dic );
			// Init runs with isHide true, so the compose panel closes and the list is rebuilt from
			// the refreshed characters.
			yield return StartCoroutine( Init() );
		}
	}

	/// <summary>
	/// 合成ページを非表示にする
	/// </summary>
	public void OnHideComposePage()
	{
		rootCompose.gameObject.SetActive( false );
	}


	//==============================================
	//押されたボタンによってスライド移動 
	//==============================================
	public void OnTabCompose()
	{
		Vector2 ToPos = new Vector2( 0, 0 ) ;
		// Compares rounded-up x positions, so pressing the tab of the page already shown returns
		// without reinitialising it.
		int toV = Mathf.CeilToInt(ToPos.x);
		int fromV = Mathf.CeilToInt(transSlide.anchoredPosition.x);
		if( fromV == toV )
		{
			return;
		}
		composePage.OnParentReset = ResetCompose();
		composePage.Init( UserDataManager.instance.GetUserCharacterByMasterId(clickCharaMstId) );
		transSlide.anchoredPosition = ToPos;

		ClickTabLock( (int)Tab.Compose );
	}
	public void OnTabSkill()
	{
		// The skill page lies 720 units right of the compose page, so the slide moves 720 left.
		Vector2 ToPos = new Vector2( -720, 0 ) ;
		int toV = Mathf.CeilToInt(ToPos.x);
		int fromV = Mathf.CeilToInt(transSlide.anchoredPosition.x);
		if( fromV == toV )
		{
			return;
		}
		skillPage.OnParentReset = ResetSkill();
		skillPage.Init( UserDataManager.instance.GetUserCharacterByMasterId(clickCharaMstId) );
		transSlide.anchoredPosition = ToPos;

		ClickTabLock( (int)Tab.Skill );
	}

	public void OnTabEvo()
	{
		// The evolution page lies two page widths right of compose.
		Vector2 ToPos = new Vector2( -1440, 0 ) ;

		int toV = Mathf.CeilToInt(ToPos.x);
		int fromV = Mathf.CeilToInt(transSlide.anchoredPosition.x);
		if( fromV == toV )
		{
			return;
		}
		evoPage.OnParentReset = ResetEvo();
		evoPage.Init( UserDataManager.instance.GetUserCharacterByMasterId(clickCharaMstId) );
		transSlide.anchoredPosition = ToPos;

		ClickTabLock( (int)Tab.Evo );
	}

	private void ClickTabLock( int index )
	{
		// Disables the current tab's button and enables every other one; an index outside the
		// array leaves all of them enabled.
		for( int i=0; i<buttonTab.Length; ++i )
		{
			if( i == index )
			{
				buttonTab[i].SetButtonActive( false );
			}
			else
			{
				buttonTab[i].SetButtonActive( true );
			}
		}
	}

	/// <summary>
	/// 非表示にしておくだけなので、値は残したまま
	/// </summary>
	public void Hide()
	{
		//タブの子要素を全て破棄
		UIUtil.DestoryChild( content.transform );
	}

}
