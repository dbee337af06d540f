/*
 * Drives how one board piece looks: its sprite, colour, sort order, animator state, gimmick
 * overlay, enhance blink, skill effect and chest life gauge. PlayMoveAnimation turns the animator
 * off and runs a single tracked coroutine that slides the piece toward a target piece, scaling it
 * up and then back down, and a new call stops the one already running. Chest damage adds each rate
 * to the _Fill value of a per-instance copy of the gauge material. Delayed animator changes are
 * scheduled through AutoTimer.
 */
using UnityEngine;
using System.Collections;
using System;

public class PieceRenderer : MonoBehaviour
{	
	[SerializeField]
	private Animator m_Animator;
	[SerializeField]
	private SpriteRenderer m_Renderer;
	[SerializeField]
	private Animator m_PieceBlink;
	[SerializeField]
	private GameObject m_SkillFx;
	[SerializeField]
	private Animator m_GimicAnimator;
	[SerializeField]
	private SpriteRenderer m_GimicRenderer;
	
	[SerializeField]
	private SpriteRenderer m_GaugeFill;
	[SerializeField]
	private GameObject m_ChestGauge;
	[SerializeField]
	private GameObject m_ChestDamage;
	[SerializeField]
	private Sprite[] m_GaugeFrontCover;
	[SerializeField]
	private SpriteRenderer m_GaugeFrontRenderer;
	
	/// <summary>
	/// Holds the running move coroutine so a later move or StopMoveAnimation can stop it;
	/// MoveAnimation clears it when it ends on its own.
	/// </summary>
	private IEnumerator m_PlayingMoveAnimation;
	
	private Material m_ChestGaugeFillMaterial;
	
	private const float HALF_RATE = 0.5f;
	
	private Vector3 m_AddingScale;
	
	public int sortingOrder {
		get {
			return m_Renderer.sortingOrder;
		}
		set {
			m_Renderer.sortingOrder = value;
			// The gimmick overlay is sorted one above the piece so it draws on top.
			m_GimicRenderer.sortingOrder = value + 1;
		}
	}
	
	public void SetupAnimation( int state ) {
		m_Animator.enabled = true;
		m_Animator.SetInteger( "state", state );
	}
	
	
	public void StopMoveAnimation() {
		if(m_PlayingMoveAnimation != null) {
			StopCoroutine(m_PlayingMoveAnimation);
		}
	}
	
	public void PlayMoveAnimation( Piece targetPiece, float animationLength, float targetScale, Action cb = null) {
		// Turned off so the animator does not overwrite the position and scale the coroutine sets;
		// SetupAnimation turns it back on.
		m_Animator.enabled = false;
		
		if(m_PlayingMoveAnimation != null) {
			StopCoroutine(m_PlayingMoveAnimation);
		}
		
		float addition = targetScale - 1.0f;
		// Scale change per second, added over the first half and taken off over the second.
		// Example: targetScale 1.2 and length 0.4 give 0.2 / 0.2 = 1.0 per second, so scale nears
		// 1.2 at the midpoint and returns near 1.
		float rateH = addition / (animationLength * HALF_RATE);
		m_AddingScale = new Vector3(rateH, rateH, rateH);
		
		m_PlayingMoveAnimation = MoveAnimation(targetPiece, animationLength, cb);
		StartCoroutine(m_PlayingMoveAnimation);
	}
	
	private IEnumerator MoveAnimation( Piece targetPiece, float animationLength, Action cb) {
		float elapsedTime = 0.0f;
		Vector3 startPosition = gameObject.transform.localPosition;
		Vector3 scale = Vector3.one;
		while( elapsedTime <= animationLength ) {
			if( targetPiece == null ) {
				break;
			}
				
			// Recomputed every frame so the piece follows a target that is itself moving,
			// expressed as an offset from the start position.
			Vector3 targetPosition = targetPiece.transform.localPosition - ( this.transform.parent.localPosition + startPosition );
			
			float rate = elapsedTime / animationLength;
			
			if(rate > HALF_RATE) {
				scale -= m_AddingScale * Time.deltaTime;
			}
			else {
				scale += m_AddingScale * Time.deltaTime;
			}
			
			Vector3 nextPosition = startPosition + ( targetPosition * rate );
			
			gameObject.transform.localPosition = nextPosition;
			
			// Frame-sized steps can overshoot, so the result is clamped before it is applied.
			scale = Piece.ClampScale(scale);
			
			gameObject.transform.localScale = scale;
			
			yield return null;
			
			elapsedTime += Time.deltaTime;
		}
		
		// memo: ピースがシャッフルなどで無くなった場合は位置を合わせる
		if( targetPiece != null ) {
			Vector3 position = targetPiece.transform.localPosition - this.transform.parent.localPosition;
			gameObject.transform.localPosition = position;
			gameObject.transform.localScale = Vector3.one;
		}
		
		m_PlayingMoveAnimation = null;
		
		if(cb != null) {
			cb();
		}
	}
	
	
	public void ChangeColor( Color color ) {
		m_Renderer.color = color;
	}
	
	public Sprite PieceSprite {
		get {
			return m_Renderer.sprite;
		}
		set {
			m_Renderer.sprite = value;
		}
	}
	
	public void AnimateGimic(PIECE_TYPE type, PIECE_CATEGORY category) {
		int gimicValue = (int)category;
		m_GimicAnimator.SetInteger("type", (int)type);
		// Resetting to 0 and setting the real category after the delay gives the animator a change
		// to react to, even when the category is the same as before.
		m_GimicAnimator.SetInteger("category", 0);
		StaticMonoBehaviour<AutoTimer>.instance.AddDelay(0.01f, delegate {
			// The piece may be destroyed before the delay fires.
			if(m_GimicAnimator != null) {
				m_GimicAnimator.SetInteger("category", gimicValue);
			}
		});
	}
	
	public void AnimateGimicDestroy(PIECE_CATEGORY category) {
		int gimicValue = (int)category;
		// For example, category 3 fires the trigger "destroy_3".
		m_GimicAnimator.SetTrigger("destroy_" + gimicValue);
	}
	
	public void ToogleRenderer(bool flag) {
		m_Renderer.enabled = flag;
		m_GimicRenderer.enabled = flag;
	}
	
	public void SetupPieceEnhanceVisual(PIECE_TYPE type) {
		string triggerName = "piece_" + (int)type;
		m_PieceBlink.SetTrigger(triggerName);
	}
	
	public void SkillFx(Action cb) {
		StartCoroutine(PlaySkillFx(cb));
	}
	
	private IEnumerator PlaySkillFx(Action cb) {
		m_SkillFx.SetActive(true);
		// The effect stays visible for one second, then the callback runs.
		yield return new WaitForSeconds(1.0f);	
		m_SkillFx.SetActive(false);
		
		if(cb != null) cb();
	}
	
	public void ChestLifeDown(float rate) {
		if(m_ChestGaugeFillMaterial == null) {
			ResetChestLifeMaterial();
		}
		
		SetupAnimation(7);
		
		// Turning it off and on again restarts the damage effect even while it is already showing.
		m_ChestDamage.SetActive(false);
		m_ChestDamage.SetActive(true);
		
		float fill = m_ChestGaugeFillMaterial.GetFloat("_Fill");
		// The rate accumulates onto the current fill rather than replacing it.
		fill += rate;
		m_ChestGaugeFillMaterial.SetFloat("_Fill", fill);
		
		// State 7 holds for 0.01 seconds before the animator returns to state 0.
		StaticMonoBehaviour<AutoTimer>.instance.AddDelay(0.01f, delegate {
			SetupAnimation(0);
		});
	}
	
	public void SwitchChestGauge (bool flag) {
		if(this.m_ChestGauge.activeSelf != flag) {	
			this.m_ChestGauge.SetActive(flag);
		}
	}
	
	public void ResetChestLifeMaterial () {
		// Copying the material lets this piece change _Fill without affecting other renderers that
		// share the original.
		m_ChestGaugeFillMaterial = new Material(this.m_GaugeFill.material);
		this.m_GaugeFill.material = m_ChestGaugeFillMaterial;
		m_ChestGaugeFillMaterial.SetFloat("_Fill", 0f);
	}
	
	public void SetChestGaugeCover(int type) {
		if(m_GaugeFrontCover == null) {
			return ;
		}
		if(m_GaugeFrontCover.Length <= 0) {
			return ;
		}
		// Type is 1-based, so type 1 picks the first cover; a type out of range leaves the sprite
		// unchanged.
		int index = type - 1;
		if(index < 0) {
			return ;
		}
		if(index >= m_GaugeFrontCover.Length) {
			return ;
		}
		m_GaugeFrontRenderer.sprite = m_GaugeFrontCover[index];
	}
}
