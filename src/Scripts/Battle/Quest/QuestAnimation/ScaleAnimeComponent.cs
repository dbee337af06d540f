/*
 * Pops this RectTransform open from scale 0 to 1, or shrinks it from 1 to 0, with a DOTween tween.
 * rootOff is switched on before opening and off after closing. IsAnime blocks overlapping
 * requests, so a call made mid-tween is dropped rather than queued.
 */
using DG.Tweening;
using UnityEngine;

public class ScaleAnimeComponent : MonoBehaviour
{
    //イージング
    public Ease ease = Ease.InSine;

    //スケール反映する対象
    [SerializeField] private RectTransform rect;

    //無効にする対象
    [SerializeField] private GameObject rootOff;

    //アニメーションにかかる時間
    public float animeTime = 0.5f;

    public System.Action CallBackAnimeOn;
    public System.Action CallBackAnimeOff;

    public bool IsAnime
    {
        get;
        private set;
    }

    /**
    * オンオフ
    */
    public void Anime(bool isOn)
    {
        //アニメ中は、強制実行できない
        if (IsAnime)
        {
            return;
        }

        IsAnime = true;
        RectTransform _rect = GetComponent<RectTransform>();

        //最初ならオン
        if (isOn == true)
        {
            if (CallBackAnimeOn != null)
            {
                CallBackAnimeOn();
            }
            rootOff.SetActive(true);
        }

        //対象の変形率
        float start = (isOn == true) ? 0 : 1;
        float end = (1 - start);

        _rect.localScale = new Vector3(start, start, start);
        _rect.DOScale(end, animeTime).SetEase(ease).OnComplete(() =>
        {
            IsAnime = false;

            //最後なら無効に
            if (isOn == false)
            {
                if (CallBackAnimeOff != null)
                {
                    CallBackAnimeOff();
                }
                rootOff.SetActive(false);
            }
        });
    }
}
