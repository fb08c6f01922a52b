/*
 * Runs the base pickup's player-collision handling, then sets TorchCollected on the assigned
 * CheckTrigger.
 */
using UnityEngine;

public class TutorialTorch : PickUp {

	public TutorialCheck CheckTrigger;

	public override void OnCollisionWithPlayer() {
		base.OnCollisionWithPlayer();
		CheckTrigger.TorchCollected = true;
	}
}
