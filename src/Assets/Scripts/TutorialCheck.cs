/*
 * End-of-section check in the tutorial that other tutorial objects update. The first time the
 * player reaches it, it passes only if every coin was taken, no hazard was hit, the torch was
 * collected and enough movement happened. Passing spawns the next chunk and briefly shows the done
 * message. Failing shows the retry message and respawns the current or previous chunk.
 */
using UnityEngine;
using System;

public class TutorialCheck : CollisionWithPlayer {

	/// <summary>
	/// TutorialCoin counts this down; zero or less means every coin was taken.
	/// </summary>
	public int CoinCount = -1;
	public bool HazardHit;
	/// <summary>
	/// A true default imposes no requirement; a section that needs the torch or movement starts
	/// false, and TutorialTorch or TutorialStartTrigger sets it.
	/// </summary>
	public bool TorchCollected = true;
	public bool HasMovement = true;
	public int TText = -1;
	public bool HealthTutorial;
	public bool GenPrevChunkOnFail;
	
	[NonSerialized] [HideInInspector] 
	public bool Checked;
	bool _collided;
	
	public override void OnCollisionWithPlayer () {
		// Only the first contact counts, and nothing happens once TutorialWorld has set Skiped.
		if(_collided || TutorialWorld.Instance.Skiped) return;
		_collided = true;
		
		// Checked stops TutorialStartTrigger from moving the ray point any further.
		Checked = true;
	
		if(CoinCount <= 0 && !HazardHit && TorchCollected && HasMovement) { //Pass
			TutorialWorld.Instance.GenNextChunk();	
			// TText indexes TutorialWorld.TText, and -1 means there is no text to close.
			if(TText >= 0) {
				TutorialWorld.Instance.TDone.SetActive(true);
				TutorialWorld.Instance.TAgain.SetActive(false);
				Invoke("disableTText", 0.5f);
			}
		} else { //Fail
			TutorialWorld.Instance.TAgain.SetActive(true);
			if(GenPrevChunkOnFail) {
				TutorialWorld.Instance.GenPrevChunk();
			} else {
				TutorialWorld.Instance.GenCurrChunk();
			}
		}
		if(HealthTutorial) {
			TutorialWorld.Instance.HealthTutorial.SetActive(false);
		}
	}
	
	void disableTText() {
		TutorialWorld.Instance.TText[TText].SetActive(false);
		TutorialWorld.Instance.TDone.SetActive(false);
	}
}
