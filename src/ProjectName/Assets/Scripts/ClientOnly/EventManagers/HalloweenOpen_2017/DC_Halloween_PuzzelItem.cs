/*
 * Tracks a selection flag for each item button and fires that button's UnityEvents when the flag
 * changes. Start builds a lookup keyed by ITEM_ID from the serialized array. OnClick toggles a
 * flag and RemoveSelection clears it, and both pass through OnSelectionChange, which invokes
 * onSelection or onDeSelection to match the new state. Integer ids from UI callbacks are cast to
 * ITEM_ID, and unknown ids are ignored or give null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class ItemProcess : MonoBehaviour
{
    [System.Serializable]
    public class ItemButton
    {
        public ITEM_ID itemID;
        public Button button;
        public bool isSelected;
        public UnityEngine.Events.UnityEvent onSelection;
        public UnityEngine.Events.UnityEvent onDeSelection;
    }

    public enum ITEM_ID
    {
        NONE = -1,
        HAMMER = 0,
        SWAPER
    }

    public ItemButton[] m_ItemButtons;
    private Dictionary<ITEM_ID, ItemButton> m_ItemButtonsDict;

    void Start()
    {
        // The dictionary is created before the null check, so lookups still work with no buttons
        // assigned. Lookups made before Start find no dictionary.
        m_ItemButtonsDict = new Dictionary<ITEM_ID, ItemButton>();
        if (m_ItemButtons == null)
            return;

        foreach (var itemButton in m_ItemButtons)
        {
            // Add throws on a repeated itemID, so every entry needs its own id.
            m_ItemButtonsDict.Add(itemButton.itemID, itemButton);
        }
    }

    public ItemButton GetItemButtonById(int itemID)
    {
        ITEM_ID key = (ITEM_ID)itemID;
        if (!m_ItemButtonsDict.ContainsKey(key))
            return null;

        return m_ItemButtonsDict[key];
    }

    public void OnClick(int itemID)
    {
        ITEM_ID key = (ITEM_ID)itemID;
        if (!m_ItemButtonsDict.ContainsKey(key))
            return;

        var itemButton = m_ItemButtonsDict[key];
        itemButton.isSelected = !itemButton.isSelected;
        m_ItemButtonsDict[key] = itemButton;
        OnSelectionChange(itemButton);
    }

    public void RemoveSelection(int itemID)
    {
        ITEM_ID key = (ITEM_ID)itemID;
        if (!m_ItemButtonsDict.ContainsKey(key))
            return;

        var itemButton = m_ItemButtonsDict[key];
        // onDeSelection still fires if the item was already deselected.
        itemButton.isSelected = false;
        m_ItemButtonsDict[key] = itemButton;
        OnSelectionChange(itemButton);
    }

    void OnSelectionChange(ItemButton itemButton)
    {
        if (itemButton.isSelected)
        {
            if (itemButton.onSelection != null)
                itemButton.onSelection.Invoke();
        }
        else
        {
            if (itemButton.onDeSelection != null)
                itemButton.onDeSelection.Invoke();
        }
    }
}
