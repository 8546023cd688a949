/*
 * Implements ISelectHandler with an empty OnSelect, so selecting this button does nothing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using static InputHandler;

public class ResumeButton : MonoBehaviour, ISelectHandler
{
    public void OnSelect(BaseEventData eventData)
    {
    }
}
