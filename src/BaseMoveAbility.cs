using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// A way of moving. Each step reads the joystick for the player or the path finder for a bot,
/// then moves and animates the animal; delay holds it in place for a while.
/// </summary>
[TargetRefresh(refreshType = RefreshMask.Updates, preferredRefresh = PassiveAbility.RefreshType.FixedUpdate)]
public abstract class BaseMoveAbility : PassiveAbility
{
    // x turns, y climbs, z goes forward; each in -1..1.
    [NonSerialized]
    public Vector3 moveDirection;

    public float moveSpeed = 4f;

    public float rotateSpeed = 90f;

    // Seconds left without moving.
    [NonSerialized]
    public float delay;

    [NonSerialized]
    public bool initialized;

    protected PathFindAbility pathFindAbility;

    private readonly Dictionary<Object, float> multipliers = new Dictionary<Object, float>();

    /// <summary>
    /// The product of every factor added with AddMultiplier.
    /// </summary>
    public float speedMultiplier { get; private set; } = 1f;

    /// <summary>
    /// Sets the factor of one source; a factor of 1 cancels it.
    /// </summary>
    public void AddMultiplier(Object key, float value)
    {
        multipliers[key] = value;
        speedMultiplier = 1f;
        foreach (float factor in multipliers.Values)
        {
            speedMultiplier *= factor;
        }
    }

    public override void AbilityAwake()
    {
        base.AbilityAwake();
        pathFindAbility = GetAbility<PathFindAbility>();
        initialized = true;
    }

    /// <summary>
    /// A ground move: gravity back on and the walking animations. Other moves change them after.
    /// </summary>
    protected override void OnActivate()
    {
        base.OnActivate();
        animal.useGravity = true;
        animal.animators.ForEach(animator => animator.SetInteger("moveType", 0));
    }

    public override void Act()
    {
        base.Act();
        if (delay > 0f)
        {
            delay -= refreshTime;
            moveDirection = Vector3.zero;
        }
        else
        {
            if (playerAbility)
            {
                CastPlayerJoystick();
            }
            else
            {
                CastBotMovement();
            }
            Move();
        }
        UpdateAnimator();
    }

    protected abstract void Move();

    protected virtual void UpdateAnimator()
    {
        foreach (Animator animator in animal.animators)
        {
            animator.SetFloat("moveForward", moveDirection.z * speedMultiplier);
            animator.SetFloat("rotate", moveDirection.x);
        }
    }

    /// <summary>
    /// The stick turns and moves; the forward and back buttons move too.
    /// </summary>
    protected virtual void CastPlayerJoystick()
    {
        Vector3 joystick = Player.Instance.Joystick;
        moveDirection = new Vector3(joystick.x, 0f, Mathf.Clamp(joystick.y + joystick.z, -1f, 1f));
    }

    protected virtual void CastBotMovement()
    {
        moveDirection = pathFindAbility != null && pathFindAbility.active ? pathFindAbility.moveDirection.XZ() : Vector3.zero;
        // At its target a bot that must look at it turns to face it.
        Bot bot = animal as Bot;
        if (bot != null && bot.mustLookOnTarget && pathFindAbility != null && pathFindAbility.TargetReached)
        {
            Vector3 look = (pathFindAbility.target.position - animal.animalTransform.position).XZ();
            if (look.sqrMagnitude > 0.0001f)
            {
                animal.animalTransform.rotation = Quaternion.Lerp(animal.animalTransform.rotation, Quaternion.LookRotation(look, Vector3.up), refreshTime * rotateSpeed / 90f);
            }
        }
    }
}
