/// <summary>
/// Payment request parameters adding string receipt and signature to RequestPack.
/// </summary>
public class PaymentGoogleRequestParam : RequestPack
{

	public PaymentGoogleRequestParam() : base()
	{
	}

	public string receipt { get ; set ; }
	public string signature { get ; set ; }
}
