/// <summary>
/// IntParameterDel用デリゲート
/// </summary>
public delegate void IntParameterDel (int i);
