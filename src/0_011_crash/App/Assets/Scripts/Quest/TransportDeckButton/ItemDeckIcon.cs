/*
 * Shows a character thumbnail as a button and reports clicks through onClick, passing the icon
 * itself.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ItemDeckIcon : MonoBehaviour
{
    [SerializeField]
    private Button _buttonIcon;
    public UnityAction<ItemDeckIcon> onClick;

    public int CharaId { get; private set; }

    public void Setup(int characterId)
    {
        this.CharaId = characterId;
        StaticMonoBehaviour<ResourceManager>.instance.SetupCharacterThumbnailById(characterId, _buttonIcon.GetComponent<Image>());
        // Old listeners are removed first, so calling Setup again does not make one click fire
        // onClick more than once.
        _buttonIcon.onClick.RemoveAllListeners();
        _buttonIcon.onClick.AddListener(() => {
            OnButtonClick(_buttonIcon);
        });
    }

    public void SetNoMember()
    {
    }

    private void OnButtonClick(Button button)
    {
        if (button == _buttonIcon)
            if (onClick != null)
                onClick(this);
    }
}
