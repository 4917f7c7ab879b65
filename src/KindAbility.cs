using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Enables only the current species' abilities out of a shared pool and scales stats by that
/// species' multipliers.
/// </summary>
public class KindAbility : PassiveAbility
{
	public Kind[] Kinds;

	public Ability[] allKindsAbility;

	public override void AbilityAwake()
	{
		base.AbilityAwake();
		// Nothing is applied without a save cell, since the species index comes from it.
		if ((bool)SaveManager.Instance && (bool)SaveManager.Instance.saveCell)
		{
			int currentAnimal = SaveManager.Instance.saveCell.CURRENT_ANIMAL;
			List<Ability> list = new List<Ability>();
			List<ActiveAbility> list2 = new List<ActiveAbility>();
			Dictionary<string, Ability> dictionary = new Dictionary<string, Ability>();
			Ability[] array = allKindsAbility;
			foreach (Ability ability in array)
			{
				// Keys are upper-cased cloud names; on a duplicate the first ability wins.
				if (ability != null && ability.cloudName.Length > 0)
				{
					string key = ability.cloudName.ToUpper();
					if (!dictionary.ContainsKey(key))
					{
						dictionary.Add(key, ability);
					}
				}
			}
			// First every other species' abilities are deactivated, so the current species' list
			// below can re-enable shared ones.
			for (int j = 0; j < Kinds.Length; j++)
			{
				if (j == currentAnimal)
				{
					continue;
				}
				foreach (string item in Kinds[j].AbilitiesTypesToActivate)
				{
					if (dictionary.ContainsKey(item) && !dictionary[item].deactivators.Contains(this))
					{
						dictionary[item].AddDeactivator(this);
					}
				}
			}
			foreach (string item2 in Kinds[currentAnimal].AbilitiesTypesToActivate)
			{
				if (!dictionary.ContainsKey(item2))
				{
					continue;
				}
				dictionary[item2].RemoveDeactivator(this);
				// Reawakened here because it may have been held off until now.
				dictionary[item2].AbilityAwake();
				ActiveAbility component = dictionary[item2].GetComponent<ActiveAbility>();
				if ((bool)component)
				{
					component.AddActivator(dictionary[item2]);
					dictionary[item2].AbilityStart();
				}
			}
			foreach (string item3 in Kinds[currentAnimal].AbilitiesTypesToDeactivate)
			{
				if (dictionary.ContainsKey(item3) && !dictionary[item3].deactivators.Contains(this))
				{
					dictionary[item3].AddDeactivator(this);
				}
			}
			GrabAbility ability2 = animal.GetAbility<GrabAbility>();
			if ((bool)ability2)
			{
				ability2.SetHunter(Kinds[currentAnimal].isHunter, Kinds[currentAnimal].GrabType);
			}
			EatAbility ability3 = animal.GetAbility<EatAbility>();
			if ((bool)ability3)
			{
				ability3.SetHunter(Kinds[currentAnimal].isHunter);
			}
			Health ability4 = animal.GetAbility<Health>();
			if ((bool)ability4)
			{
				// Multiplies in place, so this must run only once per animal or stats compound.
				ability4.maxValue *= Kinds[currentAnimal].Health;
				ability4.baseStats *= Kinds[currentAnimal].Health;
			}
			Endurance ability5 = animal.GetAbility<Endurance>();
			if ((bool)ability5)
			{
				ability5.maxValue *= Kinds[currentAnimal].Endurance;
				ability5.baseStats *= Kinds[currentAnimal].Endurance;
			}
			AttackAbility ability6 = animal.GetAbility<AttackAbility>();
			if ((bool)ability6)
			{
				ability6.damage *= Kinds[currentAnimal].Attack;
				for (int k = 0; k < ability6.perLevelDamage.Length; k++)
				{
					ability6.perLevelDamage[k] *= Kinds[currentAnimal].Attack;
				}
			}
			MoveAbility ability7 = animal.GetAbility<MoveAbility>();
			if ((bool)ability7)
			{
				ability7.moveSpeed *= Kinds[currentAnimal].Speed;
				ability7.rotateSpeed *= Kinds[currentAnimal].Speed;
				ability7.maxMoveBackSpeed *= Kinds[currentAnimal].Speed;
			}
			if ((bool)Camera.main)
			{
				SmoothFollow component2 = Camera.main.GetComponent<SmoothFollow>();
				if ((bool)component2)
				{
					component2.target.localPosition = Kinds[SaveManager.Instance.saveCell.CURRENT_ANIMAL].camTarget;
					Vector3 euler = new Vector3(Kinds[SaveManager.Instance.saveCell.CURRENT_ANIMAL].camRotationX, 0f, 0f);
					component2.target.localRotation = Quaternion.Euler(euler);
				}
			}
		}
	}
}
