/*
 * List entry that wraps one mission reward record for an endless list.
 */
using UnityEngine;

public class MissionRewardListItemData : EndlessListItemData
{
    public ApiData.MissionReward MissionReward { get; set; }
}
