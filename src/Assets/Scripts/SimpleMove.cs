/*
 * Moves the object at a constant velocity in physics steps, using a velocity picked once at a
 * random point between Movement and Movement2.
 */
using UnityEngine;
using System;

public class SimpleMove : ScriptBase {

	public Vector3 Movement;
	public Vector3 Movement2;
	public Space Space;
	
	private void Start() {
		// Movement is overwritten here, so its inspector value serves only as one end of the
		// range.
		Movement = Vector3.Lerp(Movement, Movement2, UnityEngine.Random.Range(0f, 1f));
	}
	
	private void FixedUpdate() {
		transform.Translate(Movement * Time.fixedDeltaTime, Space);
	}
}
