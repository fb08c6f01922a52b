// The run's UI: touch movement, tutorial hints, pause, and the revive and lose menus
using UnityEngine;
using UnityEngine.UI;

public class InGameUI : MonoBehaviour
{
  public static InGameUI Instance;
  public GameObject[] TTaps; // index 0 is "none"
  public GameObject TutorialUnpause;
  public Image LockImage;
  public GameObject PausePanel;
  public GameObject ReviveMenu;
  public GameObject LoseMenu;

  bool _left;
  bool _right;

  public float Movement
  {
    // Gives +1 for right only, −1 for left only, and 0 when both or neither are held.
    get { return (_right ? 1 : 0) - (_left ? 1 : 0); }
  }

  void Awake()
  {
    Instance = this;
  }

  void Start()
  {
    // The revive menu opens on a loss and the lose menu on game over.
    GameManager.Instance.OnLost += () => ReviveMenu.SetActive(true);
    GameManager.Instance.OnGameOver += () => LoseMenu.SetActive(true);
  }

  public void SetLeft(bool value)
  {
    _left = value;
  }

  public void SetRight(bool value)
  {
    _right = value;
  }

  public void SetPause(bool value)
  {
    // The game's pause flag and the pause panel change together.
    GameManager.Instance.Pause = value;
    PausePanel.SetActive(value);
  }

  public void SetTTapState(int state)
  {
    // The loop starts at 1, so the "none" object is never touched. State 0, or any state past the
    // end, hides every hint.
    for (int i = 1; i < TTaps.Length; i++)
      TTaps[i].SetActive(i == state);
  }

  public void ShowTutorialUnpause(bool value)
  {
    TutorialUnpause.SetActive(value);
  }

  public void LockUI(bool value)
  {
    // Only the image's enabled flag changes; the object stays active.
    LockImage.enabled = value;
  }
}
