/*
 * Shows one star per evolution step. Awake gives every star the same sprite, and Evolution hides
 * all stars before enabling the first evo of them.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 進化ステップの星を制御している物
/// </summary>
public class UIEvolutionStar : MonoBehaviour
{
    [SerializeField]
    private Image[] imageStars;

    [SerializeField]
    private Sprite spriteStart;

    void Awake()
    {
        for ( int i = 0; i < imageStars.Length; i++ )
        {
            imageStars[i].sprite = spriteStart;
        }
    }

    /// <summary>
    /// 進化段階(1~6)
    /// </summary>
    public void Evolution( int evo )
    {
        for ( int i = 0; i < imageStars.Length; i++ )
        {
            imageStars[i].enabled = false;
        }

        // An evo larger than the number of star images indexes past the array; an evo of 0 or less
        // leaves every star hidden.
        for ( int i = 0; i < evo; i++ )
        {
            imageStars[i].enabled = true;
        }
    }
}
