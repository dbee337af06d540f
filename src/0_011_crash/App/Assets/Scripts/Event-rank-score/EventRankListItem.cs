using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// イベントランキングのリスト項目
/// </summary>
public class EventRankListItem : EndlessListItem
{
    [SerializeField]
    private Text txtName;           // キャラ名 / Character name
    [SerializeField]
    private NumberManager score;       // イベントランキングスコア / Event ranking score
    [SerializeField]
    private Image icon;             //リーダーアイコン / Leader icon
    [SerializeField]
    private Image iconCrown;        //王冠のアイコン / Crown icon
    [SerializeField]
    private Text rankNum;           // ランキング番号 / Ranking number
    [SerializeField]
    private EffectButton btnAdd;           // 加える / Adding
    [SerializeField]
    private GameObject you;           // もし自分なら / If you
    [SerializeField]
    private GameObject followed;           // もし競争相手なら / If you are competing
    [SerializeField]
    private Image coinIcon;                 //イベントランキングのコインのアイコン / Event ranking coin icon
    public Sprite iconCrown1;               //ランキング1位のイメージ画像 / Ranking 1st place image
    public Sprite iconCrown2;               //ランキング2位のイメージ画像 / Ranking 2nd place image
    public Sprite iconCrown3;               //ランキング3位のイメージ画像 / Ranking 3rd place image
    public Sprite iconCrownOthers;          //ランキング4位以降のイメージ画像 / Ranking 4th or later image
    public Sprite defSprite;                //コインのデフォルトsprite / Coin's default sprite
    public Sprite pointIconSprite;          // ポイントスプライト / Point sprite
    public Sprite highScoreIconSprite;           // ハイスコアスプライト / High score sprite
    private bool isHighRanking = false;  // ハイランキング状態か / Is it a high ranking state?

    public override void Init()
    {
        base.Init();
    }

    public override void SetData(EndlessListItemData data, int dataIndex)
    {
        base.SetData(data, dataIndex);

        EventRankListItemData listData = data as EventRankListItemData;
        UpdateUI(
            listData.Ranking,
            listData.EventCoin,
            listData.Name,
            listData.FrontCharaID,
            listData.IsFrontEvolution,
            listData.RankingFriend.user_id
        );

        if (btnAdd != null)
        {
            btnAdd.ChangeColor(Color.white);
        }
    }

    public void UpdateUI()
    {
        EventRankListItemData Data = this.Data as EventRankListItemData;
        UpdateUI(Data.Ranking, Data.EventCoin, Data.Name, Data.FrontCharaID, Data.IsFrontEvolution, Data.RankingFriend.user_id);
    }

    public void UpdateUI(int rank, int eventCoin, string _name, int frontCharaID, bool isFrontEvolution, int useID)
    {
        txtName.text = _name;
        score.forceSetValue(eventCoin);

        // 1～3位は王冠、それ以降は順位の数字
        rankNum.text = string.Empty;
        if (rank == 1)
        {
            iconCrown.sprite = iconCrown1;
        }
        else if (rank == 2)
        {
            iconCrown.sprite = iconCrown2;
        }
        else if (rank == 3)
        {
            iconCrown.sprite = iconCrown3;
        }
        else
        {
            if (rank > 0)
            {
                rankNum.text = rank.ToString();
            }
            iconCrown.sprite = iconCrownOthers;
        }

        StaticMonoBehaviour<ResourceManager>.instance.SetupFrontThumbnailById(frontCharaID, isFrontEvolution, icon);
        you.SetActive(useID == StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData.user_id);
    }

    /// <summary>
    /// イベントランキングのアイコンをハイスコアまたはイベントに切り替え
    /// Toggle the event ranking icon to high score or event
    /// </summary>
    public void ChangeToHighScoreIcon()
    {
        isHighRanking = true;
        coinIcon.sprite = highScoreIconSprite;
        coinIcon.SetNativeSize();
    }
}
