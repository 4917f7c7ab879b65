/*
 * Each Act spends enduranceCost endurance when the animal has an Endurance, fires the superAttack
 * trigger on its animators, and deals one damage total to every animal of another side in the
 * trigger. AbilityStart must run before Act so that the attack ability, endurance and trigger are
 * found.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A strong blow at every enemy in reach at once, paid with endurance.
/// </summary>
[Prefix("Суперудар", "Super attack", PrefixAttribute.PrefixType.Show)]
[UsesAnimation("superAttack")]
[RequiredAbility(typeof(AttackAbility))]
public class SuperAttackAbility : ActiveAbility
{
    public System.Action<float, List<GameObject>> Attack;

    public System.Action<Animal> Kill;

    public float damage = 50f;

    public float perLevelBonus = 10f;

    public float enduranceCost = 30f;

    // The attack's trigger when not set.
    public PlayerTriggerCollider trigger;

    private AttackAbility attackAbility;

    private Endurance endurance;

    public override void AbilityAwake()
    {
        base.AbilityAwake();
        AddActivator(this);
    }

    public override void AbilityStart()
    {
        base.AbilityStart();
        attackAbility = GetAbility<AttackAbility>();
        endurance = GetAbility<Endurance>();
        // Shares the ordinary attack's reach.
        if (trigger == null && attackAbility != null)
        {
            trigger = attackAbility.trigger;
        }
    }

    public override void Act()
    {
        base.Act();
        if (endurance != null)
        {
            // Too little endurance means no animation and no damage.
            if (endurance.Value < enduranceCost)
            {
                return;
            }
            endurance.Change(-enduranceCost);
        }
        animal.animators.ForEach(delegate(Animator animator)
        {
            animator.SetTrigger("superAttack");
        });
        // The age's multiplier of the ordinary attack counts here too.
        float total = (damage + perLevelBonus * level) * (attackAbility != null ? attackAbility.damageMultiplier : 1f);
        // A copy, so changes to the trigger's list during the callbacks do not touch this loop.
        List<GameObject> objects = new List<GameObject>(trigger.collidedObjects);
        if (Attack != null)
        {
            // Damage 50, bonus 10, level 3 and multiplier 1.5 give (50 + 30) * 1.5 = 120.
            Attack(total, objects);
        }
        foreach (GameObject hitObject in objects)
        {
            Animal other = hitObject != null ? hitObject.GetComponent<Animal>() : null;
            // Objects without an Animal and allies of this animal's side are skipped.
            Health health = other != null && other.side != animal.side ? other.GetAbility<Health>() : null;
            if (health != null && health.ApplyDamage(this, "super attacked by " + animal.name, total, true, true) && Kill != null)
            {
                Kill(other);
            }
        }
    }

    /// <summary>
    /// Cloud data leaves enduranceCost as it is.
    /// </summary>
    public override void ApplyCloudData(Animal.CloudAbilitiesData data)
    {
        damage = data.baseLevel;
        perLevelBonus = data.perLevelBonus;
    }
}
