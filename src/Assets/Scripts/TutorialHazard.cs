/*
 * Hazard that, after its normal hit handling, marks the linked TutorialCheck as failed.
 */
using UnityEngine;

public class TutorialHazard : Hazard {
	
	public TutorialCheck CheckTrigger;
	
	public override void OnCollisionWithPlayer() {
		base.OnCollisionWithPlayer();
		CheckTrigger.HazardHit = true;
	}
}
