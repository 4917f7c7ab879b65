using System;

/// <summary>
/// On a PassiveAbility class: the schedules it allows (refreshType), the one it takes by default
/// (preferredRefresh, else the first allowed) and the bounds and default of its timer delay.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class TargetRefreshAttribute : Attribute
{
    public RefreshMask refreshType = RefreshMask.All;

    public float refreshMin;

    public float refreshMax = float.PositiveInfinity;

    public float refreshTime = 0.5f;

    private PassiveAbility.RefreshType? preferred;

    public PassiveAbility.RefreshType preferredRefresh
    {
        get
        {
            if (preferred.HasValue && Allows(preferred.Value))
            {
                return preferred.Value;
            }
            if (Allows(PassiveAbility.RefreshType.Update))
            {
                return PassiveAbility.RefreshType.Update;
            }
            return Allows(PassiveAbility.RefreshType.FixedUpdate) ? PassiveAbility.RefreshType.FixedUpdate : PassiveAbility.RefreshType.TimedDelay;
        }
        set
        {
            preferred = value;
        }
    }

    public bool Allows(PassiveAbility.RefreshType type)
    {
        RefreshMask mask = type == PassiveAbility.RefreshType.Update ? RefreshMask.Update
            : type == PassiveAbility.RefreshType.FixedUpdate ? RefreshMask.FixedUpdate : RefreshMask.Timer;
        return (refreshType & mask) != 0;
    }
}
