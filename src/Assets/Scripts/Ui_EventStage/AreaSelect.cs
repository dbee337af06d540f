/*
 * Fills an endless list with the quests of one event. Init starts a coroutine that reads the quest
 * list from ApiDataManager. It keeps the quests whose event_id matches the given event, or 1 when
 * no event is given, and sorts them by quest_id in descending order. It stores each quest as list
 * item data keyed by quest_id, and then sets up the list with the click handler before adding the
 * items.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class AreaSelect : MonoBehaviour
{
    [SerializeField] private EndlessList endlessList;

    private Dictionary<int, QuestListItemData> pDatas = new Dictionary<int, QuestListItemData>();

    public void Init(ApiData.EventInfo eventInfo, EndlessListItem.OnClickDel onClick)
    {
        StartCoroutine(OpInit(eventInfo, onClick));
    }

    private IEnumerator OpInit(ApiData.EventInfo eventInfo, EndlessListItem.OnClickDel onClick)
    {
        pDatas = new Dictionary<int, QuestListItemData>();

        //QuestList読み込み
        List<ApiData.QuestList> listAll = (List<ApiData.QuestList>)StaticMonoBehaviour<ApiDataManager>.instance.GetApiData(ApiDataEnum.QUEST_LIST);
        List<ApiData.QuestList> data;
        if (eventInfo == null)
        {
            // With no event info, the quests for event_id 1 are used.
            data = listAll.Where(x => x.event_id == 1).OrderByDescending(x => x.quest_id).ToList();
        }
        else
        {
            data = listAll.Where(x => x.event_id == eventInfo.id).OrderByDescending(x => x.quest_id).ToList();
        }

        foreach (ApiData.QuestList quest in data)
        {
            // Items are keyed by quest_id, so a duplicate id keeps only the last quest seen.
            pDatas[quest.quest_id] = new QuestListItemData() { questList = quest };
        }

        //クエストを埋め込み
        endlessList.Init(onClick);
        SetDataToList();

        // Nothing is yielded before this, so the whole setup runs in the frame Init is called.
        yield break;
    }
    private void SetDataToList()
    {
        // Old items are cleared first so that repeated calls do not stack entries.
        endlessList.ClearAllItem();

        var count = 0;
        foreach (KeyValuePair<int, QuestListItemData> keyVal in pDatas)
        {
            if (keyVal.Value == null)
            {
                Debug.LogError("MissionList -> SetDataToList(...) data is null...");
                continue;
            }
            endlessList.AddData(keyVal.Value);
            count++;
        }
    }
}
