/*
 * Trigger zone that shows or hides whatever enters it. It sets the first child SpriteRenderer to
 * Enable, or, if there is none, the emission of the first child ParticleSystem.
 */
using UnityEngine;

public class TrainVisibility : MonoBehaviour {

	public bool Enable;

	void OnTriggerEnter2D(Collider2D other) {
		var sr = other.GetComponentInChildren<SpriteRenderer>();
		if(sr) {
			sr.enabled = Enable;
			return;
		}

		var ps = other.GetComponentInChildren<ParticleSystem>();
		if(ps) {
			var e = ps.emission;
			e.enabled = Enable;
		}
	}
}
