/*
 * Turns a card attribute into one of four effect IDs and spawns an attack effect for it.
 * Create(CardAttribute) maps the attribute through Table, then calls Create(AttackEffectID). That
 * overload instantiates the base prefab, places it on the target, and hands it the child prefab at
 * the ID's index. The enum order must therefore match the order of the hitEffectPrefabs entries.
 */
using UnityEngine;
using static CardUtility;

/**
* アタックエフェクトの生成
*/
public class AttackEffectFactory : MonoBehaviour
{
    // Attackerの担当属性ごとにここからエフェクト番号が引かれる
    public enum AttackEffectID //攻撃側が持つ属性
    {
        POWER  = 0,//力
        TECHNIC,//技
        SPEED,//速
        MIND,//心

    }

    // 攻撃エフェクトのランダム性
    public float posRand;

    // 攻撃エフェクトをつける親
    [SerializeField]
    private RectTransform trans;

    // 土台になるエフェクトのプレハブ
    [SerializeField]
    private AttackEffect basePrehab;

    // 土台エフェクトの子供にあるエフェクト
    [SerializeField]
    private GameObject[] hitEffectPrefabs;
    
    /**
    * 属性ごとに割り当てた数字をID番号にテーブル変換
    */
    static public AttackEffectID Table(CardAttribute type)
    {
        // An unmapped attribute trips the assertion and falls back to POWER, so Create only ever
        // indexes within the four IDs.
        switch (type)
        {
            case CardAttribute.POWER://力
                return AttackEffectID.POWER;
            case CardAttribute.TECHNIQUE://技
                return AttackEffectID.TECHNIC;
            case CardAttribute.SPEED://速
                return AttackEffectID.SPEED;
            case CardAttribute.WISE://心
                return AttackEffectID.MIND;
            default:
                Debug.Assert(false, "存在しないAttackEffect" + type);
                return AttackEffectID.POWER;
        }
    }
    
    /**
    * 攻撃エフェクトの生成
    */
    public AttackEffect Create(CardAttribute type, RectTransform rect)
    {
        return Create(Table(type), rect);
    }
    
    /**
    * 攻撃エフェクトの生成
    */
    public AttackEffect Create(AttackEffectID id, RectTransform rect)
    {
        // The instance is parented under trans rather than under rect, so it keeps its own place
        // in the hierarchy.
        AttackEffect instance = Instantiate(basePrehab, trans);

        // 表示場所を指定
        Vector3 pos = rect.position;
        // World position is copied, not localPosition, so the effect lands on the target even
        // though its parent is different.
        instance.GetComponent<RectTransform>().position = pos;
        
        //エフェクトから生成したprefabの出現の仕方を設定する
        instance.SetPrehab(hitEffectPrefabs[(int)id],id);

        return instance;
    }
}
