/// <summary>
/// BoolParameterDel用デリゲート
/// </summary>
public delegate void BoolParameterDel (bool b);
