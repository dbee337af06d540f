/// <summary>
/// プレハブ SendListItem（オファーを出せる友達の行）
/// </summary>
public class SendListItem : SendListItemHandler
{
}
