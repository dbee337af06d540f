/// <summary>
/// Request parameters with no fields of their own beyond RequestPack.
/// </summary>
public class QuestTicketListRequestParam : RequestPack
{

	public QuestTicketListRequestParam() : base()
	{
	}
}
