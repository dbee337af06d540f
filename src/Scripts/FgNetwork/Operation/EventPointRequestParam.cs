/// <summary>
/// A RequestPack whose only field of its own is the integer game_id.
/// </summary>
public class EventPointRequestParam : RequestPack
{

	public EventPointRequestParam() : base()
	{
	}

	public int game_id { get ; set ; }
}
