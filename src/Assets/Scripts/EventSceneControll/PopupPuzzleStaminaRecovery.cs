/*
 * Pressing OK starts one coroutine. It asks ApiDataManager to recover stamina, waits until the
 * manager is no longer busy, clears the restoration flag and hides the popup.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 保存前に終わったクエストのスタミナを返す
/// </summary>
public class PopupPuzzleStaminaRecovery : UIPopup
{
    Coroutine _coroutine = null;

    public void OnOK()
    {
        // Repeated taps are ignored while a recovery coroutine is still running.
        if (_coroutine == null)
        {
            _coroutine = StartCoroutine(RecoveryStamina());
        }
    }

    IEnumerator RecoveryStamina()
    {
        StaticMonoBehaviour<ApiDataManager>.instance.PuzzleStaminaRecovery();
        while (StaticMonoBehaviour<ApiDataManager>.instance.IsBusy)
        {
            yield return null;
        }

        StaticMonoBehaviour<UserDataManager>.instance.Proxy.IsRestorationData = false;

        Hide();
        _coroutine = null;
    }
}
