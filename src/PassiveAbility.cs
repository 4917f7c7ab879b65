using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// An ability that acts by itself while active: every frame, every physics step or on a timer,
/// as its class's [TargetRefresh] allows. refreshTime is the time each Act covers.
/// </summary>
public abstract class PassiveAbility : Ability
{
    public enum RefreshType
    {
        Update,
        FixedUpdate,
        TimedDelay
    }

    public RefreshType refreshType = RefreshType.TimedDelay;

    public float refreshTime = 0.5f;

    private Coroutine timer;

    protected PassiveAbility()
    {
        // As the editor does on adding the component: the class's preferred schedule and delay.
        TargetRefreshAttribute target = Target;
        if (target != null)
        {
            refreshType = target.preferredRefresh;
            refreshTime = target.refreshTime;
        }
    }

    private TargetRefreshAttribute Target
    {
        get
        {
            return (TargetRefreshAttribute)Attribute.GetCustomAttribute(GetType(), typeof(TargetRefreshAttribute));
        }
    }

    /// <summary>
    /// Held off, it does not act: the component is disabled, so its Update stops too.
    /// </summary>
    public override void AbilityStart()
    {
        base.AbilityStart();
        enabled = active;
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        enabled = true;
        StartRefresh();
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        enabled = false;
        StopRefresh();
    }

    private void StartRefresh()
    {
        TargetRefreshAttribute target = Target;
        if (target != null)
        {
            // A schedule the class does not allow gives way to its preferred one.
            if (!target.Allows(refreshType))
            {
                refreshType = target.preferredRefresh;
            }
            if (refreshType == RefreshType.TimedDelay)
            {
                refreshTime = Mathf.Clamp(refreshTime, target.refreshMin, target.refreshMax);
            }
        }
        StopRefresh();
        if (refreshType == RefreshType.TimedDelay && gameObject.activeInHierarchy)
        {
            timer = StartCoroutine(Refresh());
        }
    }

    private void StopRefresh()
    {
        if (timer != null)
        {
            StopCoroutine(timer);
            timer = null;
        }
    }

    private IEnumerator Refresh()
    {
        // The first Act comes after one delay, once every ability of the animal has started.
        while (true)
        {
            yield return new WaitForSeconds(refreshTime);
            if (active)
            {
                Act();
            }
        }
    }

    // The timer dies with the object, so it starts again when the object comes back.
    private void OnEnable()
    {
        if (active)
        {
            StartRefresh();
        }
    }

    private void Update()
    {
        if (active && refreshType == RefreshType.Update)
        {
            refreshTime = Time.deltaTime;
            Act();
        }
    }

    private void FixedUpdate()
    {
        if (active && refreshType == RefreshType.FixedUpdate)
        {
            refreshTime = Time.fixedDeltaTime;
            Act();
        }
    }
}
