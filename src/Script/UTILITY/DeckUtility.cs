/*
 * Holds deck size constants, wraps deck indices around the five decks, and treats character ids
 * above zero as set.
 */
using UnityEngine;

public static class DeckUtility
{
    public static int LoopIndex( int deckIndex )
    {
        // Only the ends are wrapped: any negative index becomes 4, any index of 5 or more becomes
        // 0, and 0 to 4 pass through unchanged.
        if ( deckIndex < 0 )
        {
            deckIndex = MAX_DECK_NUM - 1;
        }
        else if ( deckIndex >= MAX_DECK_NUM )
        {
            deckIndex = 0;
        }

        return deckIndex;
    }
    public const int NO_SET_CHARA_ID = 0;
    public const int MAX_DECK_NUM = 5;
    public const int MAX_DECK_CHARA_NUM = 4;

    /// <summary>
    /// キャラクターを設定してある時、or していない時
    /// </summary>
    /// <param name="chara_id"></param>
    public static bool IsSetCharacter( int chara_id )
    {
        return ( chara_id > NO_SET_CHARA_ID );
    }

    /// <summary>
    /// チュートリアル用初期キャラクターID
    /// </summary>
    public static readonly int[] TUTORIAL_SUPPORT_DECK_CHARAS = new int[]{
        14, 9, 3
    };
}
