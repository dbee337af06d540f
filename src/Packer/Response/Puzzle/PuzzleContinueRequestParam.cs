/// <summary>
/// Request parameters carrying a continue count and a timestamp string.
/// </summary>
public class PuzzleContinueRequestParam : RequestPack
{

	public PuzzleContinueRequestParam() : base()
	{
	}

	public int continue_count { get ; set ; }
	public string timestamp { get ; set ; }
}
