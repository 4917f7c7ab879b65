/*
 * Holds the base health value and per-level bonus for allies, both overwritten from cloud data and
 * only stored here.
 */
using System;
using UnityEngine;

[Prefix("Здоровье союзников", "Ally's Healh", PrefixAttribute.PrefixType.Show)]
[RequiredAbility(new Type[] { typeof(SpawnAlliesAbility) })]
public class AllyHealthAbility : Ability
{
	public float baseHealth;

	public float perLevelBonus;

	public override void ApplyCloudData(Animal.CloudAbilitiesData data)
	{
		baseHealth = data.baseLevel;
		perLevelBonus = data.perLevelBonus;
	}
}
