// A clickable UI element that runs onClickEvents while interactable
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class AnimatedButton : MonoBehaviour, IPointerClickHandler
{
    public UnityEvent onClickEvents = new UnityEvent();

    /// <summary>
    /// Clicks are gated by this flag, so the gate works even when no Button component is attached.
    /// </summary>
    bool _interactable = true;

    public bool Interactable
    {
        get { return _interactable; }
        set
        {
            _interactable = value;
            // Keeps an attached Button's interactable state in step, when there is one.
            var button = GetComponent<Button>();
            if (button)
            {
                button.interactable = value;
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A pointer click delivered by the EventSystem runs the events only while interactable.
        if (_interactable)
        {
            onClickEvents.Invoke();
        }
    }
}
