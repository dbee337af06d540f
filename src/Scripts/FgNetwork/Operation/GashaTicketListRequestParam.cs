/// <summary>
/// A RequestPack with no fields of its own, only what RequestPack holds.
/// </summary>
public class GashaTicketListRequestParam : RequestPack
{

	public GashaTicketListRequestParam() : base()
	{
	}
}
