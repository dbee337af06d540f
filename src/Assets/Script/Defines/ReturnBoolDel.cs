/// <summary>
/// bool値を返すデリゲート
/// </summary>
public delegate bool ReturnBoolDel();
