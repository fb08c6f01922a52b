/*
 * Copies another camera's orthographic size onto this camera every frame, so both show the same
 * world height.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class SyncOrthoSize : ScriptBase {

	public Camera SyncTo;
	
	Camera _cam;
	
	protected override void Awake() {
		base.Awake();
		_cam = GetComponent<Camera>();
	}
	
	void Update () {
		_cam.orthographicSize = SyncTo.orthographicSize;
	}
}
