/*
 * Invisible UI graphic whose mesh is cleared; a press triggers a jump unless paused and only with
 * the new input type.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


[ExecuteInEditMode]
public class ScreenTapDummy : Graphic, IPointerDownHandler
{
    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
    }

    public void OnPointerDown(PointerEventData e)
    {
        if (!GameManager.Instance.Pause && !GameManager.Instance.TutorialPause && GameInput.InputType == InputType.New)
            GameInput.OnJumpPressed();
    }
}
