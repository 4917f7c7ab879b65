/*
 * Keeps a creature peaceful until it is first hurt. Start holds the aggressive ability off and
 * subscribes to Health.Damaged. Damage then holds the peaceful ability off, releases the
 * aggressive one and deactivates this ability.
 */
using UnityEngine;

[Prefix("Пасиивный бот", "Neutral/passive. Переключает между мирным и агрессивным при получении урона")]
[RequiredAbility(typeof(PeacefulAbility), typeof(AgressiveAbility))]
public class NeutralAbility : Ability
{
    Health health;
    PeacefulAbility peacefulAbility;
    AgressiveAbility agressiveAbility;

    #region Ability methods
    public override void AbilityStart()
    {
        base.AbilityStart();
        health = GetAbility<Health>();
        peacefulAbility = GetAbility<PeacefulAbility>();
        agressiveAbility = GetAbility<AgressiveAbility>();
        agressiveAbility.AddDeactivator(this);
        health.Damaged += Rage;
    }
    #endregion

    /// <summary>
    /// None of the parameters are read, so damage from any source triggers the switch.
    /// </summary>
    public void Rage(Object source, Health health, string message)
    {
        peacefulAbility.AddDeactivator(this);
        agressiveAbility.RemoveDeactivator(this);
        AddDeactivator(this);
    }
}
