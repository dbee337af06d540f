/*
 * Base for animated UI screens, run as a small state machine. Init sets LOADING and plays
 * OpenClip; Hide sets UNLOADING and plays CloseClip. Each path ends in LOADED or UNLOADED, and
 * UIManager touch input stays off while a clip runs. After hiding, the done-callback receives the
 * data dictionary and the object is destroyed, which leads to OnFinal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent (typeof(Animation))]
public abstract class UIBase : MonoBehaviour
{
	public enum UISTATE{
		NONE,
		LOADING,
		LOADED,
		UNLOADING,
		UNLOADED,
	};

	[SerializeField ]	private bool Cache;
	[SerializeField ]	private bool Preload;
	[SerializeField ]	protected AnimationClip	OpenClip;
	[SerializeField ]	protected AnimationClip	CloseClip;
	protected Animation m_Animation;
	
	protected UISTATE m_UIState;
	public UISTATE CurrentUIState{
		get ; set ;
	}

	protected string UIObjectName
	{
		get{
			return gameObject.name.Replace("(Clone)", string.Empty);
		}
	}
	protected string m_Name;
	
	protected Dictionary<string, object> m_Data;

	protected System.Action<object> m_CallBackOnDone;

	void Awake(){
		m_Animation = GetComponent<Animation>();

		BeforeInit ();
	}

	protected virtual void BeforeInit()
	{

	}
	
	/// <summary>
	/// Strips "(Clone)" so that m_Name matches the name the prefab was loaded by. If the object is
	/// inactive, no coroutine is started, so neither the open clip nor OnInitialized runs.
	/// </summary>
	public virtual void Init(Dictionary<string, object> _Data, System.Action<object> _CallBackOnDone)
	{
		m_UIState = UISTATE.LOADING;
		m_Data				= _Data;
		m_CallBackOnDone	= _CallBackOnDone;
		m_Name				= gameObject.name = UIObjectName;

		if (gameObject.activeSelf) {
			StartCoroutine (PlayClip (OnInitialized));
		}
	}
	
	public virtual void Reset(Dictionary<string, object> _Data, System.Action<object> _CallBackOnDone)
	{
		m_Data 				= _Data;
		m_CallBackOnDone 	= _CallBackOnDone;
	}
	
	protected abstract void OnInitialized();

	/// <summary>
	/// A missing clip, or a state other than LOADING or UNLOADING (which gives NONE), finishes at
	/// once. Otherwise the clip is registered under its own name and polled every frame until it
	/// stops.
	/// </summary>
	private IEnumerator PlayClip(System.Action onDone){
		OnAnimationStart();
		AnimationClip usingClip = null;
		UISTATE destState = UISTATE.NONE;

		switch (m_UIState) {
		case UISTATE.LOADING:
			usingClip = OpenClip;
			destState = UISTATE.LOADED;
			break;
		case UISTATE.UNLOADING:
			usingClip = CloseClip;
			destState = UISTATE.UNLOADED;
			break;
		}
		if (usingClip == null) {
			m_UIState = destState;
			OnAnimationEnd();
			if (onDone != null) {
				onDone ();
			}
			yield break;
		}

		var clipName = usingClip.name;
		m_Animation.AddClip (usingClip, clipName);
		m_Animation.Play (clipName);
		while (m_Animation.IsPlaying(clipName)) {
			yield return 0.0F;
		}
		m_UIState = destState;
		OnAnimationEnd ();
		if (onDone != null) {
			onDone ();
		}
	}

	public virtual void OnBack(){

	}
	
	private Coroutine m_HideCoroutine = null;
	/// <summary>
	/// The state is set before the guard, so repeated calls while closing still leave a single
	/// close coroutine.
	/// </summary>
	public virtual void Hide()
	{
		m_UIState = UISTATE.UNLOADING;
		
		if (m_HideCoroutine != null) {
			return;
		}
		m_HideCoroutine = StartCoroutine (PlayClip (OnHided));
	}

	void OnHided(){
		// For a popup, its own entry is still counted here, since UIPopup unregisters only in
		// OnFinal after Destroy; a count of 1 therefore means it is the last popup open.
		if (UIManager.CountPopup () <= 1) {
			UIManager.OnCoverOnHeader (false);
		}
		if (m_CallBackOnDone != null) {
			m_CallBackOnDone(m_Data);
		}
		
		m_HideCoroutine = null;
		if(gameObject != null)Destroy(gameObject);
	}

	protected virtual void OnFinal(){
		Resources.UnloadUnusedAssets();
	}

	void OnDestroy(){
		OnFinal ();
	}

	protected virtual void OnAnimationStart(){
		UIManager.SetTouch (false);
	}
	
	private void OnAnimationEnd(){
		UIManager.SetTouch (true);
	}
}
