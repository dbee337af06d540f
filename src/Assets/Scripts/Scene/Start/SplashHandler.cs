/*
 * Holds the splash for 3.5 s with a Pro license or 6.5 s otherwise, then fades white into START.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SplashHandler : MonoBehaviour
{
    IEnumerator Start()
    {
        var waitTime = 6.5f;
        if (Application.HasProLicense()) waitTime = 3.5f;

        yield return new WaitForSeconds(waitTime);

		SceneDirector.instance.NextScene(Scenes.START, null, UIManager.TransitionType.WhiteFader);
    }
}
