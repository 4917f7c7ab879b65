/*
 * Turns two child on-screen buttons into one virtual input axis. Each enable finds the forward and
 * backward ControlsButton children, re-registers the axis under axisName, and subscribes pointer
 * handlers for the buttons that controlsToUse allows. A press or hover-enter writes +1 for forward
 * or -1 for backward. A release or exit writes a value chosen by whether the other button is
 * active. Disable removes the axis and every handler so the cycle can repeat, and Update copies
 * the axis value into axisValue.
 */
using System.Linq;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class AdditionalControls : MonoBehaviour
{
    public string axisName = "Forward";
    ControlsButton forwardButton, backwardButton;
    public ControlsOption controlsToUse;
    public float axisValue;

    bool m_UseForward, m_UseBackward;
    CrossPlatformInputManager.VirtualAxis m_ForwardVirtualAxis;

    private void OnEnable()
    {
        // First throws if no child button has forward set, or none has it cleared, so both kinds
        // must exist under this object even when only one is used.
        var buttons = GetComponentsInChildren<ControlsButton>();
        forwardButton = buttons.First(o => o.forward);
        backwardButton = buttons.First(o => !o.forward);
        CreateVirtualAxis();
    }

    void UpdateVirtualAxis(float value)
    {
        CrossPlatformInputManager.SetAxis(m_ForwardVirtualAxis.name, value);
    }

    void CreateVirtualAxis()
    {
        m_UseForward = controlsToUse == ControlsOption.Both || controlsToUse == ControlsOption.OnlyForward;
        m_UseBackward = controlsToUse == ControlsOption.Both || controlsToUse == ControlsOption.OnlyBackward;
        // Any axis already registered under the same name is dropped first, so the registration
        // below does not collide with it.
        if (CrossPlatformInputManager.AxisExists(axisName))
            CrossPlatformInputManager.UnRegisterVirtualAxis(axisName);

        if (m_ForwardVirtualAxis != null)
        {
            m_ForwardVirtualAxis.Remove();
        }
        m_ForwardVirtualAxis = new CrossPlatformInputManager.VirtualAxis(axisName, true);

        CrossPlatformInputManager.RegisterVirtualAxis(m_ForwardVirtualAxis);
        // Hidden buttons stay in the hierarchy and are still unsubscribed in OnDisable; removing a
        // handler that was never added does nothing.
        forwardButton.gameObject.SetActive(m_UseForward);
        backwardButton.gameObject.SetActive(m_UseBackward);

        if (m_UseForward)
        {
            forwardButton.PointerDown += CheckButton;
            forwardButton.PointerEnter += CheckButton;
            forwardButton.PointerExit += UncheckButton;
            forwardButton.PointerUp += UncheckButton;
        }
        if (m_UseBackward)
        {
            backwardButton.PointerDown += CheckButton;
            backwardButton.PointerEnter += CheckButton;
            backwardButton.PointerExit += UncheckButton;
            backwardButton.PointerUp += UncheckButton;
        }
    }

    void OnDisable()
    {
        // Removed on disable so a later enable can register the axis and handlers again cleanly.
        m_ForwardVirtualAxis.Remove();
        CrossPlatformInputManager.UnRegisterVirtualAxis(axisName);
        m_ForwardVirtualAxis = null;
        foreach (ControlsButton button in new[] { forwardButton, backwardButton })
        {
            button.PointerDown -= CheckButton;
            button.PointerEnter -= CheckButton;
            button.PointerExit -= UncheckButton;
            button.PointerUp -= UncheckButton;
        }
    }

    void UncheckButton(UnityEngine.EventSystems.PointerEventData data, ControlsButton button)
    {
        // With both buttons shown, releasing forward drives the axis to -1 and releasing backward
        // sets it to 0; with a single button shown, any release returns 0.
        var hasOpositeButton = button.forward && backwardButton.active || !button.forward && forwardButton.active;
        if (hasOpositeButton)
        {
            UpdateVirtualAxis(button.forward ? -1 : 0);
        }
        else
        {
            UpdateVirtualAxis(0);
        }
    }

    void CheckButton(UnityEngine.EventSystems.PointerEventData data, ControlsButton button)
    {
        UpdateVirtualAxis(button.forward ? 1 : -1);
    }

    private void Update()
    {
        axisValue = CrossPlatformInputManager.GetAxis(axisName);
    }

    public enum ControlsOption
    {
        Both,
        OnlyForward,
        OnlyBackward,
    }
}
