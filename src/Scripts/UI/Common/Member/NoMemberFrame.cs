/*
 * Shows a character the user does not own yet, with progress toward creating it from collected
 * pieces. SetUp stores the character master and piece data, then fills the name, the piece count
 * and the gauge. It shows either a quest button or a create button, depending on whether enough
 * pieces are held. Each button raises its UnityAction with this frame, and the stages found for
 * the piece id are kept in ParamStages.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class NoMemberFrame : MonoBehaviour
{
    #region Prefab

    [SerializeField]
    private Image icon;

    [SerializeField]
    private Text textName;

    [SerializeField]
    private Text textFragmentNum;

    [SerializeField]
    private Image imageGage;

    [SerializeField]
    private Button buttonIcon;

    [SerializeField]
    private EffectButton buttonQuest;

    [SerializeField]
    private EffectButton buttonCreate;

    [SerializeField]
    private UIGage gage;

    #endregion

    #region Events

    public UnityAction<NoMemberFrame>
        onClickIcon,
        onClickQuest,
        onClickCreate;

    #endregion

    //配置できるステージのリスト
    public List<MasterData.MstQuestStage> ParamStages;

    public void SetUp(MasterData.MasterCharcter chara, ApiData.CharacterPiece piece)
    {
        ParamChara = chara;
        ParamPiece = piece;
        textName.text = ParamChara.name;

        // The icon listener accumulates across SetUp calls, while the two effect-button handlers
        // are replaced.
        buttonIcon.onClick.AddListener(() => OnButtonClick(buttonIcon));
        buttonQuest.OnClickWhenEffectOver = () =>
        {
            if (onClickQuest != null)
            {
                onClickQuest(this);
            }
        };
        buttonCreate.OnClickWhenEffectOver = () =>
        {
            if (onClickCreate != null)
            {
                onClickCreate(this);
            }
        };


        //ピースデータがあれば
        int nowPieceNum = 0;
        int requestPieceNum = 0;
        // Without piece data, the count and the requirement both stay 0, the icon is not set, and
        // ParamStages keeps its previous value.
        if (ParamPiece != null)
        {
            StaticMonoBehaviour<ResourceManager>.instance.SetupCharacterPartsThumbnailById(piece.piece_id, icon);

            nowPieceNum = ParamPiece.cnt;
            requestPieceNum = ParamPiece.make_pice;

            ParamStages = StaticMonoBehaviour<MasterDataManager>.instance.FindSamFragmentStage(piece.piece_id);
        }

        textFragmentNum.text = CardUtility.HPSlashString(nowPieceNum, requestPieceNum);

        //ゲージ
        gage.CurrentNum = nowPieceNum;
        gage.MaxNum = requestPieceNum;

        //ゲージフルかどうか
        if (nowPieceNum > 0 && nowPieceNum >= requestPieceNum)
        {
            // The create button shows only with at least one piece and at least the required
            // count: 10 of 10 shows create, while 4 of 10 and 0 of 0 show quest.
            buttonQuest.gameObject.SetActive(false);
            buttonCreate.gameObject.SetActive(true);
        }
        else
        {

            buttonQuest.gameObject.SetActive(true);
            buttonCreate.gameObject.SetActive(false);
        }
    }

    private void OnButtonClick(Button button)
    {
        if (button == buttonIcon)
        {
            if (onClickIcon != null)
            {
                onClickIcon(this);
            }
        }
    }

    #region Properties

    public MasterData.MasterCharcter ParamChara { get; private set; }

    public ApiData.CharacterPiece ParamPiece { get; private set; }

    #endregion
}
