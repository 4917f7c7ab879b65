/*
 * Counts spawned allies and computes the pack limit from a base count plus a per-level bonus, both
 * set from cloud data.
 */
using System;

[Prefix("Базовый размер стаи", "Size of Pack", PrefixAttribute.PrefixType.Show)]
[RequiredAbility(new Type[] { typeof(SpawnAlliesAbility) })]
public class SizeOfPackAbility : Ability
{
	// AllyAbility lowers this when an ally of the player dies.
	public int spawned;

	public int additionalAllies = 5;

	public int perLevelBonus = 1;

	public int MaxAllies
	{
		get
		{
			// 5 + 1 × 3 gives 8 at level 3.
			return additionalAllies + perLevelBonus * base.level;
		}
	}

	public override void ApplyCloudData(Animal.CloudAbilitiesData data)
	{
		// The casts truncate: 2.9 becomes 2.
		additionalAllies = (int)data.baseLevel;
		perLevelBonus = (int)data.perLevelBonus;
	}
}
