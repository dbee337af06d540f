/*
 * Spawns the visuals shown when an attack lands: a hit effect chosen by attribute matchup, a heal
 * cut-in, and a floating damage number. Each method instantiates a prefab under the serialized
 * parent trans and moves it to the world position of the passed RectTransform. Table maps a
 * matchup to an index into hitEffectPrefabs, so that array must follow the HitEffectID order.
 */
using UnityEngine;
using UnityEngine.UI;
using static CardUtility;

/**
* 攻撃エフェクトの生成
*/
public class HitEffectFactory : MonoBehaviour
{
    // 属性の有利不利状態のリスト
    public enum HitEffectID
    {
        NORMAL  = 0,//通常
        WEEK,//弱点
        RESIST,//耐性
    }

    // 攻撃エフェクトのランダム性
    public float posRand;

    // 攻撃エフェクトをつける親
    [SerializeField]
    private RectTransform trans;

    // 土台になるエフェクトのプレハブ
    [SerializeField]
    private HitEffect basePrehab;

    // 土台エフェクトの子供にあるエフェクト
    [SerializeField]
    private GameObject[] hitEffectPrefabs;
    
    [SerializeField]
    // 回復演出プレハブ
    private CutinEasyAnimation heelPrefab;

    [SerializeField]
    // ダメージ数プレハブ
    private EnemyDamageText damagePrefab;

    /**
    * 属性ごとに割り当てた数字をID番号にテーブル変換
    */
    static public HitEffectID Table(AttributeCompatibilityType type)
    {
        switch (type)
        {
            case AttributeCompatibilityType.NORMAL://通常
                return HitEffectID.NORMAL;
            case AttributeCompatibilityType.WEEK://弱点
                return HitEffectID.WEEK;
            case AttributeCompatibilityType.RESIST://耐性
                return HitEffectID.RESIST;
            default:
                // An unknown matchup trips the assertion and falls back to the NORMAL effect.
                Debug.Assert(false, "存在しないHitEffect" + type);
                return HitEffectID.NORMAL;
        }
    }
    
    /**
    * 攻撃エフェクトの生成
    */
    public HitEffect Create(AttributeCompatibilityType type,RectTransform rect)
    {
        return Create(Table(type), rect);
    }

    /**
    * 攻撃エフェクトの生成
    */
    public HitEffect Create(HitEffectID id, RectTransform rect)
    {
        HitEffect instance = Instantiate(basePrehab, trans);

        // 表示場所を指定
        Vector3 pos = rect.position;
        instance.GetComponent<RectTransform>().position = pos;

        //エフェクトから生成したprefabの出現の仕方を設定する
        instance.SetPrehab(hitEffectPrefabs[(int)id], id);

        return instance;
    }

    /**
    * 回復エフェクト
    */
    public void CreateHeelEffect(RectTransform rect)
    {
        // The heal cut-in starts playing at once; its own isAutoDestory and isAutoStop settings
        // decide whether it is destroyed or hidden afterwards.
        CutinEasyAnimation instance = Instantiate(heelPrefab, trans);

        // 表示場所を指定
        Vector3 pos = rect.position;
        instance.GetComponent<RectTransform>().position = pos;

        instance.Play();
    }

    /**
    * ダメージエフェクト
    */
    public EnemyDamageText CreateDamageText(RectTransform rect, int damage, float scaleXY = 1.0f)
    {
        // Deactivating the prefab itself makes the clone start inactive, so its Awake and Update
        // wait until position, scale and damage are set. The prefab stays inactive, and each later
        // call repeats this step.
        damagePrefab.gameObject.SetActive(false);//（生成の見た目を良くするため）

        EnemyDamageText instance = Instantiate(damagePrefab, trans);

        // 表示場所を指定
        Vector3 pos = rect.position;
        RectTransform rectTransform = instance.GetComponent<RectTransform>();
        rectTransform.position = pos;
        // Z scale stays 1, so a scaleXY of 2 doubles only width and height.
        rectTransform.localScale = new Vector3(scaleXY,scaleXY,1.0f);

        //エフェクトから生成したprefabの出現の仕方を設定する
        instance.SetDamage(damage);

        // Activation triggers Awake, which hides the text; the caller must still call AnimeStart
        // to show the number.
        instance.gameObject.SetActive(true);//アクティブに
        return instance;
    }
}
