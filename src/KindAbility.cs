/*
 * At awake, configures the animal for the kind whose index is saved as CURRENT_ANIMAL. It maps
 * allKindsAbility by upper-cased cloudName, holds off every ability another kind activates, then
 * releases and reinitializes the current kind's own ones and holds off its deactivation list.
 * Hunter settings go to grab and eat abilities, health, endurance, attack and movement are
 * multiplied by the kind's stats, and the main camera's follow target is placed. Nothing runs
 * without a SaveManager and save cell.
 */
using System.Collections.Generic;
using UnityEngine;

public class KindAbility : PassiveAbility
{
	public Kind[] Kinds;

	public Ability[] allKindsAbility;

	public override void AbilityAwake()
	{
		base.AbilityAwake();
		if (SaveManager.Instance && SaveManager.Instance.saveCell)
		{
			int currentAnimal = SaveManager.Instance.saveCell.CURRENT_ANIMAL;
			Dictionary<string, Ability> abilitiesByName = new Dictionary<string, Ability>();
			foreach (Ability ability in allKindsAbility)
			{
				if (ability != null && ability.cloudName.Length > 0)
				{
					// The first ability with a given upper-cased name wins; later duplicates are
					// ignored.
					string key = ability.cloudName.ToUpper();
					if (!abilitiesByName.ContainsKey(key))
					{
						abilitiesByName.Add(key, ability);
					}
				}
			}
			for (int j = 0; j < Kinds.Length; j++)
			{
				if (j == currentAnimal)
				{
					continue;
				}
				foreach (string abilityName in Kinds[j].AbilitiesTypesToActivate)
				{
					// The Contains check stops this being added twice when several other kinds
					// list the same name.
					if (abilitiesByName.ContainsKey(abilityName) && !abilitiesByName[abilityName].deactivators.Contains(this))
					{
						abilitiesByName[abilityName].AddDeactivator(this);
					}
				}
			}
			foreach (string abilityName in Kinds[currentAnimal].AbilitiesTypesToActivate)
			{
				if (!abilitiesByName.ContainsKey(abilityName))
				{
					continue;
				}
				// Runs after the other kinds' loop, so a name listed by both the current and
				// another kind ends up released.
				abilitiesByName[abilityName].RemoveDeactivator(this);
				// Awake is rerun after release; AbilityStart is rerun only when the object carries
				// an ActiveAbility, which first gets this ability as activator.
				abilitiesByName[abilityName].AbilityAwake();
				ActiveAbility activeAbility = abilitiesByName[abilityName].GetComponent<ActiveAbility>();
				if (activeAbility)
				{
					activeAbility.AddActivator(abilitiesByName[abilityName]);
					abilitiesByName[abilityName].AbilityStart();
				}
			}
			// Applied last, so a name in both of the current kind's lists ends up held off.
			foreach (string abilityName in Kinds[currentAnimal].AbilitiesTypesToDeactivate)
			{
				if (abilitiesByName.ContainsKey(abilityName) && !abilitiesByName[abilityName].deactivators.Contains(this))
				{
					abilitiesByName[abilityName].AddDeactivator(this);
				}
			}
			GrabAbility grab = animal.GetAbility<GrabAbility>();
			if (grab)
			{
				grab.SetHunter(Kinds[currentAnimal].isHunter, Kinds[currentAnimal].GrabType);
			}
			EatAbility eat = animal.GetAbility<EatAbility>();
			if (eat)
			{
				eat.SetHunter(Kinds[currentAnimal].isHunter);
			}
			Health health = animal.GetAbility<Health>();
			if (health)
			{
				// Health 1.5 turns maxValue 100 into 150; baseStats is scaled the same way.
				health.maxValue *= Kinds[currentAnimal].Health;
				health.baseStats *= Kinds[currentAnimal].Health;
			}
			Endurance endurance = animal.GetAbility<Endurance>();
			if (endurance)
			{
				endurance.maxValue *= Kinds[currentAnimal].Endurance;
				endurance.baseStats *= Kinds[currentAnimal].Endurance;
			}
			AttackAbility attack = animal.GetAbility<AttackAbility>();
			if (attack)
			{
				attack.damage *= Kinds[currentAnimal].Attack;
				// Scaling each level's value keeps the kind's multiplier when UpdateLevel picks
				// damage by level.
				for (int k = 0; k < attack.perLevelDamage.Length; k++)
				{
					attack.perLevelDamage[k] *= Kinds[currentAnimal].Attack;
				}
			}
			MoveAbility move = animal.GetAbility<MoveAbility>();
			if (move)
			{
				move.moveSpeed *= Kinds[currentAnimal].Speed;
				move.rotateSpeed *= Kinds[currentAnimal].Speed;
				move.maxMoveBackSpeed *= Kinds[currentAnimal].Speed;
			}
			if (Camera.main)
			{
				SmoothFollow smoothFollow = Camera.main.GetComponent<SmoothFollow>();
				if (smoothFollow)
				{
					// The follow target takes the kind's camTarget position and camRotationX
					// pitch.
					smoothFollow.target.localPosition = Kinds[SaveManager.Instance.saveCell.CURRENT_ANIMAL].camTarget;
					Vector3 euler = new Vector3(Kinds[SaveManager.Instance.saveCell.CURRENT_ANIMAL].camRotationX, 0f, 0f);
					smoothFollow.target.localRotation = Quaternion.Euler(euler);
				}
			}
		}
	}
}
