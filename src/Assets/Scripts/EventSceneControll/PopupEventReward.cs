/*
 * Event reward popup after a puzzle. DataPrepartion collects each positive reward (coins of the
 * diamond kind, coins, hearts and event points) from the proxy's PuzzleEventReward and ResultData
 * into m_RewardDict. SetupUI then picks the spawn point that matches the number of rewards, fills
 * its child slots with reward widgets, and shows the event points before and after plus any
 * character bonus. Init runs both steps before base.Init, so the content comes from the proxy and
 * cached API data, not from _Data.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using System;

/// <summary>
/// ポップアップ：イベント報酬
/// </summary>
public class PopupEventReward : UIPopup
{
    [SerializeField]
    private GameObject m_RewardWidgetPrefab;

    [SerializeField]
    private GameObject[] m_SpawnPoints;

    [SerializeField]
    private Text m_PointBefore;

    [SerializeField]
    private Text m_PointAfter;

    [SerializeField]
    private Text m_PointAdd;

    [SerializeField]
    private Text m_PointRate;

    [SerializeField]
    private Image m_IconPoint;

    /// <summary>
    /// Maps each reward kind to its amount; widgets are placed by the position of their key in
    /// Keys.
    /// </summary>
    private Dictionary<REWARD_ICON, int> m_RewardDict;

    #region public メソッド

    public override void Init(Dictionary<string, object> _Data, Action<object> _CallBackOnDone)
    {
        // Built fresh on each Init, so rewards from an earlier Init do not carry over.
        DataPrepartion();
        SetupUI();
        base.Init(_Data, _CallBackOnDone);
    }

    #endregion

    #region private メソッド

    //報酬データを準備する
    private void DataPrepartion()
    {
        m_RewardDict = new Dictionary<REWARD_ICON, int>();
        ApiData.PuzzleChestReward localEventReward = StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleEventReward;

        // タツ
        if (localEventReward.diamond > 0)
        {
            m_RewardDict.Add(REWARD_ICON.DIAMOND, localEventReward.diamond);
        }

        // コイン
        if (localEventReward.coin > 0)
        {
            m_RewardDict.Add(REWARD_ICON.COIN, localEventReward.coin);
        }
        
        // ハート
        if (localEventReward.heart > 0)
        {
            m_RewardDict.Add(REWARD_ICON.HEART, localEventReward.heart);
        }
        
        // イベントポイント
        if (localEventReward.point > 0 || StaticMonoBehaviour<UserDataManager>.instance.Proxy.ResultData.point > 0)
        {
            // The event point entry is the chest point plus the result point, added when either is
            // positive, e.g. 0 + 30 gives 30.
            m_RewardDict.Add(REWARD_ICON.EVENT, localEventReward.point + StaticMonoBehaviour<UserDataManager>.instance.Proxy.ResultData.point);
        }
    }

    //表示の更新
    private void SetupUI()
    {
        // Spawn points are indexed by reward count minus one, e.g. 3 rewards use m_SpawnPoints[2];
        // with no rewards, SetupUI stops here and the point labels and icon are left as they were.
        int index = m_RewardDict.Count - 1;
        if (index < 0) {
            return;
        }
        AddWidgetsToSpawnPoint(m_SpawnPoints[index]);

        object eventPoint = StaticMonoBehaviour<ApiDataManager>.instance.GetApiData(ApiDataEnum.EVENT_POINT);
        int eventPointBefore = 0;
        if (eventPoint != null)
        {
            // The before value comes from cached EVENT_POINT data, or 0 if none is cached.
            eventPointBefore = ((ApiData.EventPoint)eventPoint).event_point;
        }

        ApiData.PuzzleChestReward localEventReward = StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleEventReward;
        m_PointBefore.text = string.Format("{0:n0}", eventPointBefore);
        // After = before + chest point + result point, e.g. 1,200 + 50 + 30 = 1,280.
        m_PointAfter.text = string.Format("{0:n0}", eventPointBefore + localEventReward.point + StaticMonoBehaviour<UserDataManager>.instance.Proxy.ResultData.point);

        ApiData.PuzzleResultData data = StaticMonoBehaviour<UserDataManager>.instance.Proxy.ResultData;
        // Bonus text appears only when point_add is positive; otherwise both labels are emptied.
        if (data.point_add > 0)
        {
            m_PointAdd.text = "(+" + string.Format("{0:n0}", data.point_add) + ")";
            m_PointRate.text = "キャラボーナス" + data.point_rate + "%アップ中！";
        } else
        {
            m_PointAdd.text = string.Empty;
            m_PointRate.text = string.Empty;
        }
        

        // ポイントアイコンの切替
        List<ApiData.EventInfo> eventInfo = (List<ApiData.EventInfo>)StaticMonoBehaviour<ApiDataManager>.instance.GetApiData(ApiDataEnum.EVENT_INFO);

        // The first event's icon_type chooses the point icon sprite; a type of 0 or less keeps the
        // current icon.
        if (eventInfo != null && eventInfo.Count > 0)
        {
            if (eventInfo[0].icon_type > 0)
            {
				StaticMonoBehaviour<ResourceManager>.instance.SetupPuzzleBg("pointIcon" + eventInfo[0].icon_type, m_IconPoint);
            }
        }


    }

    //指定オブジェクトの子に配置する
    private void AddWidgetsToSpawnPoint(GameObject parent)
    {
        REWARD_ICON[] keys = m_RewardDict.Keys.ToArray();
        // One widget per child slot: child i gets key i, so the spawn point must not have more
        // children than there are rewards, or keys[i] throws.
        int childCount = parent.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            GameObject widget = ResourceManager.ClonePrefabAsChild(m_RewardWidgetPrefab, parent.transform.GetChild(i));
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["Icon"] = keys[i];
            data["Value"] = m_RewardDict[keys[i]];
            // Each widget receives its icon kind and amount, with no done callback.
            widget.GetComponent<RewardWidget>().Init(data, null);
            widget.SetActive(true);
        }
    }

    #endregion


}
