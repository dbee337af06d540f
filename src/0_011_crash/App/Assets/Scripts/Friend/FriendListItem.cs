/*
 * Shows one friend entry in the endless list: name, level values, high score, last login time, and
 * the heart and follow badges. SetData passes the entry to UpdateUI. FriendEndlessList also calls
 * UpdateUI directly to redraw an item after changing its data. Heart clicks are passed on through
 * OnItemHeartClick, which the list sets when it creates the item.
 */
using ApiData;
using UnityEngine;
using UnityEngine.UI;

public class FriendListItem : EndlessListItem
{
    [SerializeField]
    private Image icon;             //リーダーアイコン / Leader icon
    [SerializeField]
    private GameObject followed;    //フォローしているかのフラグ / Is it a flag that follows?
    [SerializeField]
    private GameObject you;         //自分のアイテム用のフラグ / Your item flag
    [SerializeField]
    private GameObject follower;    //フォローされているかどうか / Is it being followed
    [SerializeField]
    private GameObject heart;       // ハート / Heart
    [SerializeField]
    private NumberManager levelNum;    // レベル / Level
    [SerializeField]
    private NumberManager charaNum;    // キャラ数 / Number of characters
    [SerializeField]
    private NumberManager scoreNum;    // 得点 / Score
    [SerializeField]
    private Text txtName;           // 名前 / Name
    [SerializeField]
    private Text txtTime;           // 時間 / Time
    /// <summary>
    /// Null until it is assigned. OnClick_Heart does nothing while it is unset.
    /// </summary>
    public OnClickDel OnItemHeartClick = null;// ハートボタン / Heart button

    public override void SetData(EndlessListItemData data, int dataIndex)
    {
        base.SetData(data, dataIndex);

        FriendListItemData listData = data as FriendListItemData;

        UpdateUI(listData);
    }

    /// <summary>
    /// フレンドのUI表示
    /// Friend UI display
    /// </summary>
    public void UpdateUI(FriendListItemData fData)
    {
        txtTime.text = MasterData.Utility.ConvertTimeStringToDisplayString(fData.FriendSearchResult.login_date);
        levelNum.Value = fData.FriendSearchResult.level;
        charaNum.Value = fData.FriendSearchResult.front_chara_level;
        txtName.text = fData.Name;
        scoreNum.Value = fData.FriendSearchResult.high_score;
        heart.SetActive(fData.FriendSearchResult.is_heart);

        // The thumbnail is skipped when no ResourceManager instance exists yet, which leaves the
        // previous icon in place.
        if (StaticMonoBehaviour<ResourceManager>.isInstantiated)
        {
            StaticMonoBehaviour<ResourceManager>.instance.SetupCharacterThumbnailById(fData.FriendSearchResult.front_chara_id, icon);
        }

        // The user's own entry is recognised by crypted_user_id and shows only the you badge. If
        // UserInfoData is null, every entry is treated as someone else.
        if (StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData != null && fData.FriendSearchResult.crypted_user_id == StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData.crypted_user_id)
        {
            followed.SetActive(false);
            you.SetActive(true);
            follower.SetActive(false);
        }
        else
        {
            you.SetActive(false);

            // follower shows that the person follows the user; followed shows that the user
            // follows them.
            if (fData.FriendSearchResult.follower)
            {
                follower.SetActive(true);
            }
            else
            {
                follower.SetActive(false);
            }

            if (fData.FriendSearchResult.following)
            {
                followed.SetActive(true);
            }
            else
            {
                followed.SetActive(false);
            }
        }
    }

    /// <summary>
    /// ハートがクリックされた時
    /// When a heart is clicked
    /// </summary>
    public void OnClick_Heart()
    {
        if (OnItemHeartClick != null)
        {
            OnItemHeartClick(this);
        }
    }
}
