/*
 * Base class for list entries; GetID returns -1 unless overridden.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndlessListItemData
{
    public EndlessListItemData()
    {
    }

    public virtual int GetID()
    {
        return -1;
    }
}
