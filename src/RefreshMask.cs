using System;

/// <summary>
/// The schedules a PassiveAbility class allows.
/// </summary>
[Flags]
public enum RefreshMask
{
    Update = 1,
    FixedUpdate = 2,
    Timer = 4,
    Updates = Update | FixedUpdate,
    UpdateOrTimer = Update | Timer,
    All = Updates | Timer
}
