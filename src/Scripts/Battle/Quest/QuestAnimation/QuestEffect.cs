/*
 * Effect that spawns a hidden copy of a prefab under itself, shows it on AnimeStart and checks
 * every frame whether effectTime has run out.
 */
using UnityEngine;

/**
* 種類ごとのエフェクトを子供に持ち、開始したら表示して時間で消えるエフェクト
*/
public class QuestEffect<TId> : QuestAnimeBase
{
    // 表示し続ける時間
    public float effectTime = 0.5f;

    // 種類ごとのエフェクト
    private GameObject effect;

    public void Update()
    {
        AnimeEndCheck();
    }

    /**
    * 表示するエフェクトの設定
    */
    public void SetPrehab(GameObject prefab, TId id)
    {
        // Must run before AnimeStart, which otherwise touches a null effect.
        effect = Instantiate(prefab, transform);
        effect.SetActive(false);
    }

    /**
    * 開始のオーバーライド
    */
    public override void AnimeStart()
    {
        isCountDown = true;
        animeEndTime = effectTime;
        effect.SetActive(true);
        AnimationDestory(effectTime);
    }
}
