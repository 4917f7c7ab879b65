/*
 * Lets an animal float on water. Each refresh casts a ray down through its position, and when a
 * Water-layer hit lies within a band around it, the ability switches into a floating state. That
 * state slows movement, turns off ground rotation, gravity and the listed abilities, and bobs the
 * animal on a sine wave at the surface. Losing the water hit, or the ability itself being
 * deactivated, undoes all of it and restores the saved rotateToGround.
 */
using UnityEngine;

[TargetRefresh(refreshType = RefreshMask.Updates, preferredRefresh = PassiveAbility.RefreshType.FixedUpdate)]
[Prefix("Ядовитая", "Poison", PrefixAttribute.PrefixType.Show)]
[RequiredAbility(typeof(MoveAbility))]
public class WaterSurfAbility : PassiveAbility
{
    public LayerMask layerMask;
    public Ability[] abilitiesToDeactivate;
    private int waterLayer;
    private float time;
    private MoveAbility move;
    private bool rotateToGround;
    private bool activated;
    private float lastSinValue;
    public float speedMultiplier = 0.3f;
    public float sinSpeed = 1;
    public float amplitude = 0.15f;

    public override void AbilityStart()
    {
        base.AbilityStart();
        waterLayer = LayerMask.NameToLayer("Water");
        PathFindAbility pathFind = GetAbility<PathFindAbility>();
        if (pathFind != null)
        {
            // Pathfinding is allowed over areas tagged water, so routes can cross what this
            // ability floats on.
            pathFind.SetTagAvailability("water", true);
        }

        move = GetAbility<MoveAbility>();
        if (move != null)
        {
            rotateToGround = move.rotateToGround;
        }
        else
        {
            // Without a MoveAbility the ability deactivates itself. Deactivate then does nothing
            // because activated was never set, so move is never touched.
            AddDeactivator(this);
        }
    }

    public override void Act()
    {
        base.Act();
        var waterLevelHeight = amplitude * animal.animalTransform.localScale.y;
        // Example: amplitude 0.15 at y scale 2 gives a band of 0.3. The ray starts 10 above the
        // pivot and runs 10.6, reaching 0.6 below it.
        var hits = new System.Collections.Generic.List<RaycastHit>(Physics.RaycastAll(transform.position + Vector3.up * 10, Vector3.down, 10 + waterLevelHeight * 2, layerMask, QueryTriggerInteraction.Collide));
        if (hits.Exists(o => o.collider.gameObject.layer == waterLayer))
        {
            var waterHit = hits.Find(o => o.collider.gameObject.layer == waterLayer);
            if (waterHit.point.y + waterLevelHeight >= transform.position.y)
            {
                Activate();

                // Стабилизируем угол по горизонтали
                var anglesToStay = animal.animalTransform.eulerAngles;
                if (anglesToStay.x > 180)
                {
                    // Pitch above 180 is made negative (350 becomes -10) so the blend moves the
                    // short way instead of swinging through 180.
                    anglesToStay.x -= 360;
                }

                animal.animalTransform.rotation = Quaternion.Euler(Vector3.Lerp(anglesToStay, animal.animalTransform.eulerAngles.YZ(), refreshTime));
                if (animal.cc != null)
                {
                    // The step places the pivot at the water hit plus a bob: surface 0, pivot
                    // -0.1, band 0.3 and sine 0.5 give a move of 0.1 + 0.15 = 0.25 up.
                    animal.cc.Move((waterHit.point.y - transform.position.y + waterLevelHeight * Mathf.Sin(Time.time * sinSpeed)) * Vector3.up);
                }
                else
                {
                    animal.animalTransform.Translate((waterHit.point.y - transform.position.y + waterLevelHeight * Mathf.Sin(Time.time * sinSpeed)) * Vector3.up);
                }
            }
            else
            {
                Deactivate();
            }
        }
        else
        {
            Deactivate();
        }
    }

    private void Activate()
    {
        // The activated guard adds multipliers and deactivators once per entry into water, not on
        // every refresh.
        if (!activated)
        {
            move.rotateToGround = false;
            move.AddMultiplier(this, speedMultiplier);
            foreach (var ability in abilitiesToDeactivate)
            {
                if (animal.abilities.Contains(ability))
                {
                    ability.AddDeactivator(this);
                }
            }

            activated = true;
            animal.useGravity = false;
        }
    }

    private void Deactivate()
    {
        if (activated)
        {
            move.rotateToGround = rotateToGround;
            move.AddMultiplier(this, 1);
            foreach (var ability in abilitiesToDeactivate)
            {
                if (animal.abilities.Contains(ability))
                {
                    ability.RemoveDeactivator(this);
                }
            }

            // Gravity returns only if the MoveAbility is active at that moment.
            if (move.active)
            {
                animal.useGravity = true;
            }

            activated = false;
        }
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        Deactivate();
    }
}
