/*
 * Pulses a UI Text's colour between Color1 and Color2 along a sine of a phase. Speed sets how fast
 * the phase advances.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextColorAlarm : MonoBehaviour {
	
	public float Offset;
	public Color Color1;
	public Color Color2;
	public float Speed = 5f;
	
	Text text;

	float f;

	void Start () {
		// Offset is a starting phase in radians, so π puts this text half a cycle apart from one
		// with Offset 0.
		f = Offset;
		text = GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () {
		f += Time.deltaTime * Speed;
		text.color = Color.Lerp(Color1, Color2, Util.Remap(Mathf.Sin(f), -1, 1, 0, 1));
	}
}
