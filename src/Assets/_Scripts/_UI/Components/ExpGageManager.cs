/*
 * Fills an image gauge with player exp progress within the current level.
 */
using UnityEngine;
using UnityEngine.UI;
using MasterData;

/// <summary>
/// 経験値ゲージ（現在のレベルの中でどこまで進んだか）
/// </summary>
public class ExpGageManager : MonoBehaviour
{
	[SerializeField] private Image m_Gage;

	public void SetData(TypeExp type, int lv, int exp)
	{
		ExpPlayerMaster current = StaticMonoBehaviour<MasterDataManager>.instance.GetExpPlayerByLevel(lv);
		ExpPlayerMaster next = StaticMonoBehaviour<MasterDataManager>.instance.GetExpPlayerByLevel(lv + 1);
		// Missing rows or a threshold that doesn't rise show a full gauge and avoid division by
		// zero.
		if (current == null || next == null || next.exp <= current.exp)
		{
			m_Gage.fillAmount = 1f;
			return;
		}
		// Thresholds 100 and 300 with exp 150 give 50 / 200 = 0.25.
		m_Gage.fillAmount = (float)(exp - current.exp) / (next.exp - current.exp);
	}

	public void SetData(TypeExp type, int lvOld, int lvNew, int expOld, int expNew, bool isAnime)
	{
		SetData(type, lvNew, expNew);
	}
}
