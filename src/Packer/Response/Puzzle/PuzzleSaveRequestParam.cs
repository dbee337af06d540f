/// <summary>
/// Request parameters adding an integer status and a string data payload.
/// </summary>
public class PuzzleSaveRequestParam : RequestPack
{

	public PuzzleSaveRequestParam() : base()
	{
	}

	public int status { get ; set ; }
	public string data { get ; set ; }
}
