/*
 * Sets up the deck editing scene. It initialises the deck frame, loads character pieces when none
 * are cached, and marks the scene ready. About 1.5 s later, the deck tutorial popup is shown if
 * its flag is unset; closing the popup sets and saves the flag so it does not appear again. The
 * back button returns to the selection list scene.
 */
using System.Collections;

using UnityEngine;
using ApiData;

public class PartySelect2 : SceneBase {

	[SerializeField]
	private DeckFrame	deck		= null;

	//----------------------------------------------------------------------------
	#region MonoBehaviour Events
	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake() {
		UIManager.UpdateHeaderMenu();
		UIManager.DrawShareMenu(true, true, true);
		m_SceneStart = OnStart();
	}

	private IEnumerator OnStart()
	{
		deck.Init();
		// The character piece request runs only when no data is cached, and READY is set only
		// after it completes.
		if (StaticMonoBehaviour<ApiDataManager>.instance.GetApiData(ApiDataEnum.CHARACTER_PIECE) == null)
		{
			yield return StartCoroutine(StaticMonoBehaviour<UserDataManager>.instance.RequestCharacterPieceAll(null));
		}
		m_State = SCENE_STATE.READY;
		yield return null;
		yield return new WaitForSeconds(1.5f);
		var tutorialState = StaticMonoBehaviour<UserDataManager>.instance.Proxy.SceneTutorialState;
		if (!tutorialState.partyselect2_scene)
		{
			UIManager.ShowPopup("PopupTutorialDeck", null, (data) =>
				{
					tutorialState.partyselect2_scene = true;
					StaticMonoBehaviour<UserDataManager>.instance.Proxy.SceneTutorialState = tutorialState;
					StaticMonoBehaviour<UserDataManager>.instance.SaveUserData(UserDataType.SCENE_TUTORIAL_STATE);
				});
		}
	}
	#endregion

	#region Advanced Features

	public void OnBack(){
		SceneDirector.instance.NextScene(Scenes.SELECTLIST, null, UIManager.TransitionType.Default);
	}

	#endregion
}
