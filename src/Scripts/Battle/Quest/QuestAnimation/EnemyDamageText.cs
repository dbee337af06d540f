/*
 * Shows a red damage number that drifts upward while fading out. SetDamage must come before
 * AnimeStart: it picks a random lifetime between FADE_TIME_MIN and FADE_TIME_MAX and stores it as
 * the inherited animeEndTime. AnimeStart uses that same fadeTime for the alpha fade and passes
 * fadeTime plus 0.1 to AnimationDestory.
 */
using UnityEngine;
using UnityEngine.UI;

/**
* 敵が与えた自分へのダメージ表記
*/
public class EnemyDamageText : QuestAnimeBase
{
    // 有効時間でランダムで与えられる値
    public float FADE_TIME_MIN = 1.0f;
    public float FADE_TIME_MAX = 5.5f;
    
    // 数字が上に動く力
    public float UP_VEC = 100.0f;

    // ダメージ
    public int damage;

    //どれくらい表示し続けるか
    private float fadeTime;

    [SerializeField] private Text text;
    // 上に動かす対象
    [SerializeField] private RectTransform trans;

    public void Awake()
    {//ダメージは見えない状態で始まる
        text.enabled = false;
    }

    public void Update()
    {
        AnimeEndCheck();//アニメーションの終わり処理

        if (IsAnime())
        {//動いてるとき
            Vector3 pos = trans.localPosition;
            // Scaled by deltaTime, so at UP_VEC 100 and a 2-second lifetime the number rises about
            // 200 units regardless of frame rate.
            pos.y += UP_VEC * Time.deltaTime;
            trans.localPosition = pos;
        }
    }

    /**
    * ダメージ
    */
    public void SetDamage(int _damage)
    {
        damage = _damage;
        fadeTime = Random.Range(FADE_TIME_MIN, FADE_TIME_MAX);
        animeEndTime = fadeTime; // 指定した時間でダメージは消える
    }

    /**
    * 開始のオーバーライド
    */
    public override void AnimeStart()
    {
        isCountDown = true;
        text.enabled = true;
        text.color = Color.red;// 赤ダメージ
        text.text = damage.ToString();
        text.CrossFadeAlpha(0, fadeTime, true);
        AnimationDestory(fadeTime + 0.1f); // 数字消して終了
    }
}
