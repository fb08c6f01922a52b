/*
 * Runs the tutorial track. ChunkPrefabs are spawned in order, each placed at the previous chunk's
 * End. All chunks scroll left at a fixed speed and shift vertically to follow the slope of the
 * chunk being crossed. TutorialCheck drives spawning through GenNextChunk, GenPrevChunk and
 * GenCurrChunk. Running past the last prefab ends the tutorial: EndTutorial restores abilities,
 * saves TutorialPassed and plays a fade. Half a second later, activateGameWorld returns to the
 * main menu or hands over to World.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TutorialWorld : MonoBehaviour {

	public static TutorialWorld Instance;
	
	public List<GameObject> ChunkPrefabs = new List<GameObject>();
	public GameObject[] TText;
	public GameObject TDone;
	public GameObject TAgain;
	public GameObject HealthTutorial;
	public GameObject TMove1, TMove2, TMove3;
	
	public GameObject TutorialPanel;
	
	List<Transform> _chunksTransforms = new List<Transform>();
	ChunkObject _lstGenChunk;
	
	public Animator HeavenFade;

	public bool Skiped;

	float _speed = 2.5f;

	Transform transform;

	float _totalMovement;
	/// <summary>
	/// Index of the prefab spawned last. GenNextChunk and GenPrevChunk move it before spawning.
	/// </summary>
	int _cIdx;
	
	void Awake () {
		Instance = this;
		transform = GetComponent<Transform>();
		
	}

	void Start() {
		// Spawns prefab 0 and then prefab 1, so two chunks exist from the start.
		GenCurrChunk();
		GenNextChunk();

		GameInput.MovementEnabled = false;
		Player.Instance.DoubleJumpEnabled = false;
		GameManager.Instance.LifeChangeEnable = false;
	}

	void FixedUpdate() {
		if(!GameManager.Instance.GameEnded) {
			var dist = _speed * Time.fixedDeltaTime;
			// Progress is measured against chunk 1 when there are two or more chunks, otherwise
			// against chunk 0.
			var idx = _chunksTransforms.Count == 1 ? 0 : 1;
			var end = _chunksTransforms[idx].GetComponent<ChunkObject>().End;

			// Example: End at local x 10 with 2.5 travelled gives t = 0.25.
			var t = _totalMovement / end.localPosition.x;
			var startY = _chunksTransforms[idx].position.y;
			var endY = end.position.y;
			var by = Mathf.Lerp(startY, endY, t);
			// Translating every chunk by -by brings the point at fraction t along the line from
			// chunk origin to End to world y 0.
			var movement = new Vector3(-dist, -by, 0);
			for(int i=0; i<_chunksTransforms.Count; i++) {
				_chunksTransforms[i].Translate(movement);
			}
			_totalMovement += dist;
			// Once a chunk's length is travelled, the oldest chunk is destroyed and the leftover
			// distance carries into the next one.
			if(_totalMovement > end.localPosition.x) {
				Destroy(_chunksTransforms[0].gameObject);
				_chunksTransforms.RemoveAt(0);
				_totalMovement -= end.localPosition.x;
			}
		}
	}

	public void GenNextChunk() {
		_cIdx++;
		GenCurrChunk();
	}
	
	public void GenPrevChunk() {
		_cIdx--;
		GenCurrChunk();
	}

	public void GenCurrChunk() {
		// Running past the last prefab ends the tutorial instead of spawning a chunk.
		if(_cIdx >= ChunkPrefabs.Count) {
			EndTutorial();
			return;
		}
		
		var prefab = ChunkPrefabs[ _cIdx ];
		Vector3 pos;
		if(_lstGenChunk == null) {
			// The first chunk is offset by minus its End's local position, which puts that End at
			// the world origin for an unrotated, unscaled root.
			pos = - prefab.GetComponent<ChunkObject>().End.localPosition;
		} else {
			pos = _lstGenChunk.End.position;
			// Z is reset so every chunk lies on the same depth plane.
			pos.z = 0;
		}
		var t = ((GameObject)Instantiate(prefab)).GetComponent<Transform>();
		t.position = pos;
		
		_chunksTransforms.Add(t);
		// Parenting after positioning keeps the world position just set.
		t.parent = transform;
		
		_lstGenChunk = t.GetComponent<ChunkObject>();		
	}
	
	public void SetTutorialPause(bool value) {
		GameManager.Instance.TutorialPause = value;
		// Also removes any TutorialGhost and resets the tap hint. Unpausing hides all three
		// movement hints.
		var ghost = FindObjectOfType<TutorialGhost>();
		if(ghost) {
			Destroy(ghost.gameObject);
			InGameUI.Instance.SetTTapState(0);
		}
		if(!value) {
			TMove1.SetActive(false);
			TMove2.SetActive(false);
			TMove3.SetActive(false);
		}
	}

	public void EndTutorial() {
		TutorialPanel.SetActive(false);
		SetTutorialPause(false);
		Player.Instance.DoubleJumpEnabled = true;
		GameManager.Instance.LifeChangeEnable = true;
		GameInput.MovementEnabled = true;
		
		SaveData.TutorialPassed = true;

		HeavenFade.gameObject.SetActive(true);
		HeavenFade.SetTrigger("Play");
		Invoke("activateGameWorld", 0.5f);

		// Skiped stops every TutorialCheck and TutorialStartTrigger from reacting further.
		Skiped = true;
	}

	void activateGameWorld () {
		// When ForceTutorial is set, control returns to the main menu's settings page instead of
		// starting a run.
		if(GameManager.ForceTutorial) {
			MainMenu.ForcePage = "SettingPanel";
			Loading.LoadScene("MainMenu");
			return;
		}
		// Re-enables the pause button, swaps this world for World, and resets coin, score and life
		// before missions start.
		GameObject.Find("Pause").GetComponent<UnityEngine.UI.Button>().interactable = true;
		World.Instance.gameObject.SetActive(true);
		gameObject.SetActive(false);
		GameManager.Instance.Coin = 0;
		GameManager.Instance.Score = 0;
		GameManager.Instance.CanDie = true;
		GameManager.Instance.Life = GameManager.Instance.MaxLife;

		MissionManager.Instance.Init();
	}
}
