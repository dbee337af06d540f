/// <summary>
/// Int2ParameterDel用デリゲート
/// </summary>
public delegate void Int2ParameterDel (int i, int j);
