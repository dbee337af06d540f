/*
 * Shows one owned character in a list: its name, HP, attack, recovery, evolution stars, skill name
 * and skill icon, looked up from master data by the character's master id. Setup fills the view
 * and wires the icon button and the effect button to the onClickIcon and onClickBasicButton
 * actions, each of which receives this frame. OnBasicIconClick opens the character detail popup
 * for a given frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BasicMemberFrame : MonoBehaviour
{
    #region Prefab

    [SerializeField]
    private Image icon;

    [SerializeField]
    private Text textName;

    [SerializeField]
    private Text textHp;

    [SerializeField]
    private Text textAttack;

    [SerializeField]
    private Text textRecovery;

    [SerializeField]
    private UIEvolutionStar evoStar;

    [SerializeField]
    private Image skillIcon;

    [SerializeField]
    private Text textSkillName;

    [SerializeField]
    private Button buttonIcon;

    [SerializeField]
    private EffectButton buttonBasic;

    #endregion

    #region Events

    public UnityAction<BasicMemberFrame> onClickIcon;

    public UnityAction<BasicMemberFrame> onClickBasicButton;

    #endregion

    public void Setup(ApiData.UserCharacter _paramChar)
    {
        SetStatus(_paramChar);
        // Uses paramChar, which SetStatus assigned just before, so SetStatus must run first.
        StaticMonoBehaviour<ResourceManager>.instance.SetupCharacterThumbnailById(paramChar.master_id, icon);

        // AddListener accumulates, so calling Setup more than once makes one click raise
        // onClickIcon several times. The effect button's handler, by contrast, is replaced on each
        // call.
        buttonIcon.onClick.AddListener(() => OnButtonClick(buttonIcon));
        buttonBasic.OnClickWhenEffectOver = () =>
        {
            if (onClickBasicButton != null)
            {
                onClickBasicButton(this);
            }
        };

    }

    /// <summary>
    /// The skill name and icon come from the skill record for the master's skill_id at this
    /// character's skill_level.
    /// </summary>
    public void SetStatus(ApiData.UserCharacter _paramChar)
    {
        //データ読み込み
        MasterData.MasterCharcter cd = StaticMonoBehaviour<MasterDataManager>.instance.GetCharaById(_paramChar.master_id);

        paramChar = _paramChar;

        textName.text = cd.name;
        textHp.text = paramChar.hp.ToString();
        textAttack.text = paramChar.attack.ToString();
        textRecovery.text = paramChar.recovery.ToString();
        evoStar.Evolution(paramChar.evolve);

        //スキル名
        MasterData.MasterSkill skillMaster = StaticMonoBehaviour<MasterDataManager>.instance.GetSkillById(cd.skill_id, paramChar.skill_level);
        textSkillName.text = skillMaster.name;
        StaticMonoBehaviour<ResourceManager>.instance.SetupSkillIconById(skillMaster.icon, skillIcon);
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

    /// <summary>
    /// Takes the frame to show as its argument, so it can be assigned to onClickIcon; it passes
    /// master_id to the popup under the key "id".
    /// </summary>
    public void OnBasicIconClick(BasicMemberFrame icon)
    {
        //Dictionaryを引数に使います(KeyValue型)
        Dictionary<string, object> args = new Dictionary<string, object>();
        //idキーにcharIdをバリューで入れます
        args["id"] = icon.paramChar.master_id;
        //キャラクター詳細吹き出しを表示します。
        UIManager.ShowPopup("PopupCharacterDetail", args, null);
    }



    public ApiData.UserCharacter paramChar { get; private set; }
}
