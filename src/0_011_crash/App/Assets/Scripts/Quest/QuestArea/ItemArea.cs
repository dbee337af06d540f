/*
 * Shows one quest in an endless quest list: a background chosen by event id, the quest title, one
 * state badge and an enemy attribute icon. SetData fills the item from QuestListItemData and
 * leaves it unchanged if the entry or its quest is missing. OnButtonClick reports the click
 * through the OnClick delegate that the item inherits.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// クエストリストアイテム
/// Quest list item
/// </summary>
public class ItemArea : EndlessListItem
{
    [SerializeField]
    private EffectButton _button;

    // 属性画像
    // Attribute image
    [SerializeField]
    private Image _imageAttribute;

    [SerializeField]
    private Image _imageNew;
    [SerializeField]
    private Image _imageClear;
    [SerializeField]
    private Image _imageComplete;

    // クエスト名テキスト
    // Quest name text
    [SerializeField]
    private Text _textTitle;

    // クリア条件
    // Clearing condition
    [SerializeField]
    private Text _textRequirement;

    // 属性画像
    // Attribute image
    [SerializeField]
    private Sprite[] _spriteAttributes;

    /// <summary>
    /// Index 0 is used for quests with event_id below 100 and index 1 for the rest, so the array
    /// needs two sprites.
    /// </summary>
    [SerializeField]
    private Sprite[] _spriteBgs;

    #region method

    public override void Init()
    {
        base.Init();
    }

    public override void SetData(EndlessListItemData data, int dataIndex)
    {
        base.SetData(data, dataIndex);
        QuestListItemData _data = data as QuestListItemData;

        // A wrong data type or a null quest leaves the previous quest's display in place.
        if(_data == null) { return; }
        if(_data.questList == null) { return; }

        var _questData = _data.questList;

        // For example, event_id 120 gives background 1 and event_id 40 gives background 0.
        var bg_class = _questData.event_id >= 100 ? 1 : 0;
        _button.SetSprite(_spriteBgs[bg_class], true, true);
        _button.SetSprite(_spriteBgs[bg_class], false, false);

        _textTitle.text = _questData.quest_name;
        // The clearing-condition text is always hidden here.
        _textRequirement.gameObject.SetActive(false);

        SetStateIcon();

        // The first enemy attribute picks the icon, or 1 when the list is empty. The value indexes
        // _spriteAttributes directly, so the array must reach the highest id used.
        var attributeId = _questData.enemy_attribute.Count > 0 ? _questData.enemy_attribute[0] : 1;
        _imageAttribute.sprite = _spriteAttributes[attributeId];
    }

    private void SetStateIcon()
    {
        // Reads Data, so it only works after base.SetData has stored the entry, as it has by the
        // time SetData calls it.
        QuestListItemData _data = Data as QuestListItemData;

        var _questData = _data.questList;

        // Complete takes priority over clear, and clear over new, so at most one badge is shown.
        if (_questData.is_complete)
        {
            _imageComplete.gameObject.SetActive(true);
            _imageClear.gameObject.SetActive(false);
            _imageNew.gameObject.SetActive(false);
        }
        else if (_questData.is_clear)
        {
            _imageComplete.gameObject.SetActive(false);
            _imageClear.gameObject.SetActive(true);
            _imageNew.gameObject.SetActive(false);
        }
        else if (_questData.is_new)
        {
            _imageComplete.gameObject.SetActive(false);
            _imageClear.gameObject.SetActive(false);
            _imageNew.gameObject.SetActive(true);
        }
        else
        {
            _imageComplete.gameObject.SetActive(false);
            _imageClear.gameObject.SetActive(false);
            _imageNew.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// クエストボタンクリックイベント
    /// Quest Button Click Event
    /// </summary>
    public void OnButtonClick()
    {
        // Nothing happens when no click handler is set.
        if(OnClick != null)
            OnClick(this);
    }

    #endregion
}
