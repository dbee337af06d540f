/*
 * Collects the Grayscale effects found at Awake and switches them together, skipping those whose
 * tag is in ExclusiveTags; all of them start switched off.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

using System;
using System.Collections.Generic;

public class GrayscaleControl : MonoBehaviour {

	private Grayscale[] m_grayscaleComps;
	public List<string> ExclusiveTags;

	void Awake() {
		// Only objects that exist when Awake runs are captured; ones created later are not
		// controlled.
		m_grayscaleComps = FindObjectsOfType(typeof(Grayscale)) as Grayscale[];

		SwitchOn(false);
	}

	public void SwitchOn(bool flag) {
		for (int length = m_grayscaleComps.Length, i = 0; i < length; ++i) {
			if (IsExclusive(m_grayscaleComps[i].tag)) {
				continue;
			}
			m_grayscaleComps[i].enabled = flag;
		}
	}

	private bool IsExclusive(string tag) {
		if (ExclusiveTags == null) {
			return false;
		}
		return ExclusiveTags.Contains(tag);
	}
}
