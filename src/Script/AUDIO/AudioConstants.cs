/*
 * Builds clip name strings for sound effects, music, voices and character voice lines by joining a
 * prefix with zero-padded numbers taken from enum values or parameters. Effects in the mute list
 * yield an empty name, and two music tracks get an extra suffix while puzzle advent data is
 * present.
 */
using UnityEngine;
using System;
using System.Linq;

public class AudioConstants
{

	private const string SE_PREFIX = "SE_";
	private const string BGM_PREFIX = "BGM_";
	private const string TITLE_PREFIX = "VFX_title_";
	private const string CharaTap_PREFIX = "VFX_";
	private const string GLOBAL_VOICE_FORMAT = "VFX_{0:D2}_{1:D2}_{2:D2}";
    private const string NEW_GLOBAL_VOICE_FORMAT = "VFX_{0:D2}_{1:D2}_{2:D2}_{3:D2}";

	private const string VOICE_PREFIX = "VOICE_";


	// SE
	public static string SE ( SE se )
	{
		// Effects listed in m_MuteSEArray log a warning and return an empty name instead of a clip
		// name.
		if( m_MuteSEArray.Contains( (int)se ) )
		{
			Debug.LogWarning( "<color=green>MuteSE:" + Enum.GetName( typeof(SE), se ) + "</color>" );
			return string.Empty;
		}
		// Example: an effect whose value is 7 becomes SE_007.
		return SE_PREFIX + ( (int)se ).ToString( "d3" );
	}

	// BGM
	public static string BGM ( BGM bgm )
	{
		string path = BGM_PREFIX + ( (int)bgm ).ToString( "d2" );
        if ( bgm == global::BGM.GACHA || bgm == global::BGM.AREA_BOSS ) {
            if ( PuzzleDataManager.AdventData != null ) {
                // For a track value of 5 the name becomes BGM_05_3 instead of BGM_05.
                path += "_" + 3;
            }
        }

		return path;
	}

	// ボイス
	public static string VOICE ( VOICE voice )
	{
		return VOICE_PREFIX + ( (int)voice ).ToString( "d3" );
	}
	
	public static string TitleVFX( int index )
	{
		return TITLE_PREFIX + index.ToString("d2");
	}

	public static string TitleVFX(){
		return string.Empty;
	}

	public static string GlobalVFX( GlobalVFXParam param)
	{
		return GlobalVFX(param.ControlId, param.Rarity, param.Spot, param.VoiceVer);
	}

	public static string GlobalVFX (int controlId, VOICE_RARITY rarity, VOICE_SPOT spot, int voiceVer)
	{
        // A voice version of 0 selects the three-number format, so ids 12, 3 and 1 give
        // VFX_12_03_01, while version 2 gives VFX_12_03_01_02.
        if (voiceVer == 0) {
            return string.Format( GLOBAL_VOICE_FORMAT, controlId, (int)rarity, (int)spot);
        }
        return string.Format ( NEW_GLOBAL_VOICE_FORMAT, controlId, (int)rarity, (int)spot, voiceVer );

	}

	/// 放送禁止SE群
	private static int[] m_MuteSEArray = {
		0,
	};

    public const int GACHA_BGM_VER_CRYSTAL_START = 3;
}
