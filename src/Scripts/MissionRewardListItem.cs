/*
 * Fills one row of a mission reward list. SetData casts the shared list-item data to the mission
 * reward type and writes the title and reward count. SetIconSprite then picks the icon from the
 * reward's kind: currencies use sprites set in the inspector, and characters, character pieces and
 * items are loaded through ResourceManager.
 */
using UnityEngine;
using UnityEngine.UI;

using MasterData;

/// <summary>
/// ミッション項目
/// </summary>
public class MissionRewardListItem : EndlessListItem
{
	[SerializeField]
	private Text _title;

	[SerializeField]
	private Image _rewardIcon;

	[SerializeField]
	private Text _rewardCount;

	public Sprite ItemIcon_Coin;
	public Sprite ItemIcon_Heart;
	public Sprite ItemIcon_Diamond;
	
	public Sprite ItemIcon_DefaultItemIcon;

	
	/// <summary>
	/// 表示データをセットする
	/// </summary>
	/// <param name="data">データ</param>
	/// <param name="dataIndex">配列のIndex番号</param>
	public override void SetData(EndlessListItemData data, int dataIndex)
	{
		// The base call runs before the cast, so data of any other type still reaches the base
		// class before this method returns early.
		base.SetData (data, dataIndex);

		MissionRewardListItemData item = data as MissionRewardListItemData;
		if (item == null) {
			return;
		}

		this._title.text = item.MissionReward.mission.text;
		// The amount gets an "x " prefix, so an obj_value of 5 reads "x 5".
		this._rewardCount.text = "x " + item.MissionReward.mission.obj_value.ToString();

		SetIconSprite (item);
	}
	
	/// <summary>
	/// アイコン画像を表示する
	/// </summary>
	/// <param name="item">情報</param>
	void SetIconSprite(MissionRewardListItemData item) {
		// obj_kind is cast to ItemIcon, and a kind without a case leaves the image's current
		// sprite unchanged.
		switch ((ApiData.ItemIcon) (item.MissionReward.mission.obj_kind))
		{
	        case ApiData.ItemIcon.KIND_COIN:
	        	_rewardIcon.sprite = ItemIcon_Coin;
			break;
			
		    case ApiData.ItemIcon.KIND_HEART:
	        	_rewardIcon.sprite = ItemIcon_Heart;
			break;
			
			case ApiData.ItemIcon.KIND_DIAMOND:
	        	_rewardIcon.sprite = ItemIcon_Diamond;
			break;
			
			case ApiData.ItemIcon.KIND_CHARACTER:
				StaticMonoBehaviour<ResourceManager>.instance.SetupCharacterThumbnailById(item.MissionReward.mission.obj_id, _rewardIcon);
			break;
			
			case ApiData.ItemIcon.KIND_CHARACTER_PIECE:
				StaticMonoBehaviour<ResourceManager>.instance.SetupCharacterPartsThumbnailById(item.MissionReward.mission.obj_id, _rewardIcon);
			break;
			
			case ApiData.ItemIcon.KIND_ITEM:
				// The item icon arrives through a callback, and when that callback delivers no
				// sprite, ItemIcon_DefaultItemIcon is shown instead.
				StaticMonoBehaviour<ResourceManager>.instance.SetupItemIconById(item.MissionReward.mission.obj_id, delegate(Sprite spr){
					this._rewardIcon.sprite = spr;
					if (this._rewardIcon.sprite == null) {
						this._rewardIcon.sprite = ItemIcon_DefaultItemIcon;
					}
				});
			break;
			
			default:
			break;
		}
	}
}
