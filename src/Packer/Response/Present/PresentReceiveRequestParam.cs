/// <summary>
/// Request parameters adding integer id and kind to the RequestPack base.
/// </summary>
public class PresentReceiveRequestParam : RequestPack
{

	public PresentReceiveRequestParam() : base()
	{
	}

	public int id { get ; set ; }
	public int kind { get ; set ; }
}
