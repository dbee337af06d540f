/*
 * Links three sliders to AudioManager's global stream, effect and voice volumes. Awake loads the
 * current volumes into the sliders, and each change handler writes its slider's value back.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundSettingWidget : UIWidget
{
	[SerializeField]
	private Slider m_BGM;

	[SerializeField]
	private Slider m_SFX;

	[SerializeField]
	private Slider m_VFX;

	void Awake()
	{
        m_BGM.value = AudioManager.globalStreamVolume;
        m_SFX.value = AudioManager.globalEffectVolume;
	     m_VFX.value = AudioManager.globalVoiceVolume;;
	}

    public void OnBGMChange(float val)
    {
        AudioManager.globalStreamVolume = m_BGM.value;
    }

    public void OnSFXChange(float val)
    {
        AudioManager.globalEffectVolume = m_SFX.value;
    }

    public void OnVFXChange(float val)
    {
        AudioManager.globalVoiceVolume = m_VFX.value;
    }

}
