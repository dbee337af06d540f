/*
 * Detects when the puzzle board has no possible match and runs a timed shuffle, either
 * automatically or when the player asks. Create must run first: it caches the input component and
 * builds three countdowns, which Update advances only while IsLock is false. The check countdown
 * calls CheckShuffle, which scans the board with IsNeedShuffle, starts ShuffleByAuto if no match
 * exists, and then restarts itself. ShuffleByAuto locks input and starts the two wait countdowns.
 * The first shuffles the pieces; the second plays the sound, clears the isInShuffle flag and
 * unlocks input. The flag is static, so every instance shares it and outside code reads it through
 * IsInShuffle.
 */
using UnityEngine;

public class ShuffleControl : MonoBehaviour
{
    /// <summary>
    /// Read-only static view of isInShuffle. It is true from the start of a shuffle until the
    /// effect countdown finishes.
    /// </summary>
    public static bool IsInShuffle { get { return isInShuffle; } }
    /// <summary>
    /// While this is true, Update returns at once and none of the three countdowns advance; Create
    /// sets it to true and nothing in this class sets it back.
    /// </summary>
    public bool IsLock { get; set; }

    /// <summary>
    ///     シャッフル中判定変数
    /// </summary>
    static bool isInShuffle = false;

    /// <summary>
    /// 自動シャッフルチェック用カウントダウン
    /// </summary>
    private Countdown cd_CheckShuffle;

    /// <summary>
    /// シャッフル待機用カウントダウン
    /// </summary>
    private Countdown cd_WaitShuffle;

    /// <summary>
    /// シャッフルエフェクト待機用カウントダウン
    /// </summary>
    private Countdown cd_WaitShuffleEffect;

    /// <summary>
    /// 入力管理クラス
    /// </summary>
    private PieceInput inputManager;

    /// <summary>
    /// パズル生成
    /// </summary>
    public void Create()
    {
        // シャッフル停止
        IsLock = true;

        // シャッフル中フラグを立てない
        isInShuffle = false;

        // 入力中クラスをキャッシュ
        inputManager = GameObject.Find("GameCamera").GetComponent<PieceInput>();

        // シャッフルカウンター生成
        cd_WaitShuffle = new Countdown(PuzzleDataManager.SHUFFLE_START_DELAY, () =>
        {
            // The pieces are shuffled only if time has not run out; after the board changes, the
            // idle-input timer is reset and any displayed hint is removed.
            if (!PuzzleManager.instance.TimeProcessor.IsEnd())
            {
                // パズルをシャッフルする
                PieceUtils.OnShuffle();

                // 入力時間をリセットする
                inputManager.ResetLastInputTime();
                
                // ヒント表示用パズルオブジェクトを削除する
                PieceUtils.HideHint();
            }
        });

        // シャッフルエフェクトカウンター生成
        cd_WaitShuffleEffect = new Countdown(PuzzleDataManager.SHUFFLE_EFFECT_TIME, () =>
        {
            // The flag is cleared and input unlocked only inside this branch, so if time has ended
            // when this fires, isInShuffle stays true and input stays locked.
            if (!PuzzleManager.instance.TimeProcessor.IsEnd())
            {
                // SEを鳴らす
                AudioManager.PlayEffect(AudioConstants.SE(SE.SE9_PUZZLE_SHUFFLE));
                
                // シャッフル終了を設定
                isInShuffle = false;
                
                // ヒントキャッシュをリセットする
                PieceUtils.ResetHintCache();
                
                // 入力クラスのロック解除
                inputManager.UnLock();
            }
        });

        // 自動シャッフルのチェックカウンター
        cd_CheckShuffle = new Countdown(PuzzleManager.CheckAutoShuffle_Time, () =>
        {
            // Fires when the check interval elapses; CheckShuffle restarts this countdown itself
            // through ResetAutoShuffleCheckTime.
            CheckShuffle();
        });

        // 自動シャッフルのチェック開始
        cd_CheckShuffle.Start(false);
    }

    /// <summary>
    /// フレーム更新
    /// </summary>
    public void Update()
    {
        if (IsLock)
        {
            return;
        }

        // シャッフル待機カウンター更新
        if (cd_WaitShuffle != null)
        {
            // The two shuffle countdowns keep ticking even when time is over or paused, so a
            // shuffle already under way completes; only the auto-check countdown below stops in
            // those states.
            cd_WaitShuffle.Update();
        }

        // シャッフルエフェクト待機カウンター更新
        if (cd_WaitShuffleEffect != null)
        {
            cd_WaitShuffleEffect.Update();
        }

        // 時間切れ・ポーズ中は、終了
        if (PuzzleManager.instance.TimeProcessor.IsEnd() ||
            PuzzleManager.instance.TimeProcessor.IsPaused)
        {
            return;
        }

        // カウンター更新
        if (cd_CheckShuffle != null)
        {
            cd_CheckShuffle.Update();
        }
    }

    /// <summary>
    /// 自動シャッフルを行う
    /// </summary>
    public void ShuffleByAuto()
    {
        // A second request during a running shuffle is ignored, so the countdowns are never
        // restarted partway through.
        if (isInShuffle) { return; }

        isInShuffle = true;

        // SEを鳴らす
        AudioManager.PlayEffect(AudioConstants.SE(SE.SE9_PUZZLE_SHUFFLE));

        // シャッフルカットインを再生
        float delaySkillManager = PuzzleManager.instance.SkillProcess.PlayHierarchyCutin(QUEST_CUTIN_ID.SHUFFLE,null);

        // 入力をロック
        inputManager.Lock();

        // シャッフルを開始
        cd_WaitShuffle.Start(true);
        // Both countdowns start at the same moment, so each delay is measured from here rather
        // than one after the other.
        cd_WaitShuffleEffect.Start(true);

        // コンボ停止
        PuzzleManager.instance.ComboProcessor.TimePause();
    }

    /// <summary>
    /// プレイヤーからシャッフルを行う
    /// </summary>
    public void ShuffleByPlayer()
    {
        if (isInShuffle) { return; }

        // HP切れ・ポーズ中は、中断
        if (PuzzleManager.instance.TimeProcessor.IsEnd() ||
            PuzzleManager.instance.TimeProcessor.IsPaused)
        {
            return;
        }

        // ヒント表示用パズルオブジェクトを削除する
        PieceUtils.HideHint();

        // シャッフル
        ShuffleByAuto();
    }

    /// <summary>
    /// シャッフルのチェック
    /// </summary>
    void CheckShuffle()
    {
        // シャッフル中なら終了
        if (isInShuffle) { return; }

        // HP切れ・ポーズ中は、中断
        if (PuzzleManager.instance.TimeProcessor.IsEnd() ||
            PuzzleManager.instance.TimeProcessor.IsPaused)
        {
            return;
        }
        
        // シャッフルが必要かどうか
        if (IsNeedShuffle())
        {
            // ヒント表示用パズルオブジェクトを削除する
            PieceUtils.HideHint();

            // シャッフル
            ShuffleByAuto();
        }

        // 自動シャッフル用タイマーをリセット
        ResetAutoShuffleCheckTime();
    }

    /// <summary>
    /// シャッフルリセット
    /// </summary>
    public void ResetAutoShuffleCheckTime()
    {
        // HP切れ・ポーズ中は、中断
        if (PuzzleManager.instance.TimeProcessor.IsEnd() ||
           PuzzleManager.instance.TimeProcessor.IsPaused)
        {
            return;
        }

        // The countdown is null before Create and after OnDestroy, and then nothing is restarted.
        if (cd_CheckShuffle != null)
        {
            cd_CheckShuffle.Start(false);
        }
    }

    /// <summary>
    /// シャッフルが必要かどうか
    /// </summary>
    bool IsNeedShuffle()
    {
        // Returns false at the first piece whose hint list has at least MINMUM_MATCH_COUNT
        // positions. For example, a piece reporting exactly that many hint cells means a match
        // exists and no shuffle is needed. Returns true only when no piece qualifies, which
        // includes a board with no pieces at all.
        for (int iY = 0; iY < PuzzleDataManager.MaxRow; iY++)
        {
            for (int iX = 0; iX < PuzzleDataManager.MaxColumn; iX++)
            {
                if (PieceUtils.GetObjectFromList(iX, iY))
                {
                    Piece piece = PieceUtils.GetObjectFromList(iX, iY).GetComponent<Piece>();
                    if (PieceUtils.GetHints(piece).Count >= PuzzleDataManager.MINMUM_MATCH_COUNT)
                    {
                        // シャッフル不要は、fasle
                        return false;
                    }
                }
            }
        }

        // シャッフル必要は、true
        return true;
    }

    /// <summary>
    /// 破棄時の処理
    /// </summary>
    public void OnDestroy()
    {
        // Clearing the countdowns makes Update and ResetAutoShuffleCheckTime skip them through
        // their null checks.
        cd_WaitShuffle = null;
        cd_WaitShuffleEffect = null;
        cd_CheckShuffle = null;
    }
}
