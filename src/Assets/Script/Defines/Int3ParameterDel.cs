/// <summary>
/// Int3ParameterDel用デリゲート
/// </summary>
public delegate void Int3ParameterDel (int i,int j,int k);
