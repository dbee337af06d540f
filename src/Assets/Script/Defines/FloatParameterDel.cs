/// <summary>
/// FloatParameterDel用デリゲート
/// </summary>
public delegate void FloatParameterDel (float f);
