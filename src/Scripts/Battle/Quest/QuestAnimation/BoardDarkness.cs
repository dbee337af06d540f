/*
 * Dims the board by tweening an image's alpha with DOTween; IsFade stays true from the start of On
 * or Off until that tween completes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/**
* 盤面の暗転
* 計算・演出中は盤面を暗くする
*/
public class BoardDarkness : MonoBehaviour
{
    // 暗転に使う画像
    [SerializeField] private Image image;

    // 暗転時のアルファ
    public float darkAlpha = 0.5f;

    // フェードにかかる時間
    public float fadeTime = 0.2f;

    // フェード中か？
    public bool IsFade { get; private set; }

    public void On()
    {
        Fade(darkAlpha);
    }

    public void Off()
    {
        Fade(0.0f);
    }

    /**
    * 敵の攻撃時に一瞬明るくして暗転に戻す
    */
    public void Flashing()
    {
        // Two Yoyo loops fade to clear and back, ending at the starting alpha, each leg taking
        // half of fadeTime.
        image.DOFade(0.0f, fadeTime * 0.5f).SetLoops(2, LoopType.Yoyo);
    }

    private void Fade(float alpha)
    {
        IsFade = true;
        image.DOFade(alpha, fadeTime).OnComplete(() => { IsFade = false; });
    }
}
