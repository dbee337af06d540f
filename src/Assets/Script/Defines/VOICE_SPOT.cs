/// <summary>
/// キャラボイスの場面 (VFX_{control}_{rarity}_{spot})
/// </summary>
public enum VOICE_SPOT
{
	OK = 1,
	GREAT = 2,
	EXCELLENT = 3,
	LOSE = 4,
}
