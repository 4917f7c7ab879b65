/*
 * Base class for abilities that pick one of totalObjects variants by index. Subclasses apply the
 * choice by overriding Set, which runs only while the ability is active.
 */
using UnityEngine;

public abstract class CustomizeAbillity : Ability
{
    [Header("Customize")]
    public int selected = -1;
    public int totalObjects;

    public override void AbilityStart()
    {
        // Non-player bots with no preset index get a random one before the base start, so
        // activation already sees it.
        if (selected < 0 && !playerAbility)
        {
            selected = Random.Range(0, totalObjects);
        }
        base.AbilityStart();
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        SetCustom();
    }

    public void SetCustom(int set)
    {
        selected = set;
        SetCustom();
    }
    public void SetCustom()
    {
        if (active)
        {
            // Example: with totalObjects 3, selected 3 or 5 wraps to 0, and -1 becomes a random 0,
            // 1 or 2, since the integer Random.Range excludes its maximum.
            if (selected >= totalObjects)
            {
                selected = 0;
            }
            else if (selected < 0)
            {
                selected = Random.Range(0, totalObjects);
            }
            Set();
        }
    }

    protected virtual void Set()
    {

    }
}
