/*
 * A full-screen scene transition. TransitionIn shows the cover and plays OpenClip, then runs the
 * stored callback once the clip stops, so the scene can change while the screen is covered.
 * TransitionOut plays CloseClip and hides the cover afterwards; the cover's active state is what
 * UIManager.IsTransition reports.
 */
using UnityEngine;
using System.Collections;

public class UITransition : UIBase
{
	public GameObject cover;
	private bool m_AnimationLock;
	//アニメーションの途中でシーンを切り替える必要がある（読み込み等の都合で）
	private System.Action m_OnTransitionIn;

	/// <summary>
	/// Left empty because transitions are driven by TransitionIn and TransitionOut, so no LOADING
	/// state or open clip is started here.
	/// </summary>
	public override void Init (System.Collections.Generic.Dictionary<string, object> _Data, System.Action<object> _CallBackOnDone)
	{

	}
	protected override void OnInitialized ()
	{
	}

	public virtual void TransitionIn (System.Action cb){
		m_OnTransitionIn = cb;
		gameObject.SetActive (true);
		cover.SetActive (true);
		StartCoroutine(Transition(OpenClip.name));
	}

	public virtual void TransitionOut (){
		StartCoroutine(Transition(CloseClip.name, () => {
			cover.SetActive(false);
		}));
	}

	/// <summary>
	/// If another transition holds the lock, this yields one frame before playing. The pending
	/// TransitionIn callback fires at most once, because it is cleared after the call;
	/// onTransitionEnd runs only after the lock is released.
	/// </summary>
	IEnumerator Transition(string clipName, NoParameterDel onTransitionEnd = null){
		if (m_AnimationLock) {
			yield return 0;
		}
		m_AnimationLock = true;
		m_Animation.Play (clipName);
		while (m_Animation.IsPlaying(clipName)) {
			yield return 0.0F;
		}
		if (m_OnTransitionIn != null) {
			m_OnTransitionIn();
			m_OnTransitionIn = null;
		}
		m_AnimationLock = false;

		if (onTransitionEnd != null) {
			onTransitionEnd();
		}
	}
}
