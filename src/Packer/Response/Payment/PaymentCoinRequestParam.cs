/// <summary>
/// Payment request parameters adding an integer receipt to the RequestPack base.
/// </summary>
public class PaymentCoinRequestParam : RequestPack
{

	public PaymentCoinRequestParam() : base()
	{
	}

	public int receipt { get ; set ; }
}
