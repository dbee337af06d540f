/*
 * Tracks a skill charge gauge and a timed fever mode for the puzzle screen. GainFever adds one
 * charge per call while in the GAIN state. When the gauge fills it shows the skill-ready visuals
 * and switches to PENDING, where further gains are ignored until ResetFever empties the gauge and
 * reloads its max. FeverTime starts the fever mode: the charge gauge is hidden, the music is
 * swapped, and Update drains a countdown gauge each frame unless paused. When the countdown runs
 * out, InFeverDone restores the UI and music. Setup must run first so the gauge has a max.
 */
using UnityEngine;
using UnityEngine.UI;

public class FeverProcess : MonoBehaviour {
	/// <summary>
	/// GAIN accepts charges; PENDING drops them after the gauge is full, until ResetFever calls
	/// StartGain.
	/// </summary>
	enum FEVER_STATE
	{
		GAIN,
		PENDING,
	}

	public Slider FeverGauge;
	public Text FeverPercent;
	public Text FeverCharge;
	public SkillCountEffect CountEffect;
	public Slider InFeverGauge;
	public Image FeverBarTop;
	public Image FeverBarDown;
	public GameObject FeverEffect;

	public GameObject PuzzleBoardBack_SkillCharge;
	public Animator Footer_SkillCharge;
	public Animator Header_SkillCharge;

	public Animator GainAnimator;

	bool m_Pause;

	FEVER_STATE m_State;
	float m_GaugeValue;
	bool m_IsFever;
	float m_FeverTimeCached;
	float m_FeverTime;
	/// <summary>
	/// One flag per 25% band (25, 50, 75, 100). A set flag stops that band's count effect from
	/// replaying.
	/// </summary>
	bool[] m_CountEffectFlag = new bool[4];
	/// <summary>
	/// Band index of the last effect played, or -1 when none has played since start or reset.
	/// </summary>
	int m_LastIndex = -1;

	/// <summary>
	/// Pausing freezes only the fever countdown in Update; charge gains still work.
	/// </summary>
	public void Pause()
	{
		m_Pause = true;
	}

	public void Resume()
	{
		m_Pause = false;
	}

	public bool IsFeverMax
	{
		get
		{
			return m_GaugeValue >= FeverGauge.maxValue;
		}
	}

	bool IsFeverMin
	{
		get
		{
			return m_GaugeValue <= 0f;
		}
	}

	/// <summary>
	/// Takes the max from entry 0 of GaugeMaxValue; ResetFever later uses the current player's
	/// entry instead.
	/// </summary>
	public void Setup()
	{
		FeverGauge.value = 0f;
		FeverGauge.minValue = 0f;
		FeverGauge.maxValue = (float)PuzzleDataManager.GaugeMaxValue[0];
		FeverCharge.text = string.Format("{0}チャージ", PuzzleDataManager.GaugeMaxValue[0]);
	}

	/// <summary>
	/// Ignored outside GAIN. The first call that reaches the max turns on the skill-ready visuals
	/// and moves to PENDING, so the gauge never climbs past full here.
	/// </summary>
	public void GainFever()
	{
		if (m_State != FEVER_STATE.GAIN)
		{
			return;
		}
		++m_GaugeValue;
		UpdateGauge();
		if (IsFeverMax)
		{
			SkillAvailableAnimation(true);
			m_State = FEVER_STATE.PENDING;
		}
	}

	public void Test_FeverMax()
	{
		if (m_State != FEVER_STATE.GAIN)
		{
			return;
		}
		if (IsFeverMax)
		{
			return;
		}
		// Puts the gauge one short of full, so the normal GainFever path does the state change and
		// the visuals.
		m_GaugeValue = FeverGauge.maxValue - 1f;
		GainFever();
	}

	public void ResetFever()
	{
		SkillAvailableAnimation(false);
		// Climbing bands clears each previous flag in CallCountEffect, so after a full climb only
		// the top flag is still set; clearing it lets every band play again on the next fill.
		m_CountEffectFlag[m_CountEffectFlag.Length - 1] = false;
		m_LastIndex = -1;
		m_GaugeValue = 0f;
		UpdateGauge();
		// The order is harmless: with the value at zero the percent is 0 against either max.
		ResetupGauge();
		StartGain();
	}

	void ResetupGauge()
	{
		int player = AvatarManager.instance.CurrentPlayer;
		FeverGauge.maxValue = (float)PuzzleDataManager.GaugeMaxValue[player];
		FeverCharge.text = string.Format("{0}チャージ", PuzzleDataManager.GaugeMaxValue[player]);
	}

	void StartGain()
	{
		m_State = FEVER_STATE.GAIN;
	}

	void UpdateGauge()
	{
		FeverGauge.value = m_GaugeValue;
		// percent runs from 0 to 100, and {0:n0} shows it rounded with no decimals.
		float percent = m_GaugeValue / FeverGauge.maxValue * 100f;
		FeverPercent.text = string.Format("{0:n0}", percent);
		CallCountEffect(percent);
	}

	float GetGaugePercent()
	{
		return m_GaugeValue / FeverGauge.maxValue;
	}

	public void GainAnimation()
	{
		GainAnimator.SetTrigger("skillgain");
	}

	public void SkillAvailableAnimation(bool flag)
	{
		GainAnimator.SetBool("skillmax", flag);
		PuzzleBoardBack_SkillCharge.SetActive(flag);
		Footer_SkillCharge.SetBool("IsSkillMax", flag);
		Header_SkillCharge.SetBool("IsSkillMax", flag);
	}

	void CallCountEffect(float percent)
	{
		// The cast applies before the integer division. For example, 60% gives 60/25 = 2, so index
		// 1 (the 50% band), and 100% gives index 3. Anything under 25% gives -1 and plays nothing.
		int index = (int)percent / 25;
		index--;
		if (index < 0)
		{
			return;
		}
		// Moving up a band unmarks the previous band, so only the band just reached stays marked.
		if (index > m_LastIndex && m_LastIndex > -1)
		{
			m_CountEffectFlag[m_LastIndex] = false;
		}
		if (!m_CountEffectFlag[index])
		{
			m_LastIndex = index;
			m_CountEffectFlag[index] = true;
			CountEffect.Play(index);
		}
	}

	public void FeverTime(int time)
	{
		// The starting length is kept so Update can show the remaining time as a share of it.
		m_FeverTimeCached = m_FeverTime = time;
		InFeverStart();
	}

	/// <summary>
	/// Counts down only during fever and while not paused. For example, with time 10, after 2.5
	/// seconds the gauge shows 7.5 / 10 = 0.75. Reaching zero or below ends the fever.
	/// </summary>
	void Update()
	{
		if (!m_IsFever)
		{
			return;
		}
		if (m_Pause)
		{
			return;
		}
		m_FeverTime -= Time.deltaTime;
		InFeverGauge.value = m_FeverTime / m_FeverTimeCached;
		if (m_FeverTime <= 0f)
		{
			InFeverDone();
		}
	}

	void InFeverStart()
	{
		m_IsFever = true;
		FeverGauge.transform.parent.gameObject.SetActive(false);
		GainAnimator.gameObject.SetActive(false);
		Footer_SkillCharge.enabled = false;
		Header_SkillCharge.enabled = false;
		InFeverGauge.gameObject.SetActive(true);
		InFeverGauge.value = 1f;
		// Dims both bar images to mid grey for the fever period.
		FeverBarTop.color = new Color(0.5f, 0.5f, 0.5f, 1f);
		FeverBarDown.color = new Color(0.5f, 0.5f, 0.5f, 1f);
		FeverEffect.SetActive(true);
		// Audio errors are swallowed, so a failing stream call cannot stop fever from starting;
		// the UI has already been switched by this point.
		try
		{
			AudioManager.GetStreamChannel(0).Pause();
			AudioManager.PlayStream(1, AudioConstants.BGM(BGM.REUSLT));
		}
		catch (System.Exception)
		{
		}
	}

	/// <summary>
	/// Restores music and UI in the reverse order from InFeverStart. The UI restore follows the
	/// swallowed audio block, so it runs even if audio fails.
	/// </summary>
	void InFeverDone()
	{
		m_IsFever = false;
		try
		{
			AudioManager.GetStreamChannel(0).Play(128);
			AudioManager.StopStream(1, null);
		}
		catch (System.Exception)
		{
		}
		InFeverGauge.gameObject.SetActive(false);
		InFeverGauge.value = 0f;
		Footer_SkillCharge.enabled = true;
		Header_SkillCharge.enabled = true;
		FeverEffect.SetActive(false);
		FeverGauge.transform.parent.gameObject.SetActive(true);
		GainAnimator.gameObject.SetActive(true);
		// The charge animators were disabled during fever, so a gauge that is still full gets its
		// skill-ready state set again.
		if (IsFeverMax)
		{
			SkillAvailableAnimation(true);
		}
	}

	void OnDestroy()
	{
		// Destroys the in-fever gauge's GameObject together with this component.
		if (InFeverGauge != null && InFeverGauge.gameObject != null)
		{
			Destroy(InFeverGauge.gameObject);
		}
	}
}
