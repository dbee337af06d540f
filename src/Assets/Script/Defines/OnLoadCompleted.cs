/// <summary>
/// ロード完了時に呼ばれるデリゲート
/// </summary>
public delegate void OnLoadCompleted();
