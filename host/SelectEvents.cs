// Plays the part of the engine's EventTrigger component with Select and Deselect entries: a scene
// wires methods without parameters (RunSlotScript.SlotSelect, MenuButtonScript.OnSelect...) to a
// selectable's selection through it.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class SelectEvents : MonoBehaviour, ISelectHandler, IDeselectHandler
{
    public UnityEvent onSelect = new UnityEvent();
    public UnityEvent onDeselect = new UnityEvent();

    public void OnSelect(BaseEventData eventData) => onSelect.Invoke();
    public void OnDeselect(BaseEventData eventData) => onDeselect.Invoke();
}
