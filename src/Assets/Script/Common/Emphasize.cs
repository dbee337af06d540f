/*
 * Shows its Image with a per-object copy of the material, whose texture scale and offset come from
 * a Vector4. The Vector4 is given directly or picked by category from the serialized details, and
 * Done hides the object again.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;

public class Emphasize : MonoBehaviour {

	public enum CATEGORY {
		SCORE,
		COIN
	};

	[Serializable]
	public struct EmphasizeDetail {
		public CATEGORY category;
		public Vector4 offset;
	}

	private Image m_Image;
	private Material m_Mat;
	public EmphasizeDetail[] m_Details;

	private Dictionary<CATEGORY, EmphasizeDetail> m_Emphasizes;

	void Awake() {
		m_Image = GetComponent<Image>();
		// Copying the material keeps the scale and offset changes away from other images that
		// share the original.
		m_Mat = new Material(m_Image.material);

		m_Emphasizes = new Dictionary<CATEGORY, EmphasizeDetail>();
		foreach(EmphasizeDetail detail in m_Details) {
			// A later detail with the same category replaces an earlier one.
			m_Emphasizes[detail.category] = detail;
		}
	}

	public void Perform(CATEGORY cat) {
		gameObject.SetActive(true);
		Perform(m_Emphasizes[cat].offset);
	}

	public void Perform(Vector4 offset) {
		gameObject.SetActive(true);
	
		Vector2 scale = new Vector2(offset.x, offset.y);
		Vector2 transform = new Vector2(offset.z, offset.w);
	
		m_Mat.mainTextureScale = scale;
		m_Mat.mainTextureOffset = transform;

		m_Image.material = m_Mat;
	}

	public void Done() {
		gameObject.SetActive(false);
	}

}
