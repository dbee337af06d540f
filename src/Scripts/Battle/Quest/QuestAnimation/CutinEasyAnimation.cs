/*
 * Shows a target object, then after a fixed duration, timed by a DOTween delayed call, runs an
 * optional callback. After that it either destroys this whole GameObject or hides the target
 * again. Awake sets the starting visibility from isStartHide. Play returns the duration so callers
 * can wait on it; PlayFunc does the same with no return value, for use by the animation component.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;


/**
* アタックエフェクトのかんりもくてき
* と言ってもあれだ、基本設定して、あとはAnimatorで書き込まなければならない内容をするだけ
*/
public class CutinEasyAnimation : MonoBehaviour
{
    public QUEST_CUTIN_ID cutin;

    // 表示/非表示を設定する対象のオブジェクト
    public GameObject target;

    // 全体のアニメがどれくらいかかるか
    public float duration;

    // スタート時に非表示にするかのフラグ
    public bool isStartHide = true;

    // 自動で消すかどうか
    public bool isAutoDestory;

    // 自動で非アクティブにするか
    public bool isAutoStop= true;

    /// <summary>
    /// Awake runs on instantiation, so a Play call made right after Instantiate still re-enables
    /// the target.
    /// </summary>
    private void Awake()
    {
        //フラグで初期化
        target.SetActive(!isStartHide);
    }

    /// <summary>
    /// 表示演出を開始する
    /// </summary>
    /// <param name="cb">終了時のコールバック内容（nullなら無視される）</param>
    /// <returns>演出にかかる時間</returns>
    public float Play(System.Action cb = null)
    {
        target.SetActive(true);
        // The callback runs before the destroy or hide, and isAutoDestory takes priority over
        // isAutoStop; with both false the target stays shown.
        DOVirtual.DelayedCall(duration
            , () => {
                if (cb != null)
                {
                    cb();//コールバックがあるなら返す
                }

                if (isAutoDestory)
                {//自動で消す
                    Destroy(gameObject);
                }
                else if (isAutoStop)
                {//自動で非アクティブ
                    target.SetActive(false);
                }
            });
        return duration;
    }

    /// <summary>
    /// アニメーションコンポーネント用
    /// </summary>
    /// <param name="cb">終了時のコールバック内容（nullなら無視される）</param>
    public void PlayFunc(System.Action cb = null)
    {
        target.SetActive(true);
        // Same sequence as Play: show, wait for duration, callback, then destroy or hide.
        DOVirtual.DelayedCall(duration
            , () => {
                if (cb != null)
                {
                    cb();//コールバックがあるなら返す
                }

                if (isAutoDestory)
                {//自動で消す
                    Destroy(gameObject);
                }
                else if (isAutoStop)
                {//自動で非アクティブ
                    target.SetActive(false);
                }
            });
    }


}
