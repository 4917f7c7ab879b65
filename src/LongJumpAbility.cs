using UnityEngine;

/// <summary>
/// A long arcing leap forward. Its reach comes from FlightDistanceAbility and its endurance cost
/// from FatigueAbility when the animal has them. It is active only while in the air; walking
/// waits until it lands.
/// </summary>
[Prefix("Затяжной прыжок", "Long jump", PrefixAttribute.PrefixType.Show)]
[UsesAnimation("jump")]
[RequiredAbility(typeof(MoveAbility))]
public class LongJumpAbility : ActiveAbility
{
    // Used without FlightDistanceAbility and FatigueAbility.
    public float distance = 6f;
    public float enduranceCost = 20f;

    public float height = 2f;
    public float duration = 1f;

    private bool inAir;
    private float airTime;
    private float reach;
    private Vector3 direction;
    private Vector3 lastOffset;
    private MoveAbility move;
    private Endurance endurance;
    private FlightDistanceAbility flightDistance;
    private FatigueAbility fatigue;

    // The button is there whenever a jump can start.
    protected override bool ButtonShown
    {
        get
        {
            return deactivators.Count == 0;
        }
    }

    public override void AbilityStart()
    {
        move = GetAbility<MoveAbility>();
        endurance = GetAbility<Endurance>();
        flightDistance = GetAbility<FlightDistanceAbility>();
        fatigue = GetAbility<FatigueAbility>();
        base.AbilityStart();
    }

    protected override void CheckState()
    {
        active = deactivators.Count == 0 && inAir;
    }

    public override void Act()
    {
        if (inAir || deactivators.Count > 0)
        {
            return;
        }
        float cost = fatigue != null ? fatigue.currentFatigue : enduranceCost;
        if (endurance != null)
        {
            if (endurance.Value < cost)
            {
                return;
            }
            endurance.Value -= cost;
        }
        base.Act();
        reach = flightDistance != null ? flightDistance.currentDistance : distance;
        direction = animal.animalTransform.forward.XZ().normalized;
        airTime = 0f;
        lastOffset = Vector3.zero;
        inAir = true;
        animal.useGravity = false;
        // The arc alone carries the body: a velocity left from walking would add to the reach.
        if (animal.rb != null)
        {
            animal.rb.velocity = Vector3.zero;
        }
        if (move != null)
        {
            move.AddDeactivator(this);
        }
        animal.animators.ForEach(animator => animator.SetTrigger("jump"));
        UpdateState();
    }

    protected override void Update()
    {
        base.Update();
        if (!inAir)
        {
            return;
        }
        // A parabola: reach along the ground and height at half time.
        airTime += Time.deltaTime;
        float t = Mathf.Clamp01(airTime / duration);
        Vector3 offset = direction * reach * t + Vector3.up * 4f * height * t * (1f - t);
        Vector3 step = offset - lastOffset;
        lastOffset = offset;
        if (animal.cc != null)
        {
            animal.cc.Move(step);
        }
        else if (animal.rb != null)
        {
            // Set at once: a step pending till the next physics step would be lost to the walk's on landing.
            animal.rb.position += step;
        }
        else
        {
            animal.animalTransform.position += step;
        }
        if (t >= 1f)
        {
            Land();
        }
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        if (inAir)
        {
            Land();
        }
    }

    private void Land()
    {
        inAir = false;
        animal.useGravity = true;
        if (move != null)
        {
            move.RemoveDeactivator(this);
        }
        UpdateState();
    }
}
