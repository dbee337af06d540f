/*
 * Shows the current and the maximum wave counts as digit sprites taken from one shared array into
 * two UI images.
 */
using UnityEngine;
using UnityEngine.UI;

/**
* Waveの数字画像を変更するだけ
*/
public class WaveNumChange : MonoBehaviour
{
    [SerializeField] private Image frontNum;
    [SerializeField] private Image backNum;

    [SerializeField] private Sprite[] numImages;

    public void SetNowWave(int wave)
    {
        Debug.Assert(wave > 0 && wave <= QuestUtility.MAX_WAVE_NUM ,"Wave数の数字テクスチャがありません");
        // Waves count from 1 but the array counts from 0, so wave 3 shows numImages[2].
        wave--;
        frontNum.sprite = numImages[wave];
    }


    public void SetMaxWave(int waveMax)
    {
        Debug.Assert(waveMax > 0 && waveMax <= QuestUtility.MAX_WAVE_NUM, "Wave数の数字テクスチャがありません");
        waveMax--;
        backNum.sprite = numImages[waveMax];
    }
}
