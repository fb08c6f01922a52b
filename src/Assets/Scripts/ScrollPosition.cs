/*
 * Places this UI element inside its parent rectangle to mirror a ScrollRect's scroll position.
 * Each frame the horizontal and vertical normalized positions pick a point between the parent's
 * min and max edges.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class ScrollPosition : MonoBehaviour {

	public ScrollRect ScrollRect;

	RectTransform _transform;
	RectTransform _parent;

	void Start () {
		_parent = transform.parent as RectTransform;
		_transform = transform as RectTransform;
	}

	void Update () {
		var posNormal = _transform.anchoredPosition;
		// Example: parent xMin -100, width 200 and normalized 0.25 give x = -50. Clamping keeps
		// elastic overscroll from pushing the element past the parent's edge.
		posNormal.x = _parent.rect.xMin + _parent.rect.width * Mathf.Clamp01(ScrollRect.horizontalNormalizedPosition);
		posNormal.y = _parent.rect.yMin + _parent.rect.height * Mathf.Clamp01(ScrollRect.verticalNormalizedPosition);
		_transform.anchoredPosition = posNormal;
	}
}
