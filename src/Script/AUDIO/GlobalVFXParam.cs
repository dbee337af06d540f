/// <summary>
/// キャラボイス（VFX）のファイル名を決める値
/// </summary>
public class GlobalVFXParam
{
	/// <summary>
	/// All four fields hold their type's zero value until assigned.
	/// </summary>
	public int ControlId;
	public VOICE_RARITY Rarity;
	public VOICE_SPOT Spot;
	public int VoiceVer;
}
