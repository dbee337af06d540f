/*
 * Plays the plot animation once and advances the tutorial when it ends. While the pointer is held,
 * the animator speed is raised to _touchedSpeed (5 by default) and reset to 1 on release, which
 * shortens playback.
 */
using System.Collections;
using UnityEngine;

public class PlotScene : SceneBase {
	public static readonly int AnimStatePlot = Animator.StringToHash("Plot");
	public static readonly int AnimParamPlay = Animator.StringToHash("Play");

	[SerializeField]
	private Animator _animator;
	[SerializeField]
	private PointerEventBridge _pointerEventBridge;
	[SerializeField]
	private float _touchedSpeed = 5f;

	//----------------------------------------------------------------------------
	#region MonoBehaviour Events
	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake() {
		m_SceneStart = OnStart();
	}

	private IEnumerator OnStart()
	{
		UIManager.DrawShareMenu(false, true, true);
		AudioManager.PlayStream( 0, AudioConstants.BGM( BGM.MAIN ) );

		_animator.SetTrigger(AnimParamPlay);

		_pointerEventBridge.onPointerDown = OnPointerDown;
		_pointerEventBridge.onPointerUp = OnPointerUp;

		m_State = SCENE_STATE.READY;

		// The loop ends only when layer 0 is in the Plot state with normalized time of at least 1.
		// Until the trigger's transition enters Plot, it keeps waiting one frame at a time.
		while(true)
		{
			AnimatorStateInfo animStateInfo = _animator.GetCurrentAnimatorStateInfo(0);
			if(animStateInfo.shortNameHash == AnimStatePlot
				&& animStateInfo.normalizedTime >= 1f)
			{
				break;
			}
			yield return null;
		}

		StaticMonoBehaviour<UserDataManager>.instance.TutorialSystem.StepUp().Execute();
	}

	private void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
	{
		// Speed changes are ignored while the animator is inactive or disabled.
		if( !_animator.isActiveAndEnabled ) {
			return;
		}
		_animator.speed = _touchedSpeed;
	}

	private void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
	{
		if( !_animator.isActiveAndEnabled ) {
			return;
		}
		_animator.speed = 1f;
	}
	#endregion
}
