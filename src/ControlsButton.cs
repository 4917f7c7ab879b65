/*
 * Passes the button's pointer events on, adding itself so that one listener can serve both buttons
 * and tell them apart by the forward flag.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// An on-screen forward or back button; it passes the pointer events on with itself.
/// </summary>
public class ControlsButton : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler
{
    public bool forward;

    public event Action<PointerEventData, ControlsButton> PointerDown;
    public event Action<PointerEventData, ControlsButton> PointerEnter;
    public event Action<PointerEventData, ControlsButton> PointerExit;
    public event Action<PointerEventData, ControlsButton> PointerUp;

    /// <summary>
    /// Reads the object's own active flag, which stays true while a parent is hidden.
    /// </summary>
    public bool active
    {
        get
        {
            return gameObject.activeSelf;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // With no subscriber the event is dropped.
        PointerDown?.Invoke(eventData, this);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        PointerEnter?.Invoke(eventData, this);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        PointerExit?.Invoke(eventData, this);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        PointerUp?.Invoke(eventData, this);
    }
}
