/*
 * Flags coin pick-ups that enter this object's 2D trigger to use the magnet.
 */
using UnityEngine;

public class HeavenMagnet : MonoBehaviour {
    void OnTriggerEnter2D(Collider2D other) {
        PickUp pickUp = other.GetComponent<PickUp>();
        if (pickUp && pickUp.Type == PickUpType.Coin) {
            pickUp.UseMagnet = true;
        }
    }
}
