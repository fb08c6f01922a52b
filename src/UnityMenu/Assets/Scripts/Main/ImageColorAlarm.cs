/*
 * Pulses the attached Image between two colours by advancing a phase each frame and feeding its
 * sine into a colour blend.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ImageColorAlarm : MonoBehaviour {
    public float Speed = 5.0f;
    public float Offset;
    public Color Color1;
    public Color Color2;
    public bool UseUnscaledTime;

    private Image image;
    private float f;

    void Start() {
        // Offset is the starting phase, in radians, passed to the sine.
        f = Offset;
        image = GetComponent<Image>();
    }

    void Update() {
        if (UseUnscaledTime) {
            f += Time.unscaledDeltaTime * Speed;
        }
        else {
            f += Time.deltaTime * Speed;
        }
        // Sine output in -1..1 is remapped to a 0..1 blend factor, so the colour swings fully from
        // Color1 to Color2 and back.
        image.color = Color.Lerp(Color1, Color2, Util.Remap(Mathf.Sin(f), -1, 1, 0, 1));
    }
}
