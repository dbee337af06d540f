/*
 * Defines channel types and playback states, and wraps an AudioSource as a channel whose effective
 * volume is its own volume times a global volume for its type, read from AudioManager. Play, Stop
 * and Pause only record a requested state, plus a priority for Play, and do not call the source's
 * playback methods themselves.
 */
using UnityEngine;

// トラックのタイプ
public enum AUDIOCHANNELTYPE
{
	STREAM,
	EFFECT,
	VOICE,
}

// トラックの状態
public enum AUDIOCHANNELSTATE
{
	STOP,
	START,
	PLAYING,
	PAUSE,
	PAUSED,
	MUTE,
	EMPTY,
	WAIT,
}

// トラックデータ
public class AudioChannel
{
	public AudioChannel( AUDIOCHANNELTYPE type , AudioSource source )
	{
		_type = type;
		_source = source;
		// Applies the global scale at construction, so the source volume is correct before any
		// volume is assigned.
		ResetVolume();
	}
	private AUDIOCHANNELTYPE _type;

	//オーディオソース
	private AudioSource _source;

	public AudioClip clip{
		get{ return _source.clip; }
		set{ _source.clip = value; }
	}
	
	private float _volume = 1.0f;
	public float volume
	{
		get{ return _volume; }
		set{ 
			_volume = value;
			ResetVolume(); 
		}
	}

	public bool isPlaying{ get{ return _source.isPlaying; } }

	public void Play(int _priority = 128)
	{
		_source.priority = _priority;
		state = AUDIOCHANNELSTATE.START;
	}

	public void Stop()
	{
		state = AUDIOCHANNELSTATE.STOP;
	}

	public void Pause()
	{
		state = AUDIOCHANNELSTATE.PAUSE;
	}

	// ミュート
	public void Mute( bool flag )
	{
		if( flag ){
			// Muting zeroes only the source volume and keeps _volume, so unmuting restores the
			// scaled level through ResetVolume.
			_source.volume = 0;
		}else{
			ResetVolume();
		}
	}

	/// ボリューム再設定
	public void ResetVolume()
	{
		// A type outside the three cases leaves the factor at zero and silences the source.
		// Example: a stream global volume of 0.5 and a channel volume of 0.8 give 0.4.
		float parentValue = 0;
		switch( _type )
		{
		case AUDIOCHANNELTYPE.STREAM: parentValue = AudioManager.globalStreamVolume; break;
		case AUDIOCHANNELTYPE.EFFECT: parentValue = AudioManager.globalEffectVolume; break;
		case AUDIOCHANNELTYPE.VOICE:  parentValue = AudioManager.globalVoiceVolume; break;
		default:
			break;
		}
		_source.volume = parentValue * _volume;
	}

	public AudioSource source{ get{ return _source; } }

	public AUDIOCHANNELSTATE state{ get; set; }
}
