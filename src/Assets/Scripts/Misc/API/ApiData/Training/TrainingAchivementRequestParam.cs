/// <summary>
/// Request parameter friend_id, which Pack sends keyed by its property name.
/// </summary>
public class TrainingAchivementRequestParam : RequestPack
{

	public TrainingAchivementRequestParam() : base()
	{
	}

	public int friend_id { get ; set ; }
}
