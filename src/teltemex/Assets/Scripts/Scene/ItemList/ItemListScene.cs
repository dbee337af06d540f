/*
 * This scene shows the shared menu, marks itself ready, then fetches the user's items and builds
 * one list node per enabled item master under the content transform. Awake stores the start
 * coroutine in m_SceneStart, and OnBack switches to the select list scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemListScene : SceneBase
{
    [SerializeField]
    private GameObject _itemNodePrefab;

    [SerializeField]
    private Transform _content;

    private void Awake()
    {
        m_SceneStart = OnStart();
    }

    private IEnumerator OnStart()
    {
        UIManager.DrawShareMenu(true, true, true);

        // The state becomes READY before any data loads, so the nodes appear after the scene is
        // already ready.
        m_State = SCENE_STATE.READY;
        yield return null;

        yield return StartCoroutine(UserDataManager.instance.RequestUserItems());
        // If the request leaves UserItem null, the coroutine ends with an empty list.
        if (UserDataManager.instance.Proxy.UserItem == null) yield break;

        List<MasterData.ItemMaster> itemMaster = MasterDataManager.instance.GetItemMaster();
        if (itemMaster == null) yield break;

        foreach (MasterData.ItemMaster Item in itemMaster)
        {
            // Only masters whose enabled field equals 1 get a node.
            if(Item.enabled != 1) continue;

            var item = GameObject.Instantiate(_itemNodePrefab);
            var node = item.GetComponent<ItemNode>();
            // This uses break rather than continue, so the first instance without an ItemNode
            // stops all remaining nodes from being built.
            if (node == null) break;
            node.gameObject.SetActive(true);
            // Passing false keeps the prefab's local layout under the content parent instead of
            // preserving its world position.
            node.transform.SetParent(_content, false);
            node.Init(Item);
        }
    }

    public void OnBack()
    {
        SceneDirector.instance.NextScene(Scenes.SELECTLIST);
    }
}
