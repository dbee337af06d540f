/// <summary>
/// 脅し効果種別
/// </summary>
public enum  IntimidationType {
	CHARGE_UP = 0, //!< 3ターンピースチェンジ
	TIME_LOSS = 1 //!< 時間減少脅し
}
