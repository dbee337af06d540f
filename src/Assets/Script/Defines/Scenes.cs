/// <summary>
/// 存在するシーン
/// </summary>
public enum Scenes{
	SPLASH  = 0,
	START   = 1,
	MAIN    = 2,
	RESULT  = 3,
	GACHA   =4,
	GACHA_EFFECT = 5,
	GACHA_RESULT = 6,
	PRESENTBOXLIST = 7,
	QUESTLIST = 8,
	MISSIONLIST = 9,
	FRIEND = 10,
	PUZZLEGAME = 11,
	CARDLIST = 12,
	SELECTLIST = 13,
	PARTYSELECT2 = 14,
	ITEMLIST = 15,
	ITEMSHOP = 16,
	PLOT = 17,
	AREACLEAR = 18,
}
