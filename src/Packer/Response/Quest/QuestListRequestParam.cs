/// <summary>
/// Request parameters with no fields of their own beyond RequestPack.
/// </summary>
public class QuestListRequestParam : RequestPack
{

	public QuestListRequestParam() : base()
	{
	}
}
