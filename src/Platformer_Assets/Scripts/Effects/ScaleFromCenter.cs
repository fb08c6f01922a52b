/*
 * Scales an object from MinScale to MaxScale as its horizontal distance from the reference
 * container's local origin shrinks.
 */
using UnityEngine;

public class ScaleFromCenter : MonoBehaviour
{
    public float MaxScale = 1.5f;
    public float MinScale = 1f;
    public float maxDist = 200f;

    public RectTransform ReferenceContainer;

    void Start()
    {
        UpdateScale();
    }

    void LateUpdate()
    {
        if (transform.hasChanged)
        {
            UpdateScale();
        }
    }

    void UpdateScale()
    {
        float dist = Mathf.Abs(ReferenceContainer.InverseTransformPoint(transform.position).x);
        // For example, dist 50 with maxDist 200 gives t 0.75, so the scale is 1.375.
        float t = 1f - Mathf.Clamp01(dist / maxDist);

        transform.localScale = Vector3.one * Mathf.Lerp(MinScale, MaxScale, t);
    }
}
