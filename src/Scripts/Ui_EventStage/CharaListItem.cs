/*
 * A horizontal endless-list cell that shows one character. It is recycled, and SetData runs on
 * each reuse. SetData skips redrawing when the incoming character record id matches the one
 * already shown; otherwise it routes on CharaType. SUB characters get a thumbnail in an Image, and
 * the others get an avatar object spawned under m_SpawnPoint. Both paths set the rarity sprite and
 * the level stars from master and user data. A long press reports the character's master id
 * through OnLongTap.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharaListItem : HorEndlessListItem
{
    [SerializeField]
    private Transform       m_SpawnPoint;

	[SerializeField]
	private Image           m_SupportCharaIcon;

    [SerializeField]
    private Image           m_RarityIcon;

    [SerializeField]
    private LevelStarWidget  m_LevelStar;

    /// <summary>
    /// Indexed directly by the master rarity value, so it needs an entry for every rarity that
    /// occurs.
    /// </summary>
    [SerializeField]
    private Sprite[]        m_Rarity;

    /// <summary>
    /// Last data drawn; it stays null until the first SetData and is compared against the next one.
    /// </summary>
    private CharaListItemData m_Data;

    private LongPressButton m_LongPressButton;

	public override void SetData(EndlessListItemData data, int dataIndex)
	{
		base.SetData(data, dataIndex);

        // The child named "Button" is looked up only once, so the listener is added a single time
        // even though the cell is reused.
        if (m_LongPressButton == null)
        {
            m_LongPressButton = this.transform.Find("Button").GetComponent<LongPressButton>();
            m_LongPressButton.onLongPress.AddListener(() =>
            {
                OnLongPressed();
            });
        }

        // 前回と同じキャラなら何もしない
        if(this.IsSameChara((CharaListItemData)data))
        {
            return;
        }

        // Updated only when the character changed, so m_Data always matches what is on screen.
        m_Data = data as CharaListItemData;

        this.LoadCharaUI();
	}

    private void LoadCharaUI()
    {
        this.gameObject.SetActive(true);

        if(m_Data.CharaType == CharacterType.SUB)
        {
            this.SetupSupportChara(m_Data.CharaData.master_id);
        }
        else
        {
            this.SetupFrontChara(m_Data.CharaData.master_id);
        }
    }

    public void OnLongPressed()
    {
        // Sends the master id, not the record id, and does nothing when there is no subscriber.
        if(OnLongTap != null) OnLongTap(m_Data.CharaData.master_id);
    }

    private void SetupFrontChara(int id)
    {
        // エディタ上でStartチェックして実行してないせいでArrayOutOfBorderExceptionでられるから暫定処理
        if(id <= 0)
        {
            return;
        }
        // Clears the previous avatar so a reused cell never holds two.
        foreach (Transform n in m_SpawnPoint)
        {
            Destroy(n.gameObject);
        }
        // The evolve flag is true when evolve is above zero.
        GameObject avatar = StaticMonoBehaviour<CommonAvatarLoader>.instance.LoadByMasterId(id, AvatarType.PLAYER, m_Data.CharaData.evolve > 0, AVATAR_SIZE.MEDIUM, true);
        UIUtil.AddChild(m_SpawnPoint.gameObject, avatar);
        var chara = StaticMonoBehaviour<MasterDataManager>.instance.GetCharaById(id);
        m_RarityIcon.sprite = m_Rarity[chara.rarity];
        // Level comes from the user's own copy of the character, looked up by master id.
        m_LevelStar.Setup(StaticMonoBehaviour<UserDataManager>.instance.GetUserCharacterByMasterId(id).level);
    }

    private void SetupSupportChara(int id)
    {
        if(id <= 0)
        {
            return;
        }
        StaticMonoBehaviour<ResourceManager>.instance.SetupCharacterThumbnailById(id, m_SupportCharaIcon);
        var chara = StaticMonoBehaviour<MasterDataManager>.instance.GetCharaById(id);
        m_RarityIcon.sprite = m_Rarity[chara.rarity];
        m_LevelStar.Setup(StaticMonoBehaviour<UserDataManager>.instance.GetUserCharacterByMasterId(id).level);
    }

    private bool IsSameChara(CharaListItemData data)
    {
        if(m_Data == null)
        {
            return false;
        }
        // Compares record ids, so two entries that share a master_id but have different ids still
        // trigger a redraw.
        return m_Data.CharaData.id == data.CharaData.id;
    }
}
