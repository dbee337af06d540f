/// <summary>
/// Request parameters shop_id, period_id and item_id, packed under their property names.
/// </summary>
public class ShopBuyRequestParam : RequestPack
{

	public ShopBuyRequestParam() : base()
	{
	}

	public int shop_id { get ; set ; }
	public int period_id { get ; set ; }
	public int item_id { get ; set ; }
}
