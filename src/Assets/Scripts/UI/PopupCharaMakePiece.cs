/*
 * Shows one master character in a popup. It reads the character id from the init data and looks
 * the character up. It then clones the frame template under the spawn transform and fills the
 * clone's first Text with the name and its first Image with the thumbnail.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

#pragma warning disable 429

public class PopupCharaMakePiece : UIPopup
{
	[SerializeField]
	private RectTransform spownTrans;

	[SerializeField]
	private GameObject frame;

	public override void Init(Dictionary<string,object> _Data, System.Action<object> _CallBackOnDone )
	{
		base.Init(_Data, _CallBackOnDone);

		// The cast throws if the key is missing or the value is not a boxed int.
		int master_chara_id	= (int)_Data["character_master_id"];

		MasterData.MasterCharcter character	= MasterDataManager.instance.GetCharaById(master_chara_id);

		GameObject obj = Instantiate<GameObject>(this.frame, spownTrans);
		obj.SetActive(true);

		Text name = obj.transform.GetComponentInChildren<Text>();
		name.text = character.name;

		Image image = obj.transform.GetComponentInChildren<Image>();
		ResourceManager.instance.SetupCharacterThumbnailById(master_chara_id, image);
	}
}
