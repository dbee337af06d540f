/// <summary>
/// Request parameter friend_id, packed by RequestPack under that same name.
/// </summary>
public class TrainingCancelRequestParam : RequestPack
{

	public TrainingCancelRequestParam() : base()
	{
	}

	public int friend_id { get ; set ; }
}
