/*
 * Groups card helpers: attribute-to-piece and attribute-to-color mappings, rarity checks, display
 * strings, and attribute matchups for damage. CheckCompatibilityType builds a 4 by 4 matchup table
 * on its first call and returns the entry for an attacker and receiver. AttributeMagnification
 * then turns that matchup into a damage multiplier by using the enum value as an index into a
 * float array.
 */
using System.Collections.Generic;
using UnityEngine;

public static class CardUtility
{
    /// <summary>
    /// カード属性のPIECE_TYPE対応表
    /// </summary>
    public readonly static Dictionary<CardAttribute, PIECE_TYPE> CovertPieceTypeTable = new Dictionary<CardAttribute, PIECE_TYPE>(){
        { CardAttribute.POWER,     PIECE_TYPE.RED },
        { CardAttribute.TECHNIQUE, PIECE_TYPE.GREEN },
        { CardAttribute.SPEED,     PIECE_TYPE.BLUE },
        { CardAttribute.WISE,      PIECE_TYPE.YELLOW },
    };

	public enum Reality
	{
	    /// <summary>
	    /// Numbering starts at 1, so rarity values run from 1 for NORMAL to 5 for UR.
	    /// </summary>
	    NORMAL = 1,
	    RARE,
	    SR,
	    SSR,
	    UR,
	};

    public static bool IsOverSSR ( int cardReality ) {
        // An out-of-range value only produces an assertion message; the comparison still runs, so
        // 6 returns true and 0 returns false.
        Debug.Assert( cardReality >= (int)Reality.NORMAL
                   && cardReality <= (int)Reality.UR, "レアリティが範囲外です: " + cardReality );
        return ( cardReality >= (int)Reality.SSR );
    }

    public static string HPSlashString( int value, int max )
    {
        return string.Format( "{0}/{1}", value, max );
    }

    public static string SkillLvString( int value, bool isMax )
    {
        return ( isMax ) ? "最大" : value.ToString();
    }

    /// <summary>
    /// 属性色データベース
    /// </summary>
    /// <param name="cardAttribute"></param>
    public static Color AttributeRGBColor( CardAttribute cardAttribute )
    {
        switch ( cardAttribute)
        {
            case CardAttribute.POWER:    return Color.red;
            case CardAttribute.SPEED:    return Color.blue;
            case CardAttribute.TECHNIQUE:return Color.green;
            case CardAttribute.WISE:     return Color.yellow;
            // Any unmatched value, including MAX, falls back to white.
            default:                     return Color.white;
        }
    }

    public enum AttributeCompatibilityType
    {
        /// <summary>
        /// 通常
        /// </summary>
        NORMAL = 0,

        /// <summary>
        /// 相性悪し
        /// </summary>
        WEEK,

        /// <summary>
        /// 相性良し
        /// </summary>
        RESIST,

        /// <summary>
        /// リミット
        /// </summary>
        MAX,
    }

    /// <summary>
    /// ダメージ属性補正値を取得する
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static float AttributeMagnification(AttributeCompatibilityType type)
    {
        // MAX has no entry in the array, so its index lies past the array's end.
        return CompatibilityMagnificationTable[(int)type];
    }

    /// <summary>
    /// 属性相性補正値を計算する
    /// </summary>
    /// <param name="attackerAttribute">攻撃者の属性</param>
    /// <param name="receiverAttribute">対象者の属性</param>
    /// <returns>属性補正タイプ</returns>
    public static AttributeCompatibilityType CheckCompatibilityType(int attackerAttribute, int receiverAttribute)
    {
        // Both ids must be 0 to 3, the same range as the CardAttribute values POWER through WISE.
        Debug.Assert(attackerAttribute >= 0 && attackerAttribute <= 3, "攻撃者属性idが範囲外" + attackerAttribute);
        Debug.Assert(receiverAttribute >= 0 && receiverAttribute <= 3, "受け者属性idが範囲外" + receiverAttribute);

        // The table is built once, on the first call, and is reused after that.
        if (CompatibilityTable == null)
        {
            CreateAttributeCompatibilityTable();
        }

        // Rows are attackers and columns are receivers. Example: attacker 0 against receiver 3
        // gives WEEK, which AttributeMagnification turns into 1.2.
        return CompatibilityTable[attackerAttribute, receiverAttribute];
    }

    private static void CreateAttributeCompatibilityTable()
    {
        // All 16 cells are set below, and every diagonal cell is NORMAL. Each attacker row holds
        // two NORMAL entries, one WEEK and one RESIST.
        CompatibilityTable = new AttributeCompatibilityType[4, 4];

        CompatibilityTable[0, 0] = AttributeCompatibilityType.NORMAL;
        CompatibilityTable[0, 2] = AttributeCompatibilityType.NORMAL;
        CompatibilityTable[0, 1] = AttributeCompatibilityType.RESIST;
        CompatibilityTable[0, 3] = AttributeCompatibilityType.WEEK;

        CompatibilityTable[2, 0] = AttributeCompatibilityType.NORMAL;
        CompatibilityTable[2, 2] = AttributeCompatibilityType.NORMAL;
        CompatibilityTable[2, 1] = AttributeCompatibilityType.WEEK;
        CompatibilityTable[2, 3] = AttributeCompatibilityType.RESIST;

        CompatibilityTable[1, 0] = AttributeCompatibilityType.WEEK;
        CompatibilityTable[1, 2] = AttributeCompatibilityType.RESIST;
        CompatibilityTable[1, 1] = AttributeCompatibilityType.NORMAL;
        CompatibilityTable[1, 3] = AttributeCompatibilityType.NORMAL;

        CompatibilityTable[3, 0] = AttributeCompatibilityType.RESIST;
        CompatibilityTable[3, 2] = AttributeCompatibilityType.WEEK;
        CompatibilityTable[3, 1] = AttributeCompatibilityType.NORMAL;
        CompatibilityTable[3, 3] = AttributeCompatibilityType.NORMAL;
    }
    /// <summary>
    /// 属性相性テーブル
    /// </summary>
    private static AttributeCompatibilityType[,] CompatibilityTable = null;

    /// <summary>
    /// Indexed by AttributeCompatibilityType: NORMAL gives 1.0, WEEK gives 1.2 and RESIST gives
    /// 0.5.
    /// </summary>
    private static float[] CompatibilityMagnificationTable = new float[]
    {
        1.0f,
        1.2f,
        0.5f
    };

    /// <summary>
    /// カード属性(MASTERDATA_PARAMETER['CHARA_TYPE'] -1)
    /// </summary>
    public enum CardAttribute
    {
        POWER = 0,  // 力属性
        SPEED,  // スピード属性
        TECHNIQUE,  // 技属性
        WISE,   // 知属性
        MAX,
    }

    public const int ENEMY_CHARACTER_ID_OVER = 5000;
}
