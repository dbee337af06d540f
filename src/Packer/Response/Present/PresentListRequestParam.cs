/// <summary>
/// List request parameters: offset and limit on top of RequestPack.
/// </summary>
public class PresentListRequestParam : RequestPack
{

	public PresentListRequestParam() : base()
	{
	}

	public int offset { get ; set ; }
	public int limit { get ; set ; }
}
