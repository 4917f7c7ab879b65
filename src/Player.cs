using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// The animal the player controls.
/// </summary>
public class Player : Animal
{
    public static Player Instance { get; private set; }

    /// <summary>
    /// x turns ("Horizontal"), y is the stick's up and down ("Vertical"), z the forward and back
    /// buttons ("Forward").
    /// </summary>
    public Vector3 Joystick
    {
        get
        {
            return new Vector3(CrossPlatformInputManager.GetAxis("Horizontal"), CrossPlatformInputManager.GetAxis("Vertical"), CrossPlatformInputManager.GetAxis("Forward"));
        }
    }

    protected override void Awake()
    {
        // The shop's mannequin copies the player and keeps only its body; the copy does not wake.
        if (Mannequin.creatingMannequin)
        {
            return;
        }
        Instance = this;
        base.Awake();
    }
}
