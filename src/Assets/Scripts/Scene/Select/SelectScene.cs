/*
 * Character select hub scene. It shows the shared menu, sets READY, then after a 1.5 s pause shows
 * the character tutorial popup if it has not been seen. The public handlers each switch to another
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectScene : SceneBase
{
    /////////////// MonoBehaviours ///////////////
    void Awake()
    {
        m_SceneStart	= OnStart();
    }

    /////////////// Private Functions ///////////////
    IEnumerator OnStart()
    {
        UIManager.DrawShareMenu(true, true, true);

		m_State	= SCENE_STATE.READY;

        yield return null;

        // 演出
        yield return new WaitForSeconds(1.5f);

        // チュートリアル
        var tutorialState = StaticMonoBehaviour<UserDataManager>.instance.Proxy.SceneTutorialState;
        // The seen flag is set and saved only inside the popup's callback, so the popup shows
        // again until that callback runs.
        if ( tutorialState.select_scene == false ) {
            UIManager.ShowPopup("PopupTutorialCharacter", null, (data) => {
                tutorialState.select_scene = true;
                StaticMonoBehaviour<UserDataManager>.instance.Proxy.SceneTutorialState = tutorialState;
                StaticMonoBehaviour<UserDataManager>.instance.SaveUserData(UserDataType.SCENE_TUTORIAL_STATE);
            });
        }
    }

    public void OnCharacterList()
    {
        SceneDirector.instance.NextScene(Scenes.CARDLIST);
    }

    public void OnPartySelect()
    {
		SceneDirector.instance.NextScene(Scenes.PARTYSELECT2);
    }

    public void OnItemSelect()
    {
		SceneDirector.instance.NextScene(Scenes.ITEMLIST);
    }
	
    public void OnBack()
    {
        SceneDirector.instance.NextScene(Scenes.MAIN);
    }
}
