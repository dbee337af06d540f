/// <summary>
/// Request parameters offset and limit, which Pack sends under these exact names.
/// </summary>
public class RankingHighscoreRequestParam : RequestPack
{

	public RankingHighscoreRequestParam() : base()
	{
	}

	public int offset { get ; set ; }
	public int limit { get ; set ; }
}
