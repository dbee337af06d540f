/*
 * Runs the card list scene. Awake stores the start coroutine, which wires the back button, shows
 * the shared menu and fetches owned characters only when none are cached. It then builds the
 * character list, marks the scene READY and, after 1.5 seconds, shows the list tutorial until it
 * has been marked seen. UserAll retries the fetch until it succeeds or is forcibly ended, and
 * calls its optional callback only on the forced exit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Scene card list.
/// </summary>
public class SceneCardList : SceneBase
{
	[SerializeField]
	private Button _buttonBack = null;
	/// <summary>
	/// キャラクター一覧
	/// </summary>
	[SerializeField]
	private PopUpCharctorList popup = null;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		// Calling OnStart only creates the iterator; none of its body runs until something
		// iterates m_SceneStart.
		m_SceneStart = OnStart();
	}

	/// <summary>
	/// Ons the start.
	/// </summary>
	/// <returns>The start.</returns>
	private IEnumerator OnStart()
	{
		// ボタンのクリックイベントを設定する
		_buttonBack.onClick.AddListener(() =>OnButtonClick(_buttonBack));

		//メニューバーの表示
		UIManager.DrawShareMenu( true, true, true );

		//持っているキャラクタの情報をサーバから取得
		if( UserDataManager.instance.Proxy.UserCharacters == null ){
			yield return StartCoroutine( UserAll() );
		}

		// popup.Init reads Proxy.UserCharacters, so it has to follow the fetch above.
		yield return StartCoroutine( popup.Init() );

		//タップ可能にする
		m_State = SCENE_STATE.READY;
			
		yield return null;

		//チュートリアル再生
		yield return new WaitForSeconds(1.5f);
		SceneTutorialState state = UserDataManager.instance.Proxy.SceneTutorialState;
		if( !state.cardlist_scene ){
			// The seen flag is set and saved only inside the popup's done callback, so the
			// tutorial counts as seen only once that callback runs.
			UIManager.ShowPopup( "PopupTutorialCharacterList", null,  ( data ) =>{
				state.cardlist_scene = true;
				UserDataManager.instance.Proxy.SceneTutorialState = state;
				UserDataManager.instance.SaveUserData( UserDataType.SCENE_TUTORIAL_STATE );
			});
		}
	}


	public IEnumerator UserAll(System.Action cb=null)
	{
		var packet = UserDataManager.instance.FetchUserCharacters( false );
		//レスポンスが帰ってくるまで１秒間隔で監視
		while( !packet.isSucceeded )
		{
			// Polls once per second while the request is in flight, then waits one more frame
			// before checking the result.
			while( packet.isBusy )
			{
				yield return new WaitForSeconds( 1.0f );
			}

			//WebViewを開いていた場合そちらを保管する事も考え、一フレーム停止
			yield return new WaitForEndOfFrame();

			//強制的に抜けてきたら失敗した場合
			if( packet.isForced ){
				//nullはないけど、念のため・・・
				if( cb != null ){ cb(); }
				yield break;
			}

			//リクエスト処理が正常終了しているかを監視
			//失敗したらもう一度投げてみる
			//成功していたらここからは抜ける
			if( !packet.isSucceeded ){
				// A failed, non-forced request is reissued as a new packet, so retries continue
				// with no limit.
				packet = UserDataManager.instance.FetchUserCharacters( false );
			}
		}

	}

	/// <summary>
	/// ボタンクリック時の処理
	/// </summary>
	/// <param name="button">クリックされたボタン</param>
	private void OnButtonClick( Button button )
	{
		if( button == _buttonBack )
		{
			SceneDirector.instance.NextScene( Scenes.SELECTLIST );
		}
	}

}
