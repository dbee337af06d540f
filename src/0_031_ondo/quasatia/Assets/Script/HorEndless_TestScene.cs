/*
 * When running in the HorEndlessList_Test scene, fills the scene's HorEndlessList with eight blank
 * character entries.
 */
using UnityEngine;

public class HorEndless_TestScene : MonoBehaviour {

    void Start()
    {
        if(gameObject.scene.name == "HorEndlessList_Test")
        {
            HorEndlessList list = FindObjectOfType<HorEndlessList>();
            // Init runs first so the list knows its item width before any items are laid out.
            list.Init((item) => {
                CharaListItemData d = item.Data as CharaListItemData;
            });

            list.AddData(new CharaListItemData());
            list.AddData(new CharaListItemData());
            list.AddData(new CharaListItemData());
            list.AddData(new CharaListItemData());
            list.AddData(new CharaListItemData());
            list.AddData(new CharaListItemData());
            list.AddData(new CharaListItemData());
            list.AddData(new CharaListItemData());
        }
    }
}
