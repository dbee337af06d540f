/*
 * Runs the game's sound: one persistent component owns a case-insensitive table of named
 * AudioClips and three pools of AudioSource-backed channels, for looping streams, effects and
 * voices. Clips come first from Resources under Sound/INIT, then, once master data reports ready,
 * from the resource manager's bgm, se and voice groups, after which Loaded is set. Static wrappers
 * forward to the instance and do nothing when it is absent. Play calls pick a channel and mostly
 * set its state, and Update advances each channel's state machine every frame; the stop calls run
 * it at once. Volume settings persist in PlayerPrefs, and a second component plays a character's
 * voice when its button is tapped.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class AudioManager : MonoBehaviour
{
	public static AudioManager instance;
	
	private const float MAX_VOLUME = 1.0f;
	/// <summary>
	/// PlayerPrefs keys under which the three group volumes are saved by the static volume
	/// properties below.
	/// </summary>
	readonly static string STREAM = "BGM";
	readonly static string SFX = "SFX";
	readonly static string VOICE = "VFX";
	
	//初期化状態
	static bool m_Loaded = false;
    /// <summary>
    /// Static, so it is shared by every AudioManager and survives scene loads; it is set only after
    /// all three bundle groups have finished loading.
    /// </summary>
    public static bool Loaded { get{ return m_Loaded; } set { m_Loaded = value; } }

	//コールバック
    Dictionary<Coroutine, OnLoadCompleted> _loadCompleteCallbacks = new Dictionary<Coroutine, OnLoadCompleted>();

	//クリップテーブル
	Dictionary<string, AudioClip> _clipTable = new Dictionary<string, AudioClip>(System.StringComparer.CurrentCultureIgnoreCase);
	
	//ストリーム用のチャンネル（２つ）
	AudioChannel[] _streamChannels = new AudioChannel[2];
	//エフェクト再生用のチャンネル（16）
	AudioChannel[] _effectChannels = new AudioChannel[16];
	//ボイス再生用のチャンネル（４）
	AudioChannel[] _voiceChannels = new AudioChannel[4];
	
	/// <summary>
	/// Written by the static volume setters.
	/// </summary>
	float _globalStreamVolume = 0.5f;
	float _globalEffectVolume = 1.0f;
	float _globalVoiceVolume = 1.0f;

    //ゲーム中の音声ボリュームは2倍
    public float VoiceVolumeInPuzzle = 2f;
	
	//各フェードで使用する変数
	float bgmFadeoutTime = 0.5f;
    /// <summary>
    /// Used as the duration of both the stream fade-in in PlayStreamInternal and the fade-out in
    /// StopStreamInternal.
    /// </summary>
    float bgmFadeinTime = 0.5f;

	//リソース一覧
	List<string> initClipNames = new List<string>();
    /// <summary>
    /// Names removed and then cleared by UnloadVFXClips.
    /// </summary>
    List<string> vfxClipNames = new List<string>();

	string loadingSoundName = string.Empty;

	/// <summary>
	/// Reads the saved value on each get, falling back to 0.75 when no key exists. Setting saves at
	/// once and, if an instance exists, makes every stream channel reset its volume.
	/// </summary>
	public static float globalStreamVolume{
		get{
			if(PlayerPrefs.HasKey(STREAM)){
				return PlayerPrefs.GetFloat(STREAM);
			}else{
				return 0.75f;
			}
		}
		
		set{
			PlayerPrefs.SetFloat(STREAM, value);
			PlayerPrefs.Save();
			
			if(instance == null)
				return;
			
			instance._globalStreamVolume = value;
			
			foreach(var channel in instance._streamChannels){
				channel.ResetVolume();
			}
		}
	}
	
	/// <summary>
	/// Same pattern as the stream volume, with a default of 0.9 and the sixteen effect channels.
	/// </summary>
	public static float globalEffectVolume{
		get{
			if(PlayerPrefs.HasKey(SFX)){
				return PlayerPrefs.GetFloat(SFX);
			} else {
				return 0.9f;
			}
		}
		
		set{
			PlayerPrefs.SetFloat(SFX, value);
			PlayerPrefs.Save();
			
			if(instance == null)
				return;
			
			instance._globalEffectVolume = value;
			
			foreach(var channel in instance._effectChannels){
				channel.ResetVolume();
			}
		}
	}
		
	/// <summary>
	/// Same pattern, with a default of 1.0 and the four voice channels.
	/// </summary>
	public static float globalVoiceVolume{
		get{
			if(PlayerPrefs.HasKey(VOICE)){
				return PlayerPrefs.GetFloat(VOICE);
			}else{
				return 1.0f;
			}
		}
		
		set{
			PlayerPrefs.SetFloat(VOICE, value);
			PlayerPrefs.Save();
			
			if(instance == null)
				return;
			
			instance._globalVoiceVolume = value;
			
			foreach(var channel in instance._voiceChannels){
				channel.ResetVolume();
			}
		}
	}
	
	/// <summary>
	/// AudioListener「1つまでしか」存在できないので注意(!)
	/// </summary>
	public static void Create() {
		// AddComponent runs Awake immediately, so the listener and all 22 AudioSources (2 stream,
		// 16 effect, 4 voice) exist before instance is assigned.
		var wk = new GameObject("AudioManager");
		instance = wk.AddComponent<AudioManager>();
		// Keeps the manager, its clips and its channels alive across scene changes.
		DontDestroyOnLoad(wk);
	}
	
	void Awake(){
		this.gameObject.AddComponent<AudioListener>();
		
		//サウンドチャンネルの登録
		for(int i=0;i<_streamChannels.Length;i++){
			var src = this.gameObject.AddComponent<AudioSource>();
			// Only the stream sources loop by default; effect and voice looping is set per play
			// call.
			src.loop = true;
			_streamChannels[i] = new AudioChannel(AUDIOCHANNELTYPE.STREAM, src);
		}
		
		for(int i=0;i<_effectChannels.Length;i++){
			var src = this.gameObject.AddComponent<AudioSource>();
			_effectChannels[i] = new AudioChannel(AUDIOCHANNELTYPE.EFFECT, src);
		}
		
		for(int i=0;i<_voiceChannels.Length;i++){
			var src = this.gameObject.AddComponent<AudioSource>();
			_voiceChannels[i] = new AudioChannel(AUDIOCHANNELTYPE.VOICE, src);
		}
	}
	
    public void Reload()
    {
        // Returns while Loaded is true, so a reload only proceeds when that flag is false.
        if (Loaded)
        {
            return;
        }

        // Keys are copied to a list first because RemoveClipInternal changes the dictionary during
        // the loop.
        List<string> keys = _clipTable.Keys.ToList<string>();
        foreach (var key in keys)
        {
            // Clips from Sound/INIT stay; every other clip is unloaded, then the bundle groups
            // load again.
            if (!initClipNames.Contains(key))
            {
                RemoveClipInternal(key);
            }
        }

        StartCoroutine(LoadAllBUNDLEClips());
    }

    /// <summary>
    /// Unity runs Start as a coroutine. The INIT names are recorded so Reload can tell them apart
    /// from bundle clips.
    /// </summary>
    public IEnumerator Start(){
		if(Loaded)
			yield break;
		
		var initSounds = Resources.LoadAll<AudioClip>("Sound/INIT/");
		foreach (var s in initSounds)
		{
			initClipNames.Add(s.name);
			OnAssetLoaded(s.name, s);
		}
		yield return new WaitForEndOfFrame();
          
        // Bundle loading is started as its own coroutine rather than awaited here.
        StartCoroutine(LoadAllBUNDLEClips());
	}

    IEnumerator LoadAllBUNDLEClips(){

        // Polls once a second until master data is ready, since the resource manager is only asked
        // for clips after that point.
        while (!StaticMonoBehaviour<MasterDataManager>.instance.IsReady){
            yield return new WaitForSeconds(1f);
        }

        // Groups load one after another in bgm, se, voice order; each yield waits for the previous
        // group before the next request.
        var opLoadClips = StaticMonoBehaviour<ResourceManager>.instance.LoadClips("bgm", LoadClips);


        yield return opLoadClips;
        
        opLoadClips = StaticMonoBehaviour<ResourceManager>.instance.LoadClips("se", LoadClips);

        yield return opLoadClips;

        opLoadClips = StaticMonoBehaviour<ResourceManager>.instance.LoadClips("voice", LoadClips);
        
        yield return opLoadClips;

        m_Loaded = true;
    }
    
    /// <summary>
    /// Callback from the resource manager; every clip is registered under its asset name.
    /// </summary>
    void LoadClips(AudioClip[] clips){
        foreach (AudioClip ss in clips){
            OnAssetLoaded(ss.name, ss);
        }
    }

    /// <summary>
    /// Returns the first EMPTY channel in array order, or null when every channel is busy, which
    /// makes the play methods below skip the sound.
    /// </summary>
    AudioChannel GetEmptyChannel(AudioChannel[] channels){
		foreach (var c in channels) {
			if (c.state == AUDIOCHANNELSTATE.EMPTY) {
				return c;
			}	
		}
		
		return null;
	}
	
	//エフェクトの再生（空きチャンネルがなければ再生しない）
	AudioChannel PlayEffectInternal(string soundName, float pitch, int _priority = 128){
        
		// An empty name is silently ignored; an unknown name is logged as an error. Both return
		// null.
		if(soundName == string.Empty)
			return null;
		
		AudioClip clip = null;
		if(_clipTable.TryGetValue(soundName, out clip) == false){
			Debug.LogError("PlayEffectInternal() : name '" + soundName + "' not exist ...");
			return null;
		}
		
		var ch = GetEmptyChannel(_effectChannels);
		
		if(ch == null){
			return null;
		}
		
		ch.clip = clip;
		
		ch.source.pitch = pitch;
		// Loop is cleared explicitly because this pooled channel may last have been used by
		// PlayLoopEffectInternal.
		ch.source.loop = false;
		ch.volume = globalEffectVolume;
		
		ch.Play(_priority);

		return ch;

	}

	//エフェクトを無限ループで再生（空きチャンネルがなければ再生しない）
	AudioChannel PlayLoopEffectInternal(string soundName, float pitch, int _priority = 128){
        
        if (soundName == string.Empty)
			return null;
		
		AudioClip clip = null;
		if(_clipTable.TryGetValue(soundName, out clip) == false){
			Debug.LogError("PlayLoopEffectInternal() : name '" + soundName + "' not exist ...");
			return null;
		}
		
		var ch = GetEmptyChannel(_effectChannels);
		
		if(ch == null){
			return null;
		}
		
		ch.clip = clip;
		
		ch.source.pitch = pitch;
		// The returned channel must be kept by the caller, since a looping effect only ends
		// through StopEffect or ch.Stop on it.
		ch.source.loop = true;
		ch.volume = globalEffectVolume;
		
		ch.Play(_priority);

		return ch;
	}

	//エフェクトを停止
	void StopEffectInternal(AudioChannel target){
		AudioChannel ch = null;
		
		// The target must be one of this pool's channels; any other channel, including null, is
		// ignored.
		foreach(var c in _effectChannels){
			if(c == target){
				ch = c;
				break;
			}
		}
		
		if(ch == null){
			return;
		}
		
		ch.state = AUDIOCHANNELSTATE.STOP;
		ch.source.loop = false;
		
		// Update is run at once so the source stops and the channel is freed to EMPTY in this call
		// rather than on the next frame.
		Update();
	}

	//ボイスを停止
	void StopVoiceInternal(AudioChannel target){
		AudioChannel ch = null;
		
		foreach(var c in _voiceChannels){
			if(c == target){
				ch = c;
				break;
			}
		}
		
		if(ch == null){
			return;
		}
		
		ch.state = AUDIOCHANNELSTATE.STOP;
		ch.source.loop = false;
		
		Update();
	}

	//ストリーム再生
	AudioChannel PlayStreamInternal(int channelIndex, string soundName){
		//クリップの取得
		AudioClip clip = null;
		if (!_clipTable.TryGetValue(soundName, out clip))
		{
			Debug.LogError("PlayStreamInternal NoneClip:" + soundName);
			return null;
		}
		var ch = _streamChannels[channelIndex];
		// Requesting the clip that this channel is already playing leaves it untouched and returns
		// null instead of restarting it.
		if (ch.isPlaying && ch.clip.name == soundName)
		{
			return null;
		}
		
		ch.clip = clip;
		
		// The fade rises to 1.0 and ignores the saved stream volume; for example p = 0.5 sets
		// volume to 0.5.
		float target_volume = 1.0f;
		
		StaticMonoBehaviour<AutoTimer>.instance.AddUpdate(
            bgmFadeinTime,
			           (p) => { ch.volume = p * target_volume; },
		               () => {  ch.volume = target_volume; }
		               );
		
		// Playback itself starts in the next Update pass, which turns START into PLAYING and calls
		// source.Play.
		ch.state = AUDIOCHANNELSTATE.START;
		
		return ch;
	}

	//ボイスを再生（空きチャンネルがなければ再生しない）
	AudioChannel PlayVoiceInternal(string soundName, float pitch, int _priority = 128){
        if(soundName == string.Empty)
			return null;
		
		AudioClip clip = null;
		if(_clipTable.TryGetValue(soundName, out clip) == false){
			Debug.LogError("PlayVoiceInternal NoneClip:" + soundName);
			return null;
		}
		
		var ch = GetEmptyChannel(_voiceChannels);
		if(ch == null){
			return null;
		}
		
		ch.clip = clip;
		
		ch.source.pitch = pitch;
		// Unlike the effect paths, loop is not set here, so the source keeps whatever loop value
		// it last had.
		ch.volume = globalVoiceVolume;
		
		ch.Play(_priority);
		
		return ch;
	}
	
	//ストリーム停止
	void StopStreamInternal(int channelIndex, NoParameterDel onFadeoutOver){
        var ch =  _streamChannels[channelIndex];
		// With no clip loaded there is nothing to fade, so the callback fires immediately.
		if(ch.clip == null){
			if(onFadeoutOver != null){
				onFadeoutOver();
			}
			return;
		}
		
		float target_volume = 0.0f;
		float now_volume = ch.volume;
		// Negative volumes are clamped so the fade never starts below zero.
		if(now_volume <= 0)
			now_volume = 0.0f;
		
		StaticMonoBehaviour<AutoTimer>.instance.AddUpdate(
		               bgmFadeinTime,
		               (p) => { ch.volume = now_volume - (now_volume * p); },
		               () => { 
			ch.volume = target_volume;
			
			// After the fade the channel is stopped and cleared, and only then is onFadeoutOver
			// invoked.
			ch.state = AUDIOCHANNELSTATE.STOP;
			Update();
			
			if(onFadeoutOver != null){
				onFadeoutOver();
			}
		});
	}

	void Update(){
		var channels = new AudioChannel[][]{
			_streamChannels,
			_effectChannels,
			_voiceChannels
		};
		
		// The loop count comes from the number of names in AUDIOCHANNELTYPE and indexes the array
		// above in stream, effect, voice order.
		for(var i=0;i<System.Enum.GetNames(typeof(AUDIOCHANNELTYPE)).Length;i++){
			foreach(var c in channels[i]){
				switch(c.state){
				case AUDIOCHANNELSTATE.EMPTY:
					break;
				case AUDIOCHANNELSTATE.WAIT:
					break;
				case AUDIOCHANNELSTATE.PAUSE:
					// PAUSE is a request: the source pauses and the channel rests in WAIT, which
					// this switch leaves alone.
					c.source.Pause();
					c.state = AUDIOCHANNELSTATE.WAIT;
					break;
				case AUDIOCHANNELSTATE.START:
					c.source.Play();
					c.state = AUDIOCHANNELSTATE.PLAYING;
					break;
				case AUDIOCHANNELSTATE.PLAYING:
					// A channel whose source has finished becomes STOP here and is cleared on the
					// next pass, so a one-shot channel is reusable two frames after its sound
					// ends.
					if(!c.isPlaying){
						c.state = AUDIOCHANNELSTATE.STOP;
					}
					break;
				case AUDIOCHANNELSTATE.STOP:
					c.source.Stop();
					c.state = AUDIOCHANNELSTATE.EMPTY;
					c.clip = null;
					break;
				}
			}
		}
		
		//完了通知
        List<Coroutine> removingList = new List<Coroutine>();
        foreach (var opco in _loadCompleteCallbacks)
        {
            if (CoroutineProcessor.IsFinished(opco.Key))
            {
                opco.Value();
                removingList.Add(opco.Key);
            }
        }

        foreach (var op in removingList)
        {
            _loadCompleteCallbacks.Remove(op);
        }
	}

	void OnAssetLoaded(string assetName, Object asset){
		if(assetName == null)
			return;
		
        //クリップ
        if (asset.GetType() == typeof(AudioClip))
        {
            AddClipInternal(assetName, asset as AudioClip);
        }
	}

	void OnAssetUnloaded(string assetName){
		if(assetName == null)
			return;

        RemoveClipInternal(assetName);
	}

	void AddClipInternal(string clipName, AudioClip clip){
        // The first clip registered under a name wins; later clips with the same name are dropped.
        if (_clipTable.ContainsKey(clipName))
        {
            return;
        }

		_clipTable.Add(clipName, clip);
    }

    void RemoveClipInternal(string clipName){
        if (!_clipTable.ContainsKey(clipName))
        {
            return;
        }

        // An entry holding null is left in the table rather than removed.
        if (_clipTable[clipName] == null)
        {
            return;
        }

        var tragetClip = _clipTable[clipName];
		_clipTable.Remove(clipName);
		// The clip is unloaded from memory as well as dropped from the table.
		Resources.UnloadAsset(tragetClip);

    }

    /// <summary>
    /// クリップをエフェクトチャンネルで再生。再生したチャンネルを返すので、ループ再生やストップもできる
    /// </summary>
    public static AudioChannel PlayEffect(string clipName, float pitch = 1f, int _priority = 128){
		if(instance == null)
			return null;
		
		return instance.PlayEffectInternal(clipName, pitch, _priority);
	}

	/// <summary>
	/// クリップをエフェクトチャンネルで再生無限ループ。再生したチャンネルを返すので、ループ再生やストップもできるが、Stopできるので、Returnの値を保持していないと止められなくなる
	/// </summary>
	public static AudioChannel PlayLoopEffect(string clipName, float pitch = 1f, int _priority = 128){
		if(instance == null)
			return null;
		
		return instance.PlayLoopEffectInternal(clipName, pitch, _priority);
	}

	public static void StopEffect(AudioChannel target){
		if(instance == null)
			return;
		
		instance.StopEffectInternal(target);
	}

    /// <summary>
    /// クリップをボイスチャンネルで再生。再生したチャンネルを返すので、ループ再生やストップもできる
    /// </summary>

    public static AudioChannel PlayVoice(string clipName, float pitch = 1f, int _priority = 128){
		if(instance == null)
			return null;
		
		return instance.PlayVoiceInternal(clipName, pitch, _priority);
	}

	public static void StopVoice(AudioChannel target){
		if(instance == null)
			return;
		
		instance.StopVoiceInternal(target);
	}

	/// <summary>
	/// すべてのエフェクトチャンネルのを停止
	/// </summary>
	public static void StopAllEffect()
	{
		if (instance == null)
			return;

		instance.StopAllEffectInternal();
	}
	void StopAllEffectInternal()
	{
		// Goes through the static StopEffect, so each stop also runs a full Update pass.
		for (int i = 0; i < _effectChannels.Length; i++)
		{
			StopEffect(_effectChannels[i]);
		}
	}


	/// <summary>
	/// すべてのボイスチャンネルを停止
	/// </summary>
	public static void StopAllVoice()
	{
		if (instance == null)
			return;

		instance.StopAllVoiceInternal();
	}
	void StopAllVoiceInternal()
	{
		for (int i = 0; i < _voiceChannels.Length; i++)
		{
			StopVoice(_voiceChannels[i]);
		}
	}

    // 上を叩いたらSEが別チャネルで鳴るのでカブりたくない音のリスト
    public static void PlayEffectAndCloseBefore(SE se, float pitch=1f)
    {
        if (instance == null)
            return;

        string name = AudioConstants.SE(se);

        switch (se)
        {
            // Each listed SE keeps its own last channel and stops it before playing again; every
            // other SE shares the single audioChannel_COMB slot, so any two of them cut each other
            // off.
            case SE.REACH:
                if (instance.audioChannel_REACH != null) instance.audioChannel_REACH.Stop();
                instance.audioChannel_REACH = instance.PlayEffectInternal(name, pitch);
                break;
            case SE.HINPUT:
                if (instance.audioChannel_HINPUT != null) instance.audioChannel_HINPUT.Stop();
                instance.audioChannel_HINPUT = instance.PlayEffectInternal(name, pitch);
                break;
            case SE.SE11_PUZZLE_COMBO_ONE:
                if (instance.audioChannel_PieceDestroy != null) instance.audioChannel_PieceDestroy.Stop();
                instance.audioChannel_PieceDestroy = instance.PlayEffectInternal(name, pitch);
                break;
            case SE.SE47_LEVEL_UP:
                if (instance.audioChannel_LEVEL_UP != null) instance.audioChannel_LEVEL_UP.Stop();
                instance.audioChannel_LEVEL_UP = instance.PlayEffectInternal(name, pitch);
                break;
            default:
                if (instance.audioChannel_COMB != null) instance.audioChannel_COMB.Stop();
                instance.audioChannel_COMB = instance.PlayEffectInternal(name, pitch);
                break;
        }

    }

    AudioChannel audioChannel_PieceDestroy;
    AudioChannel audioChannel_COMB;
    AudioChannel audioChannel_REACH;
    AudioChannel audioChannel_HINPUT;
    AudioChannel audioChannel_LEVEL_UP;
    /// <summary>
    /// 再生チャンネルを指定して再生（停止してから再生）
    /// </summary>
    public static AudioChannel PlayStream(int channelIndex, string clipName){
		if(instance == null)
			return null;
		
		return instance.PlayStreamInternal(channelIndex, clipName);
	}
	
	//ストリーム停止	
	public static void StopStream(int channelIndex, NoParameterDel onFadeoutOver = null){
		if(instance == null)
			return;
		
		instance.StopStreamInternal(channelIndex, onFadeoutOver);
	}
	
	/// <summary>
	/// ストリームチャネルのAudioChannelを取得	
	/// </summary>
	public static AudioChannel GetStreamChannel(int channelIndex){
		if(instance == null)
			return null;
		
		return instance._streamChannels[channelIndex];
	}

	public static void AddClip(string clipName, AudioClip clip)
	{
		if(instance == null)
			return;

		instance.AddClipInternal(clipName, clip);
	}
	
	public static void RemoveClip(string clipName){
		if(instance == null)
			return;
		
		instance.RemoveClipInternal(clipName);
	}

    /// <summary>
    /// 無条件に再生（エフェクトチャンネルを、同音を同じフレームに重複させないメソッド以外すべて利用する）
    /// </summary>
    /// <param name="count">再生回数</param>
    /// <param name="clipName">再生サウンド</param>
    /// <param name="intervalTime">1回ごとの待ち時間</param>
    /// <param name="mono">Coroutineを動かすMonobehaviourクラス</param>
    /// <param name="pitch">2回目以降のピッチ</param>

    public static void PlayEffect(int count, string clipName, float intervalTime, MonoBehaviour mono, float pitch= 1f)
	{
		// Counts above five are cut to five; for count 8, one play happens now and the coroutine
		// plays four more.
		if(instance == null || count <= 0)
			return;

		//再生回数は最大５
		if (count > 5) count = 5;

		//1つ目を再生
		var ch = PlayEffect(clipName, 1, 128);
		
		//ループに入る前にカウントを減らしておく
		count--;

        //2つ目以降
        if (count > 0)
        {
            // The coroutine runs on the caller's MonoBehaviour, so disabling or destroying that
            // object ends the repeats.
            mono.StartCoroutine(PlayContinuous(ch, count, clipName, intervalTime, pitch));
        }
	}
    static IEnumerator PlayContinuous(AudioChannel ac, int count, string clipName, float intervalTime, float pitch = 1f)
    {
        for (int i = 0; i < count; i++)
        {
            // Before each repeat the previous play is stopped, so the sounds follow one another
            // instead of overlapping.
            yield return new WaitForSeconds(intervalTime);
            if (ac != null) ac.Stop();
            ac = PlayEffect(clipName, pitch, 128);
        }
    }
    
    public bool IsVoiceLoaded(string voiceName)
    {
        // Checks the whole clip table, so any loaded clip name returns true, not only voices.
        return _clipTable.ContainsKey(voiceName);
    }

    public bool PrepareVFXByClipName(string clipName)
    {
        // Returns false for a null or empty name, true when there is no instance or the clip is
        // already in the table, and false otherwise.
        if (string.IsNullOrEmpty(clipName))
        {
            return false;
        }

        if (instance == null)
        {
            return true;
        }

        if (instance.IsVoiceLoaded(clipName))
        {
            return true;
        }

        string[] clips = clipName.Split('_');
        if (clips.Length < 2)
        {
            return false;
        }
        
        return false;
    }

	/// <summary>
	/// PrepareVFXByClipName で読み込んだVFXsの解放
	/// </summary>
	public static void RemoveVFXs()
	{
		if(instance == null)
			return;

        instance.UnloadVFXClips();
	}

	public void UnloadVFXClips()
	{
        // Each recorded name is unloaded and the list is then emptied, so a second call does
        // nothing.
        foreach (string key in vfxClipNames)
        {
            RemoveClipInternal(key);
        }
        vfxClipNames.Clear();
    }
}
    //■キャラクターの声をタップで再生するコントローラー
    public class CharaTapAudioControl : MonoBehaviour
    {

        //ボイスのタイプ
        public CharacterType CharaType;
        MasterData.CharacterMaster cm;


        Image m_Image;

        //初期化
        public void StartUp()
        {
            // The image stays hidden until the character data is shown to be usable.
            m_Image = GetComponent<Image>();
            m_Image.enabled = false;

            SetupMasterData();

            // An unusable character deactivates the whole object, so no tap handler is ever
            // registered for it.
            if (!IsValid())
            {
                //何もないので殺す
                gameObject.SetActive(false);
            }
            else
            {
                m_Image.enabled = true;

                //イベント登録
                GetComponent<EffectButton>().onClickWhenEffectOver.AddListener(() => OnCharaVoiceDown());
            }
        }

        void SetupMasterData()
        {
            int charaId = 0;
            // FRONT, HELPER1 and HELPER2 read the front, bottom and top characters of the saved
            // party; any other type leaves charaId at 0, so cm stays null.
            switch (CharaType)
            {
                //メニュー画面でのデフォ編成からデータを取得
                case CharacterType.FRONT:
                    charaId = StaticMonoBehaviour<UserDataManager>.instance.Proxy.FrontChara;
                    break;
                case CharacterType.HELPER1:
                    charaId = StaticMonoBehaviour<UserDataManager>.instance.Proxy.BottomChara;
                    break;
                case CharacterType.HELPER2:
                    charaId = StaticMonoBehaviour<UserDataManager>.instance.Proxy.TopChara;
                    break;
                	
            }

            if (charaId > 0)
            {
                cm = StaticMonoBehaviour<MasterDataManager>.instance.GetCharacterMasterByID(charaId);
            }
        }

        /// <summary>
        /// ボイスを再生
        /// </summary>
        public void OnCharaVoiceDown()
        {
            if (!IsValid())
                return;

            // voice_set_id is used directly as the clip name, with the default pitch of 1 and
            // priority of 128.
            AudioManager.PlayVoice(cm.voice_set_id);
        }

        //オブジェクトそのものを消していたので無効な場合はfalse
        private bool IsValid()
        {
            // Usable only with master data, a non-empty voice_set_id, and a value other than
            // "0_0".
            if (cm == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(cm.voice_set_id))
            {
                return false;
            }

            if(cm.voice_set_id.Equals("0_0")){
                return false;
            }

            return true;
        }
    }
