/*
 * Fills one deck slot's stat labels, skill text and icon from a user character, or zeroes them for
 * an empty slot, and forwards button clicks to a subscribed handler.
 */
using ApiData;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ItemDeckMember : MonoBehaviour
{
    [SerializeField]
    private ItemDeckIcon _itemIcon;
    public ItemDeckIcon itemIcon
    {
        get { return this._itemIcon; }
    }

    [SerializeField]
    private Text _textHp;
    [SerializeField]
    private Text _textAtt;
    [SerializeField]
    private Text _textHeel;
    //- サポートスキルを表示字追加
    [SerializeField]
    private Text _textSkill;
    /// <summary>
    /// Receives this member itself, so one handler can serve several slots.
    /// </summary>
    public UnityAction<ItemDeckMember> onChangeMember;
    public int MenberIndex { get; set; }

    public void Setup(UserCharacter userCharacter)
    {
        this._textHp.text = userCharacter.hp.ToString();
        this._textAtt.text = userCharacter.attack.ToString();
        this._textHeel.text = userCharacter.recovery.ToString();
        //- サポートスキルを表示字追加
        var nowSkillMaster = StaticMonoBehaviour<MasterDataManager>.instance.GetSkillById(StaticMonoBehaviour<MasterDataManager>.instance.GetCharaById(userCharacter.master_id).skill_id, userCharacter.skill_level);
        // The description belongs to the skill found by the character master's skill_id at this
        // user character's skill_level.
        this._textSkill.text = nowSkillMaster.description;
        this._itemIcon.Setup(userCharacter.master_id);
    }

    public void SetupNoMember()
    {
        _itemIcon.SetNoMember();
        this._textHp.text = "0";
        this._textAtt.text = "0";
        this._textHeel.text = "0";
    }

    public void OnButtonClick()
    {
        // Without a subscriber, a click does nothing.
        if (onChangeMember != null)
            onChangeMember(this);
    }
}
