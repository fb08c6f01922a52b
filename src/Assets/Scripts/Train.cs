/*
 * Swings the object along X between MinXPos and MaxXPos on a sine of game time, leaving Y and Z
 * unchanged.
 */
using UnityEngine;

public class Train : MonoBehaviour {

	public float Speed;
	public float MinXPos;
	public float MaxXPos;

	Transform transform;

	void Awake () {
		transform = GetComponent<Transform>();
	}

	void Update () {
		// The sine is mapped from -1..1 to 0..1. Speed is in radians per second, so one full swing
		// takes 2π/Speed seconds.
		float l = Mathf.Sin ( Time.time * Speed ) * 0.5f + 0.5f;
		var p = transform.position;
		p.x = Mathf.Lerp (MinXPos, MaxXPos, l);
		transform.position = p;
	}
}
