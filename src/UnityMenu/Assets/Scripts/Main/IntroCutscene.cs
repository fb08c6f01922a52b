/*
 * Plays the intro video and goes to the main panel when the clip ends, fading the video out over
 * its last two seconds. Holding a press fills a skip indicator. Once it is full, the automatic
 * timer is cancelled and the main panel opens one second later. The indicator jumps to the side of
 * the screen opposite the touch.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

public class IntroCutscene : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    public MenuSoundSwitch SoundSwitch;
    public RectTransform SkipXform;
    public Image SkipBack;
    public Image Skip;
    public float SkipSpeed = 1f;

    VideoPlayer player;
    RawImage image;
    bool fadeOut;
    bool isHolding;
    bool skiped = false;

    public void OnPointerUp(PointerEventData e) {
        isHolding = false;
    }
    public void OnPointerDown(PointerEventData e) {
        isHolding = true;

        var pos = SkipXform.anchoredPosition;
        // A press on the right half gives a negative x, and a press on the left half a positive x.
        if (e.position.x > Screen.width * 0.5f) {
            pos.x = -Mathf.Abs(pos.x);
        }
        else {
            pos.x = Mathf.Abs(pos.x);
        }
        SkipXform.anchoredPosition = pos;
    }
    // Start is called before the first frame update
    void Start() {
        player = GetComponent<VideoPlayer>();
        // The timer is named so that a completed skip can remove it.
        Timer.New("AutoSkipCutscene", (float)player.clip.length, false, goToMainPanel);
        // Alpha drops by 0.5 per second, so starting at 1 it reaches 0 in two seconds, just as the
        // clip ends.
        Invoke("startFadeOut", (float)player.clip.length - 2);
        image = GetComponent<RawImage>();
    }

    void startFadeOut() {
        fadeOut = true;
    }

    // Update is called once per frame
    void Update() {
        if (fadeOut) {
            var c = image.color;
            c.a -= Time.deltaTime * 0.5f;
            c.a = Mathf.Max(0f, c.a);
            image.color = c;
        }

        if (!skiped) {
            if (isHolding) {
                fadeSkipTo(1f);
                // With SkipSpeed 1, one second of holding fills the indicator; Image clamps
                // fillAmount to 0..1, so releasing drains it back to 0.
                Skip.fillAmount += Time.deltaTime * SkipSpeed;
            }
            else {
                fadeSkipTo(0f);
                Skip.fillAmount -= Time.deltaTime * SkipSpeed;
            }
            if (Skip.fillAmount >= 1f) {
                Timer.Remove("AutoSkipCutscene");
                Timer.New("SkipCutscene", 1f, false, goToMainPanel);
                // Stops further filling and makes sure the skip timer is created only once.
                skiped = true;
            }
        }
    }

    void fadeSkipTo(float v) {
        var c = Skip.color;
        // Lerp by deltaTime times 5 eases the alpha toward the target instead of setting it at
        // once.
        c.a = Mathf.Lerp(c.a, v, Time.deltaTime * 5f);
        Skip.color = c;

        c = SkipBack.color;
        c.a = Mathf.Lerp(c.a, v, Time.deltaTime * 5f);
        SkipBack.color = c;
    }

    void goToMainPanel() {
        MainMenu.Instance.GoToScreen("MainPanel");
        SoundSwitch.SwitchSound();
    }
}
