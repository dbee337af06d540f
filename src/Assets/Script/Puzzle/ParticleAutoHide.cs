/*
 * Gathers the ParticleSystems under this object and checks them each frame, hiding any that have
 * finished. As soon as one is found finished, the whole object is deactivated. Re-enabling the
 * object reactivates every gathered system.
 */
using UnityEngine;

using System.Collections.Generic;

public class ParticleAutoHide : MonoBehaviour {

	private List<ParticleSystem> m_ParticleSystem;

	void Awake() {
		// Only systems on children that are active at Awake are gathered.
		var particles = GetComponentsInChildren<ParticleSystem>();
		if (particles == null) {
			enabled = false;
		}


		m_ParticleSystem = new List<ParticleSystem>();
		foreach (var particle in particles) {
			m_ParticleSystem.Add(particle);
		}
	}

	void Validate() {
		var flg = true;
		foreach (ParticleSystem particle in m_ParticleSystem) {
			if (particle.IsAlive()) {
				continue;
			}
			particle.gameObject.SetActive(false);
			flg = false;
		}

		if (!flg) {
			gameObject.SetActive(flg);
		}
	}

	void OnEnable() {
		Enable(true);
	}

	void Enable(bool flg) {
		foreach (ParticleSystem particle in m_ParticleSystem) {
			particle.gameObject.SetActive(flg);
		}
	}

	void Update() {
		Validate();
	}
}
