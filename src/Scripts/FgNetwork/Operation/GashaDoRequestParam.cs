/// <summary>
/// A RequestPack whose only field of its own is gasha_id, held as a string.
/// </summary>
public class GashaDoRequestParam : RequestPack
{

	public GashaDoRequestParam() : base()
	{
	}

	public string gasha_id { get ; set ; }
}
