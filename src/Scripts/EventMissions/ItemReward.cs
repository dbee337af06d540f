/*
 * Shows a puzzle reward icon, then plays a result sound after a 0.3 second pause. The coroutine
 * runs through CoroutineProcessor rather than on this component.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ItemReward : MonoBehaviour
{
	[SerializeField]
	private Image _imageIcon;

	/// <summary>
	/// パズル情報をもとにセットアップを行います.
	/// </summary>
	public void Setup(ApiData.PuzzleFinishReward reward)
	{
		CoroutineProcessor.Start(OpSetup(reward));
	}
	private IEnumerator OpSetup(ApiData.PuzzleFinishReward reward)
	{
		yield return UIManager.SetIconSprite(_imageIcon, reward.obj_kind, reward.obj_id);

		yield return new WaitForSeconds(0.3f);
		AudioManager.PlayEffect(AudioConstants.SE(SE.SE30_RESULT_TREASURE_BOX), 1.0f, 128);
	}
}
