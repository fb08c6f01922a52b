/*
 * Value type pairing a UI RectTransform with a UIBuffType.
 */
using UnityEngine;

public struct UIBuff {

	public RectTransform Transform;
	public UIBuffType Type;

	public UIBuff(RectTransform transform, UIBuffType type) {
		Transform = transform;
		Type = type;
	}
}
