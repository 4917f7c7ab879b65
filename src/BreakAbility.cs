/*
 * Lets a creature smash Breakeable objects and wear down Destroyable ones. While the ability is
 * active and breakOnAttack is set, it listens to the Attack events of the ordinary and super
 * attacks. Each object hit is broken along the creature's forward direction scaled by the damage,
 * and the damage is subtracted from its Destroyable health. Separately, while a long jump is
 * active, any Breakeable met through a rigidbody collision or a character-controller hit is
 * broken, with 1 as the second argument.
 */
using System.Collections.Generic;
using UnityEngine;
[Prefix("Разрушение", "Smash. Вроде как только для AngryAnimals, но не обязательно")]
public class BreakAbility : Ability
{
    AttackAbility attackAbility;
    public bool breakOnAttack = true;
    SuperAttackAbility superAttack;
    LongJumpAbility longJump;
    public override void AbilityStart()
    {
        animal.collisionCheckers.Add(this);
        attackAbility = GetAbility<AttackAbility>();
        superAttack = GetAbility<SuperAttackAbility>();
        longJump = GetAbility<LongJumpAbility>();
        // OnActivate subscribes to the attacks, unless the kind holds the smash off.
        base.AbilityStart();
    }
    protected override void OnActivate()
    {
        base.OnActivate();
        if (breakOnAttack)
        {
            if (attackAbility != null)
            {
                attackAbility.Attack += OnAttack;
            }
            if (superAttack != null)
            {
                superAttack.Attack += OnAttack;
            }
        }
    }
    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        if (breakOnAttack)
        {
            // The handler is removed only when the event has subscribers. The breakOnAttack check
            // mirrors the one in OnActivate.
            if (attackAbility != null && attackAbility.Attack != null)
            {
                attackAbility.Attack -= OnAttack;
            }
            if (superAttack != null && superAttack.Attack != null)
            {
                superAttack.Attack -= OnAttack;
            }
        }
    }
    private void OnAttack(float damage, List<GameObject> objects)
    {
        foreach (var hitObject in objects)
        {
            // Hit lists can hold objects destroyed since the hit, which compare equal to null in
            // Unity, so they are skipped before GetComponent.
            if (hitObject == null)
            {
                continue;
            }
            Breakeable breakeable = hitObject.GetComponent<Breakeable>();
            if (breakeable != null)
            {
                // Example: with forward (0,0,1) and damage 10, Break gets (0,0,10) and 10. An
                // object carrying both components is broken and also loses 10 health.
                breakeable.Break(animal.animalTransform.forward * damage, damage);
            }
            Destroyable destroyable = hitObject.GetComponent<Destroyable>();
            if (destroyable != null)
            {
                destroyable.Health -= damage;
            }
        }
    }
    public override void AnimalOnCollisionEnter(Collision col)
    {
        // Unity's bool check on longJump is false when the creature has no LongJumpAbility, so
        // smashing on contact needs that ability.
        if (longJump && longJump.active)
        {
            Breakeable breakeable = col.gameObject.GetComponent<Breakeable>();
            if (breakeable != null)
            {
                breakeable.Break(col.relativeVelocity, 1);
            }
        }
    }
    public override void AnimalOnControllerColliderHit(ControllerColliderHit hit)
    {
        if (longJump && longJump.active)
        {
            Breakeable breakeable = hit.gameObject.GetComponent<Breakeable>();
            if (breakeable != null)
            {
                breakeable.Break(hit.moveDirection, 1);
            }
        }
    }
}
