/// <summary>
/// Request parameters adding one integer, game_id, to the RequestPack base.
/// </summary>
public class MyrankListEventRequestParam : RequestPack
{

	public MyrankListEventRequestParam() : base()
	{
	}

	public int game_id { get ; set ; }
}
