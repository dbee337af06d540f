/// <summary>
/// Request parameters adding one integer, event_id, to the RequestPack base.
/// </summary>
public class QuestListEventRequestParam : RequestPack
{

	public QuestListEventRequestParam() : base()
	{
	}

	public int event_id { get ; set ; }
}
