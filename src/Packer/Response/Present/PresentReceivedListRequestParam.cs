/// <summary>
/// List request parameters: offset and limit on top of RequestPack.
/// </summary>
public class PresentReceivedListRequestParam : RequestPack
{

	public PresentReceivedListRequestParam() : base()
	{
	}

	public int offset { get ; set ; }
	public int limit { get ; set ; }
}
