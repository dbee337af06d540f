/*
 * Swaps the boss alert image and its shadow to a character's standing sprite requested from
 * ResourceManager; IsLoadOK reports whether the callback has delivered it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossAlertImageChange : MonoBehaviour
{
	[SerializeField] Image charImage;
	[SerializeField] Image charShadowImage;

	public bool IsLoadOK { get; private set; }

	// 表示するキャラの画像を指定したものに変更する
	public void LoadImage( int chara_id ){

		// Reset before the request so callers polling IsLoadOK wait for this load, not an earlier
		// one.
		IsLoadOK = false;
		ResourceManager.instance.SetupCharacterStandById(chara_id, e => {
			ChangeImage(e);
		});
	}
	
	//---------------------------------------------
	/// <summary>
	/// 表示キャラの差し替え.
	/// </summary>
	/// <param name="sprite">表示する画像			.</param>
	//---------------------------------------------
	private void ChangeImage(Sprite sprite) {
		// Both images get the same sprite, so the shadow always matches the character.
		IsLoadOK = true;
		charImage.sprite = sprite;
		charShadowImage.sprite = sprite;
	}

}
