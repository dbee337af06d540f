/// <summary>
/// キャラボイスのレア度区分
/// </summary>
public enum VOICE_RARITY
{
	NORMAL = 1,
	RARE = 2,
}
