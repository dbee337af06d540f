/*
 * Confirmation popup for resuming a saved puzzle. YES reloads the stage and quest lists for the
 * event and quest stored in the puzzle save, then moves to the puzzle game scene. NO asks the
 * server to clear the puzzle save, waits for that request, deletes the local save file and closes.
 * Both handlers share the _coroutine field as a guard so that only one of these coroutines runs at
 * a time, and each path sets it back to null when it finishes or aborts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupConfirmRestartPuzzle : UIPopup
{
    /// <summary>
    /// Holds the running YES or NO coroutine; while it is non-null, further taps on either button
    /// are ignored.
    /// </summary>
    Coroutine _coroutine = null;

    public override void Init(Dictionary<string, object> _Data, System.Action<object> _CallBackOnDone)
    {
        // With null data, base.Init is not called and the guard is not reset.
        if (_Data == null)
        {
            //デフォルトとしていなかった場合は何もしない
            return;
        }
        _coroutine = null;
        base.Init(_Data, _CallBackOnDone);
    }

    public void OnYES()
    {
        if (_coroutine == null)
        {
            _coroutine = StartCoroutine(RestartData());
        }
    }

    public void OnNO()
    {
        // セーブデータのクリアを要求し、ローカルの保存ファイルを削除する(受信成否は問わない)
        if (_coroutine == null)
        {
            _coroutine = StartCoroutine(ResetData());
        }
    }

    IEnumerator ResetData()
    {
        // The result of the clear request is never checked; this only polls ApiDataManager once
        // per second until its busy flag drops.
        StaticMonoBehaviour<ApiDataManager>.instance.RequestClearPuzzleSave();
        // 受け取り動作が終了するまで待つ
        while (StaticMonoBehaviour<ApiDataManager>.instance.IsBusy)
        {
            yield return new WaitForSeconds(1f);
        }

        // ローカルの保存ファイルを削除する
        Helper.DeleteDataFile("gamedata.json");

        Hide();
        // Cleared after Hide, so another tap could start again if the object is still active.
        _coroutine = null;
    }

    IEnumerator RestartData()
    {
        // The event and quest ids from the loaded save feed both requests below.
        PuzzleSaveData puzzleSaveData = StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleLoad.puzzleSataData;
        // ステージリストのリクエスト
        int packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestStageList(
                                        puzzleSaveData.event_id, puzzleSaveData.quest_id);
        // Polls every frame, unlike ResetData, which polls once per second.
        while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
        {
            yield return null;
        }

        // On failure the popup stays open and the guard is cleared, so YES can be tried again.
        if (!HTTP.PacketSuccession(packetNumber))
        {
            // パケットの送信に失敗
            _coroutine = null;
            yield break;
        }

        // クエストリストのリクエスト
        packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestQuestListEvent(puzzleSaveData.event_id);
        while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
        {
            yield return null;
        }

        if (!HTTP.PacketSuccession(packetNumber))
        {
            // パケットの送信に失敗
            _coroutine = null;
            yield break;
        }

        // パケットの送信に成功
        _coroutine = null;
        // The guard is cleared before the scene change is requested.
        SceneDirector.instance.NextScene(Scenes.PUZZLEGAME, null, UIManager.TransitionType.Default);
        yield return null;
    }

    IEnumerator execRestartPuzzle()
    {
        bool isSucceeded = false;
        if (isSucceeded)
        {
            m_CallBackOnDone = null;
            SceneDirector.instance.NextScene(Scenes.PUZZLEGAME, null, UIManager.TransitionType.Default);
        }
        else
        {
            //ローカルの保存ファイルを削除する
            Helper.DeleteDataFile("gamedata.json");

            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict["title"] = "データ不具合";
            dict["message"] = "セーブデータに問題があったため\nプレイ再開処理を中断します";
            dict["type"] = 0;
            UIManager.ShowPopup("PopupCommon", dict, m_CallBackOnDone);
        }

        this.Hide();

        yield break;


    }
}
