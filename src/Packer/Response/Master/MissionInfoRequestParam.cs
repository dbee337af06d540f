/// <summary>
/// Request parameters adding one integer, done, to the RequestPack base.
/// </summary>
public class MissionInfoRequestParam : RequestPack
{

	public MissionInfoRequestParam() : base()
	{
	}

	public int done { get ; set ; }
}
