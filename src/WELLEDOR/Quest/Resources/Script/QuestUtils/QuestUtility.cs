/*
 * Works out how many enemy waves the current quest has and stores it in the shared static
 * MaxNowWave, capped at MAX_WAVE_NUM. A fresh challenge counts the entries of the start data's
 * enemy map. A resumed game counts the distinct wave indices among its saved enemies.
 */
using UnityEngine;
using System.Linq;

public class QuestUtility {

    public static int MaxNowWave = 0;
    public const int MAX_WAVE_NUM = 4;          // 最大ウエーブ数
    public const int CONTINUE_DIA = 20;

    //! ウェーブ数を設定
    public static void WaveNumSet()
    {
        var startData = StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleStart;    // 挑戦
        var loadData = StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleLoad;      // ゲーム継続
        int waveNum = 0;
        if (startData != null) {
            waveNum = startData.enemy.Values.Count;
        } else if (loadData != null) {
            // For example, saved enemies with wave indices 0, 0, 1, 2 form three groups, so there
            // are three waves.
            waveNum = loadData.puzzleSataData.charaSaveDataList.enemy_list_data.GroupBy(e => e.wave_index).Count();
        } else {
            // With neither start nor load data, it falls back to the maximum and fails a debug
            // assertion.
            waveNum = MAX_WAVE_NUM;
            System.Diagnostics.Debug.Assert(false, "ウェーブ設定が間違っています。");
        }

        Debug.Assert(MAX_WAVE_NUM >= waveNum, "最大Wave数を超えています: " + waveNum);

        MaxNowWave = Mathf.Min(MAX_WAVE_NUM, waveNum);
    }
}
