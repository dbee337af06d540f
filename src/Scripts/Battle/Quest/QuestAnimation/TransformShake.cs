/*
 * Shakes a Transform with DOTween using the serialized shake parameters. When the shake ends, it
 * snaps the Transform back to the local position recorded once in Start, which every shake returns
 * to.
 */
using UnityEngine;
using DG.Tweening;

/**
* Transformアニメーション
*/
public class TransformShake : MonoBehaviour
{
    //アニメのパラメータ
    [SerializeField] private ParamHitShake param;

    //振動させる対象
    [SerializeField] private Transform trans;

    private Vector3 startPositon;

    private void Start()
    {//対象の初期点取得
        startPositon = trans.localPosition;
    }

    /**
    * 振動
    */
    public void Shake()
    {
        trans.DOShakePosition(param.duration, param.strength, param.vibrato).SetRelative().OnComplete(RestPos);
    }

    /**
    * ロケーション位置復元
    */
    private void RestPos()
    {
        trans.localPosition = startPositon;
    }
}
