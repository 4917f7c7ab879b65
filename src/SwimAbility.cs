using UnityEngine;

/// <summary>
/// Swimming at the water's surface, without gravity; with no water under it the animal walks
/// again if it can switch moves.
/// </summary>
[Prefix("Плавание", "Swim", PrefixAttribute.PrefixType.Show)]
[UsesAnimation(tag = "swim")]
public class SwimAbility : BaseMoveAbility
{
    // How fast the body is drawn to the surface, per second.
    public float surfacePull = 4f;

    private int waterLayer;

    private ChangeMoveTypeAbility changeMoveType;

    private MoveAbility walk;

    public override void AbilityStart()
    {
        waterLayer = LayerMask.NameToLayer("Water");
        changeMoveType = GetAbility<ChangeMoveTypeAbility>();
        walk = GetAbility<MoveAbility>();
        base.AbilityStart();
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        animal.useGravity = false;
    }

    protected override void Move()
    {
        Transform body = animal.animalTransform;
        body.Rotate(Vector3.up * moveDirection.x * rotateSpeed * refreshTime);
        Vector3 velocity = body.forward.XZ().normalized * moveDirection.z * moveSpeed * speedMultiplier;
        float surface;
        if (FindSurface(body.position, out surface))
        {
            velocity.y = (surface - body.position.y) * surfacePull;
        }
        else if (changeMoveType != null && walk != null)
        {
            changeMoveType.ChangeMoveType(walk);
        }
        if (animal.cc != null)
        {
            animal.cc.Move(velocity * refreshTime);
        }
        else if (animal.rb != null)
        {
            animal.rb.MovePosition(body.position + velocity * refreshTime);
        }
        else
        {
            body.position += velocity * refreshTime;
        }
    }

    // The highest water hit by a ray from 10 above the animal down to 10 below it.
    private bool FindSurface(Vector3 position, out float surface)
    {
        surface = float.NegativeInfinity;
        foreach (RaycastHit hit in Physics.RaycastAll(position + Vector3.up * 10f, Vector3.down, 20f, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Collide))
        {
            if (hit.collider != null && hit.collider.gameObject.layer == waterLayer)
            {
                surface = Mathf.Max(surface, hit.point.y);
            }
        }
        return !float.IsNegativeInfinity(surface);
    }
}
