/*
 * Pulses local scale between From and To along a sine of real time; RandomMargin shifts the phase
 * by a random whole number from 0 to 99.
 */
using UnityEngine;

public class ScaleAlarm : MonoBehaviour
{
    public float Speed;
    public Vector3 From;
    public Vector3 To;
    public bool RandomMargin;

    private float margin;
    private Transform _transform;

    void Start()
    {
        _transform = GetComponent<Transform>();
        if (RandomMargin)
        {
            margin = Random.Range(0, 100);
        }
    }

    void Update()
    {
        var sin = Mathf.Sin((Time.realtimeSinceStartup + margin) * Speed);
        var calc = Util.Remap(sin, -1, 1, 0, 1);
        _transform.localScale = Vector3.Lerp(From, To, calc);
    }
}
