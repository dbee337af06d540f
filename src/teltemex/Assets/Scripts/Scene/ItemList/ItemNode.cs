/*
 * Fills one row of the item list from an item master entry: the icon through ResourceManager, the
 * name and description texts, and the owned count. The count is found by matching item_id in the
 * user's item list and is shown as x0 when no entry matches.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 所持アイテム一覧の1行（アイコン・名前・説明・所持数）
/// </summary>
public class ItemNode : MonoBehaviour
{
    [SerializeField]
    private Image _icon;
    [SerializeField]
    private Text _nameText;
    [SerializeField]
    private Text _descriptionText;
    [SerializeField]
    private Text _numText;

    public void Init(MasterData.ItemMaster item)
    {
        ResourceManager.instance.SetupItemIconById(item.id, _icon);
        _nameText.text = item.name;
        _descriptionText.text = item.description;

        ApiData.ItemList have = UserDataManager.instance.Proxy.UserItem.Find(x => x.item_id == item.id);
        _numText.text = "x" + (have != null ? have.num : 0);
    }
}
