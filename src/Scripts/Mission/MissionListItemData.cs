/*
 * List entry pairing a server mission record with its master row, which is looked up by id again
 * on every read of ListType or Text.
 */
using UnityEngine;

/// <summary>
/// ミッションリストの項目データ（進捗はサーバー、内容と種別はマスター）
/// </summary>
public class MissionListItemData : EndlessListItemData
{
    public ApiData.MissionInfo MissionInfo;

    public bool IsNew { get; set; }

    public int ID { get { return MissionInfo.id; } }

    /// <summary> マスターの category（1:通常 2:デイリー 3:イベント） </summary>
    public MissionList.Type ListType { get { return (MissionList.Type)(Master.category - 1); } }

    /// <summary> 達成済み（state 2,3） </summary>
    public bool IsClear { get { return MissionInfo.state == 2 || MissionInfo.state == 3; } }

    public string Text { get { return Master.text; } }

    private MasterData.MstMission Master
    {
        // Not cached; if the lookup gives null, Text and ListType throw.
        get { return StaticMonoBehaviour<MasterDataManager>.instance.GetMissionById(MissionInfo.id); }
    }

    public override int GetID()
    {
        return ID;
    }

    static public bool CheckIsNew(int missionID)
    {
        string key = "missionID" + missionID;
        // Only the first check for each mission returns true, since it also sets the PlayerPrefs
        // flag; later calls return false.
        if (PlayerPrefs.GetInt(key, 0) == 0)
        {
            PlayerPrefs.SetInt(key, 1);
            return true;
        }
        return false;
    }
}
