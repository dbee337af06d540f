/// <summary>
/// Request parameters that add a single integer type to RequestPack.
/// </summary>
public class TrainingRequestListRequestParam : RequestPack
{

	public TrainingRequestListRequestParam() : base()
	{
	}

	public int type { get ; set ; }
}
