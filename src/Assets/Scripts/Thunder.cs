/*
 * Lightning visual whose public methods set its SpriteRenderer to a random thunder or glow sprite,
 * or play the "Thunder" sound through AudioManager.
 */
using UnityEngine;

public class Thunder : MonoBehaviour {

	public Sprite[] ThunderSprites;
	public Sprite[] ThunderGlowSprites;

	SpriteRenderer _renderer;

	public void ChooseRandomThunder() {
		// The int overload of Random.Range excludes its upper bound, so any index is valid for a
		// non-empty array.
		_renderer.sprite = ThunderSprites[Random.Range(0, ThunderSprites.Length)];
	}

	public void ChooseRandomThunderGlow() {
		_renderer.sprite = ThunderGlowSprites[Random.Range(0, ThunderGlowSprites.Length)];
	}

	public void PlayThunderSound() {
		AudioManager.Instance.Play("Thunder");
	}

	void Start () {
		// The sprite methods need Start to have run first, because _renderer is assigned here.
		_renderer = GetComponent<SpriteRenderer>();
	}
}
