/*
 * List entry that makes a mission row show the banner whose id matches eventId.
 */
using UnityEngine;

public class MissionListItemEventBannerData : EndlessListItemData
{
    public int eventId { get; set; }

    public ApiData.MissionInfo MissionInfo;
}
