/*
 * Tutorial coin that behaves as a normal pickup and also lowers the linked TutorialCheck's
 * remaining coin count.
 */
using UnityEngine;

public class TutorialCoin : PickUp {
	
	public TutorialCheck CheckTrigger;
	
	public override void OnCollisionWithPlayer() {
		base.OnCollisionWithPlayer();
		CheckTrigger.CoinCount--;
	}
}
