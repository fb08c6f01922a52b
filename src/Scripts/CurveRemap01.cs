/*
 * Passes time through Util.Remap from the X1–X2 range into the curve's 0–1 domain, evaluates the
 * AnimationCurve there, then remaps the result into Y1–Y2.
 */
using UnityEngine;

[System.Serializable]
public struct CurveRemap01
{
    public float X1;
    public float X2;
    public float Y1;
    public float Y2;

    public CurveRemap01(float x1, float x2, float y1, float y2)
    {
        X1 = x1;
        X2 = x2;
        Y1 = y1;
        Y2 = y2;
    }

    public float Evaluate(AnimationCurve curve, float time)
    {
        var t = curve.Evaluate(Util.Remap(time, X1, X2, 0f, 1f));
        return Util.Remap(t, 0f, 1f, Y1, Y2);
    }
}
