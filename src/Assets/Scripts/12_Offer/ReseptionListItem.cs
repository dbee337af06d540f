/// <summary>
/// プレハブ ReseptionListItem（来たオファーの行）
/// </summary>
public class ReseptionListItem : ReceivedListItemHandler
{
}
