/*
 * Gives a tutorial ghost methods that play a state on the target Animator or set the in-game UI's
 * tap state.
 */
using UnityEngine;

public class TutorialGhost : MonoBehaviour {

	public Animator Target;
	
	public void PlayAnimation(string name) {
		Target.Play(name);
	}

	public void SetTapState(int i) {
		InGameUI.Instance.SetTTapState(i);
	}
}
