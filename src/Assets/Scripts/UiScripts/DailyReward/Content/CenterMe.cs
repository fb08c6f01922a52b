/*
 * Shifts Container so that this object sits at the parent's origin, provided Container has no
 * scale or rotation.
 */
using UnityEngine;

public class CenterMe : MonoBehaviour
{
    public RectTransform Container;

    [ContextMenu("Center")]
    public void Center()
    {
        var loc = Container.InverseTransformPoint(transform.position);

        Container.localPosition = -loc;
    }
}
