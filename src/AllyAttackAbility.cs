/*
 * Holds the base attack value and per-level bonus for allies, both overwritten from cloud data and
 * only stored here.
 */
using System;
using UnityEngine;

[Prefix("Атака союзников", "Ally's Attack", PrefixAttribute.PrefixType.Show)]
[RequiredAbility(new Type[] { typeof(SpawnAlliesAbility) })]
public class AllyAttackAbility : Ability
{
	public float baseAttack;

	public float perLevelBonus;

	public override void ApplyCloudData(Animal.CloudAbilitiesData data)
	{
		baseAttack = data.baseLevel;
		perLevelBonus = data.perLevelBonus;
	}
}
