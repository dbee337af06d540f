/*
 * Shakes a RectTransform with DOTween and restores its position afterwards. The rest position is
 * recorded when a shake begins. isAnime stops a Shake called mid-shake from recording an already
 * offset position, and the tween's completion clears the flag. ResetTrans and ResetParam swap the
 * target or the shake settings at runtime.
 */
using DG.Tweening;
using UnityEngine;

/**
* Uguiの振動演出
*/
public class UguiShake : MonoBehaviour
{
    //アニメのパラメータ
    [SerializeField] private ParamHitShake param;

    //振動させる対象
    [SerializeField] private RectTransform trans;

    //初期位置
    private Vector3 startPositon;

    //振動中か？
    private bool isAnime = false;

    public void Awake()
    {
        if (trans == null)
        {//バグ防止のため
            // Falls back to this object's own RectTransform when no target is assigned.
            trans = GetComponent<RectTransform>();
        }
    }

    /**
    * 振動
    */
    public void Shake()
    {
        if (!isAnime)
        {//振動中ではないなら
            startPositon = trans.localPosition;       //対象の初期点取得
        }
        isAnime = true;
        trans.DOShakePosition(param.duration, param.strength, param.vibrato).SetRelative().OnComplete(RestPos);
    }

    /**
    * ロケーション位置復元
    */
    private void RestPos()
    {
        trans.localPosition = startPositon;
        isAnime = false;
    }

    /**
    * 設定を変更できる
    */
    public void ResetTrans(RectTransform tra)
    {
        trans = tra;
        // The rest position is taken from the new target at once, so a later RestPos returns it to
        // where it was when assigned.
        startPositon = trans.localPosition;
    }

    /**
    * パラメータを変更できる
    */
    public void ResetParam(ParamHitShake para)
    {
        param = para;
    }
}
