/*
 * A popup screen built on UIBase. It plays an open sound as soon as it wakes, and a close sound
 * when its close animation starts. On Hide it also turns off the black backing sheet that
 * UIManager attached, and once destroyed it asks UIManager to drop its name and its slot in the
 * open-order list.
 */
using UnityEngine;

public class UIPopup : UIBase
{
	public int  Order;

	[SerializeField] private SE m_OpenEffect = SE.SE3_COMMON_POPUP_SHOW;
	[SerializeField] private SE m_CloseEffect = SE.SE4_COMMON_POPUP_CLOSE;

	public bool UseBlackSheet = true;
	protected override void BeforeInit(){
		AudioManager.PlayEffect(AudioConstants.SE(m_OpenEffect), 1f, 1);
	}
	protected override void OnAnimationStart(){
		// The close clip only runs after Hide has set UNLOADING, so the open animation stays
		// silent here.
		if (m_UIState == UISTATE.UNLOADING) {
			AudioManager.PlayEffect(AudioConstants.SE(m_CloseEffect), 1f, 1);
		}
		base.OnAnimationStart ();
	}

	protected override void OnInitialized()
	{
		
	}
	
	public override void Hide ()
	{
		base.Hide ();
		GameObject blackSheet = Helper.FindChild (transform, "BlackSheet(Clone)", false);
		if (blackSheet != null)	blackSheet.SetActive (false);
	}

	protected override void OnFinal()
	{
		base.OnFinal ();

		UIManager.RemovePopupReference (m_Name, Order);
	}
}
