/*
 * Fires an Animator trigger named "Effect" plus the piece index on the star object, and destroys
 * the parent object when OnDone is called.
 */
using UnityEngine;

public class PieceSpriteEffect : MonoBehaviour
{
	[SerializeField]
	private GameObject m_Star;

	private int m_EffectIndex;

	private GameObject m_Parent;

	void Awake() {
		m_Parent = transform.parent.gameObject;
	}
		
	public void Play (int pieceIndex) {
		m_EffectIndex = pieceIndex;

		PlayStar ();

	}

	public void PlayStar ()
	{
		// Negative indices become 0, so -1 fires "Effect0".
		m_EffectIndex = Mathf.Clamp (m_EffectIndex, 0, m_EffectIndex);
		
		var pieceEffectName = "Effect";

		if (m_EffectIndex == (int)PIECE_TYPE.TREASURE) {
			pieceEffectName = "Effect";
		}

		pieceEffectName += m_EffectIndex;
		m_Star.GetComponent<Animator> ().SetTrigger (pieceEffectName);
	}

	public void OnDone ()
	{
		Destroy (m_Parent);
	}
}
