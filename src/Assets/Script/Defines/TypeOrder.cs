/// <summary>
/// TypeOrder
/// </summary>
public enum TypeOrder{
	LOW,
	HIGH,
}
