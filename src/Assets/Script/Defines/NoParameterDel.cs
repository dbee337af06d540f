/// <summary>
/// NoParameterDel用デリゲート
/// </summary>
public delegate void NoParameterDel();
