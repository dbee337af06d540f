/*
 * Fills a popup with one widget for each advent entry in the user's data whose end time is still
 * later than the local clock. Each widget is loaded from a prefab, placed under the list parent
 * and initialised with the index of its entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupStrongEnemyList : UIPopup
{
    [SerializeField]
    private Transform m_EnemyListParent;

    private const string PREFAB_PATH = "Prefabs/UI/Widget/StrongEnemyWidget";
	
	public override void Init (Dictionary<string, object> _Data, Action<object> _CallBackOnDone)
	{
        base.Init(_Data, _CallBackOnDone);

        LoadStrongEnemyList();
	}

    private void LoadStrongEnemyList()
    {
        int count = StaticMonoBehaviour<UserDataManager>.instance.Proxy.AdventInfoList.Count;
		DateTime nowDateTime = DateTime.Now;
        for(int i=0;i<count; i++)
        {
			string endTimeStr = StaticMonoBehaviour<UserDataManager>.instance.Proxy.AdventInfoList[i].end_date;
			// ParseExact throws a FormatException for any end_date that does not match this exact
			// pattern, and that exception stops the loop.
			DateTime endDatetime = System.DateTime.ParseExact(endTimeStr, "yyyy-MM-dd HH:mm:ss", null);
			if (nowDateTime >= endDatetime)
			{
				//However do not create a widget for ended stories.
				continue;
			}
            GameObject obj = ResourceManager.LoadPrefab(PREFAB_PATH);
            UIUtil.AddChild(m_EnemyListParent.gameObject, obj);

            Dictionary<string, object> data = new Dictionary<string, object>();
            // The index is the entry's position in AdventInfoList, not a count of the widgets
            // created, so skipped entries leave gaps. For example, if entry 0 has ended, the first
            // widget gets index 1.
            data["index"] = i;

            obj.GetComponent<StrongEnemyWidget>().Init(data, null);
        }
    }
}
