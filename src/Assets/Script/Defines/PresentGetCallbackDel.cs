/// <summary>
/// スクラッチ用コールバック
/// 
/// [public] bool isSuccess					: 成功可否
/// [public] List<PresentReceive> prResult	: スクラッチ結果
/// </summary>
public delegate void PresentGetCallbackDel(bool isSuccess, System.Collections.Generic.List<ApiData.PresentReceive> prResult);
