using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Steers a bot straight at its target (there is no navigation graph): moveDirection holds the
/// turn (x), climb (y) and forward (z) its move abilities follow, and stays still at the target.
/// </summary>
[Prefix("Поиск пути", "Path find", PrefixAttribute.PrefixType.Show)]
[TargetRefresh(refreshType = RefreshMask.All, preferredRefresh = PassiveAbility.RefreshType.FixedUpdate, refreshMin = 0.02f, refreshMax = 1f, refreshTime = 0.1f)]
public class PathFindAbility : PassiveAbility
{
    public Transform target;

    [NonSerialized]
    public Vector3 moveDirection;

    // Set by abilities whose trigger the target entered; closeness counts as well.
    [NonSerialized]
    public bool targetReached;

    // The animal's front, where reaching is measured too.
    public Transform targetReachedTransform;

    public float reachDistance = 1f;

    // Off the straight line by this angle or more the bot turns at full rate.
    public float fullTurnAngle = 45f;

    // At the target it keeps turning to face it.
    public bool needToLookAtTarget;

    // Settings of the navigation graph: the graphs and the tagged areas the animal may use.
    public int graphMask = 1;

    private readonly HashSet<string> availableTags = new HashSet<string>();

    public bool TargetReached
    {
        get
        {
            return target != null && (targetReached || IsNear(animal.animalTransform) || IsNear(targetReachedTransform));
        }
    }

    /// <summary>
    /// The last ability to ask sets the target; a new target is not reached yet.
    /// </summary>
    public void SetTarget(Object source, Transform newTarget)
    {
        if (newTarget != target)
        {
            target = newTarget;
            targetReached = false;
        }
    }

    public void SetTagAvailability(string tag, bool available)
    {
        if (available)
        {
            availableTags.Add(tag);
        }
        else
        {
            availableTags.Remove(tag);
        }
    }

    private bool IsNear(Transform point)
    {
        return point != null && (target.position - point.position).XZ().magnitude <= reachDistance;
    }

    public override void Act()
    {
        base.Act();
        if (target == null)
        {
            moveDirection = Vector3.zero;
            return;
        }
        Transform body = animal.animalTransform;
        Vector3 local = Quaternion.Inverse(body.rotation) * (target.position - body.position);
        float flat = Mathf.Max(new Vector2(local.x, local.z).magnitude, 0.001f);
        float turn = Mathf.Clamp(Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg / fullTurnAngle, -1f, 1f);
        if (TargetReached)
        {
            moveDirection = needToLookAtTarget ? new Vector3(turn, 0f, 0f) : Vector3.zero;
        }
        else
        {
            // Facing away it turns on the spot before going.
            moveDirection = new Vector3(turn, Mathf.Clamp(local.y / Mathf.Max(flat, 1f), -1f, 1f), Mathf.Clamp01(local.z / flat));
        }
    }
}
