/// <summary>
/// プレハブ SendedListItem（出したオファーの行）
/// </summary>
public class SendedListItem : SendedListItemHandler
{
}
