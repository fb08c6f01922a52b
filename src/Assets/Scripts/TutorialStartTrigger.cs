/*
 * Start-of-section tutorial trigger. On first contact with the player it applies the section's
 * ability flags and optionally pauses with an unpause prompt. It also shows the ghost, instruction
 * text and movement or health hints. In FixedUpdate it can track movement input for the linked
 * TutorialCheck and ease the scene's RayPoint toward x = -2.5.
 */
using UnityEngine;

public class TutorialStartTrigger : CollisionWithPlayer {

	public TutorialCheck CheckTrigger;
	public int TText = -1;
	public GameObject Ghost;
	public bool Pause = true;
	public bool EnableDoubleJump;
	public bool EnableLifeLose;
	public bool EnableMovement;
	public bool StartMoveCheck;
	
	public bool MoveRayPoint;
	public bool HealthTutorial;
	public bool MoveTutorial;
	public bool TMove3;

	float _totalMove;
	Transform _rayPoint;
	bool _collided;
	
	public override void OnCollisionWithPlayer () {
		if(_collided || TutorialWorld.Instance.Skiped) return;
		_collided = true;
		if(Ghost) Ghost.SetActive(true);
		// Each trigger sets all three flags, so a section also turns off abilities an earlier one
		// turned on.
		Player.Instance.DoubleJumpEnabled = EnableDoubleJump;
		GameManager.Instance.LifeChangeEnable = EnableLifeLose;
		GameInput.MovementEnabled = EnableMovement;
		if(Pause) {
			GameManager.Instance.TutorialPause = true;
			InGameUI.Instance.ShowTutorialUnpause(true);
		}
		if(MoveRayPoint) {
			_rayPoint = GameObject.Find("RayPoint").transform;
		}
		if(TText >= 0)
			TutorialWorld.Instance.TText[TText].SetActive(true);
		if(MoveTutorial) {
			// Input type 0 shows TMove1 or TMove3; any other type shows TMove2.
			if(GameInput.InputType == 0) {
				if(TMove3)
					TutorialWorld.Instance.TMove3.SetActive(true);
				else
					TutorialWorld.Instance.TMove1.SetActive(true);
			} else {
				TutorialWorld.Instance.TMove2.SetActive(true);
			}
		}
		if(HealthTutorial) 
			TutorialWorld.Instance.HealthTutorial.SetActive(true);
	}
	
	public void FixedUpdate() {
		if(TutorialWorld.Instance.Skiped) return;

		if(StartMoveCheck) {
			// Example: an input of 1 adds 0.02 per step at a 0.02 s fixed step, so the 2.25
			// threshold is passed after about 113 steps.
			_totalMove += Mathf.Abs(GameInput.Movement) * Time.fixedDeltaTime;
			if(_totalMove > 2.25f) {
				CheckTrigger.HasMovement = true;
				StartMoveCheck = false;
			}
		}
		
		// Stops once the TutorialCheck has been reached.
		if(_rayPoint && !CheckTrigger.Checked) {
			var p = _rayPoint.position;
			// Moves 3% of the remaining distance each physics step, so the point approaches -2.5
			// without overshooting.
			p.x = Mathf.Lerp ( p.x, -2.5f, 0.03f );
			_rayPoint.position = p;
		}
	}
}
