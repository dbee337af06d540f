/*
 * One recycled row of the mission list, filled by SetData from either a mission entry or an event
 * banner entry. Mission rows show the text, progress, reward name and icon, and cleared styling.
 * Banner rows look up the banner article and download its image. A coroutine cannot start on an
 * inactive GameObject, so a banner load requested while the row is hidden is kept in
 * reservedCoroutine and started by OnEnable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionListItem : EndlessListItem
{
	[SerializeField]
	private GameObject mission;

	[SerializeField]
	private GameObject banner;

	[SerializeField]
	private Image bannerImage;

	[SerializeField]
	private Text txtContent;

	[SerializeField]
	private Text barText;

	[SerializeField]
	private Image bar;

	[SerializeField]
	private Text rewardText;

	[SerializeField]
	private Image icon;

	[SerializeField]
	private Image bg;

	[SerializeField]
	private GameObject newSign;

	[SerializeField]
	private GameObject clearSign;

	[SerializeField]
	private GameObject txtAlreadyGot;

	[SerializeField]
	private GameObject reward;

	[SerializeField]
	private Sprite bgSprite_NotGet;

	[SerializeField]
	private Sprite bgSprite_Got;

	[SerializeField]
	private Color clearColor = new Color(244 / 255f, 217 / 255f, 242 / 255f);

	public Sprite ItemIcon_Coin;

	public Sprite ItemIcon_Heart;

	public Sprite ItemIcon_Diamond;

	public Sprite ItemIcon_DefaultItemIcon;

	/// <summary>
	/// Holds only the latest pending banner load; a newer request replaces it before it starts.
	/// </summary>
	private IEnumerator reservedCoroutine;

	public override void Init()
	{
		base.Init();
	}

	public override void SetData(EndlessListItemData data, int dataIndex)
	{
		base.SetData(data, dataIndex);

		// The row layout is chosen by the data's runtime type. Data of any other type leaves the
		// row unchanged apart from the base setup.
		var mData = data as MissionListItemData;
		var bData = data as MissionListItemEventBannerData;

		if (mData != null)
		{
			mission.SetActive(true);
			banner.SetActive(false);
			txtContent.text = mData.Text;
			// Progress reads current over target: key1 3 and check_3 10 show "3 / 10" and fill the
			// bar to 0.3.
			barText.text = mData.MissionInfo.key1 + " / " + mData.MissionInfo.check_3;
			rewardText.text = GetRewardText(mData);
			SetIconSprite(mData);
			txtAlreadyGot.gameObject.SetActive(mData.IsClear);
			reward.gameObject.SetActive(!mData.IsClear);
			bg.sprite = mData.IsClear ? bgSprite_NotGet : bgSprite_Got;
			clearSign.gameObject.SetActive(mData.IsClear);
			
			// A cleared mission always shows a full bar and never the NEW mark, whatever its
			// counters say.
			if (mData.IsClear)
			{
				newSign.gameObject.SetActive(false);
				bg.color = clearColor;
				bar.fillAmount = 1;
			}
			else
			{
				newSign.gameObject.SetActive(mData.IsNew);
				bg.color = Color.white;
				bar.fillAmount = (float)mData.MissionInfo.key1 / (float)mData.MissionInfo.check_3;
			}
			// When check_2 is 1, the whole progress bar is hidden.
			bar.transform.parent.gameObject.SetActive(mData.MissionInfo.check_2 == 1 ? false : true);
		}
		else if (bData != null)
		{
			mission.SetActive(false);
			banner.SetActive(true);

			// StartCoroutine fails on an inactive object, so the load waits for OnEnable.
			if (!gameObject.activeSelf)
			{
				reservedCoroutine = SetupBanner(bData);
			}
			else
			{
				StartCoroutine(SetupBanner(bData));
			}
		}
	}

	private void SetIconSprite(MissionListItemData item)
	{
		// Kinds not handled here leave the current sprite unchanged.
		switch ((ItemIcon)item.MissionInfo.obj_kind)
		{
			case ItemIcon.KIND_COIN :
				icon.sprite = ItemIcon_Coin;
				break;
			case ItemIcon.KIND_HEART :
				icon.sprite = ItemIcon_Heart;
				break;
			case ItemIcon.KIND_DIAMOND :
				icon.sprite = ItemIcon_Diamond;
				break;
			case ItemIcon.KIND_CHARACTER://キャラ
				StaticMonoBehaviour<ResourceManager>.instance.SetupCharacterThumbnailById(item.MissionInfo.obj_id, icon);
				break;
			case ItemIcon.KIND_CHARACTER_PIECE://かけら
				StaticMonoBehaviour<ResourceManager>.instance.SetupCharacterPartsThumbnailById(item.MissionInfo.obj_id, icon);
				break;
			case ItemIcon.KIND_ITEM ://アイテム
					// Item icons arrive through a callback, and a null sprite falls back to the
					// default item icon.
					StaticMonoBehaviour<ResourceManager>.instance.SetupItemIconById(item.MissionInfo.obj_id,
						(Sprite spr) =>
						{
							icon.sprite = spr;
							if (icon.sprite == null)
							{
								icon.sprite = ItemIcon_DefaultItemIcon;
							}
						}
					);
				break;
		}
	}

	private IEnumerator SetupBanner(MissionListItemEventBannerData bData)
	{
		// The banner list comes from cached API data and is matched by id. With no match, the
		// banner image is left as it was.
		List<ApiData.News> bannerDataList = (List<ApiData.News>)StaticMonoBehaviour<ApiDataManager>.instance.GetApiData(ApiDataEnum.BANNER);

		ApiData.News bannerData = bannerDataList.Find((t) => t.id == bData.eventId);
		if (bannerData == null) yield break;

		DownLoadImageData downLoadImageData = ImageDownLoader.download(bannerData.article_url, "img");
		// Polls once per frame until the download reports that it has finished.
		while (!downLoadImageData.IsFinish)
		{
			yield return null;
		}

		bannerImage.sprite = downLoadImageData.convertSprite();
	}

	private string GetRewardText(MissionListItemData mData)
	{
		string text = string.Empty;

		switch ((ItemIcon)mData.MissionInfo.obj_kind)
		{
			case ItemIcon.KIND_COIN :
				text = "ゴーゴーメダル";
				break;
			case ItemIcon.KIND_HEART :
				text = "スタミナ";
				break;
			case ItemIcon.KIND_DIAMOND :
				text = "スターコイン";
				break;
			case ItemIcon.KIND_CHARACTER://キャラ
				MasterData.MasterCharcter getChara = StaticMonoBehaviour<MasterDataManager>.instance.GetCharaById(mData.MissionInfo.obj_id);
				if (getChara != null)
				{
					text = getChara.name;
				}
				break;
			case ItemIcon.KIND_CHARACTER_PIECE://かけら
				MasterData.MasterCharcter getFrake = StaticMonoBehaviour<MasterDataManager>.instance.GetCharaById(mData.MissionInfo.obj_id);
				if (getFrake != null)
				{
					text = getFrake.name + "の欠片";
				}
				break;
			case ItemIcon.KIND_ITEM://アイテム
				MasterData.ItemMaster item = StaticMonoBehaviour<MasterDataManager>.instance.GetItemMaster().Find((t) => t.id == mData.MissionInfo.obj_id);
				if (item != null)
				{
					text = item.name;
				}
				break;
		}

		// Adds the amount only when a name was found; for example, obj_value 5 gives "<name> x 5".
		// Unhandled kinds and missing master entries return an empty string.
		if (!string.IsNullOrEmpty(text))
		{
			text = text + " x " + mData.MissionInfo.obj_value;
		}

		return text;
	}

	private void OnEnable()
	{
		// Starts a banner load that was deferred while the row was inactive, then clears it so
		// that re-enabling does not start it again.
		if (reservedCoroutine != null)
		{
			StartCoroutine(reservedCoroutine);
			reservedCoroutine = null;
		}
	}
}
