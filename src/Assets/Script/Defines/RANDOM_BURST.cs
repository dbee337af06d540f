/// <summary>
/// リズム系・コンビネーションの項目
/// </summary>
public enum RANDOM_BURST : int {
	NONE,               //!< 0:未設定（該当無し）
	HLINE_BURST,        //!< 横
	VLINE_BURST,        //!< 縦
	CROSS_BURST,
	XCROSS_BURST,
	DCROSS_BURST,
	AREA_S_BURST,
	AREA_M_BURST,
	AREA_L_BURST,
	COLOR_BURST,
	FOUR_BURST,
}
