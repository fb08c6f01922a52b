/*
 * Spins the object about Axis each frame at degrees per second, chosen once at random between
 * Angle and Angle2, using scaled or unscaled time.
 */
using UnityEngine;

public class Rotator : ScriptBase
{
    public Vector3 Axis = Vector3.up;
    public float Angle = 1f;
    public float Angle2 = 1f;
    public Space Space = Space.Self;
    public bool UseRealTime;

    void Start()
    {
        Angle = Mathf.Lerp(Angle, Angle2, Random.Range(0.0f, 1.0f));
    }

    void Update()
    {
        if (UseRealTime)
        {
            transform.Rotate(Axis, Angle * Time.unscaledDeltaTime, Space);
        }
        else
        {
            transform.Rotate(Axis, Angle * Time.deltaTime, Space);
        }
    }
}
