/*
 * Blinks the board image by tweening its alpha.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/**
* 操作時間が始まったことを知らせる盤面の点滅
*/
public class PlayerImpatientBlink : MonoBehaviour
{
    // 点滅させる画像
    [SerializeField] private Image image;

    // 点滅1回の時間
    public float blinkTime = 0.25f;

    // 点滅回数
    public int blinkCount = 2;

    public void PuzzleBoardBlink()
    {
        // Each blink is two Yoyo legs, so blinkCount 2 gives four: clear, back, clear, back.
        image.DOFade(0.0f, blinkTime).SetLoops(blinkCount * 2, LoopType.Yoyo);
    }
}
