/// <summary>
/// Request parameters friend_id and type, packed under their property names.
/// </summary>
public class TrainingRequestRequestParam : RequestPack
{

	public TrainingRequestRequestParam() : base()
	{
	}

	public int friend_id { get ; set ; }
	public int type { get ; set ; }
}
