using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Prefix("Рост", "Grow", PrefixAttribute.PrefixType.Show)]
public class AgeAbility : CustomizeAbillity
{
	public System.Action<AgeAbility> Grew;

	public Action<AgeAbility> AgeChanged;

	public List<Age> ages;

	public Age currentAge;

	private GameObject growUpParticles;

	public override void AbilityAwake()
	{
		base.AbilityAwake();
		totalObjects = ages.Count;
	}

	/// <summary>
	/// Switches to the given age. Deactivators from the previous age are released before this age's
	/// are added, and abilities both ages deactivate are kept throughout.
	/// </summary>
	public void Set(Age age)
	{
		selected = ages.IndexOf(age);
		animal.animalTransform.localScale = Vector3.one * age.Scale;
		List<Ability> list = new List<Ability>();
		foreach (string item in age.AbilitiesTypesToDeactivate)
		{
			Type type = Type.GetType(item);
			Ability ability = animal.GetAbility(type);
			if (ability != null)
			{
				list.Add(ability);
			}
		}
		List<ActiveAbility> list2 = new List<ActiveAbility>();
		foreach (string item2 in age.AbilitiesTypesToActivate)
		{
			Type type2 = Type.GetType(item2);
			ActiveAbility activeAbility = animal.GetAbility(type2) as ActiveAbility;
			if (activeAbility != null)
			{
				list2.Add(activeAbility);
			}
		}
		if (currentAge != null)
		{
			List<Ability> list3 = new List<Ability>();
			foreach (string item3 in currentAge.AbilitiesTypesToDeactivate)
			{
				Type type3 = Type.GetType(item3);
				Ability ability2 = animal.GetAbility(type3);
				if (ability2 != null)
				{
					list3.Add(ability2);
				}
			}
			// Abilities the new age also deactivates stay in place instead of being released and
			// re-added.
			foreach (Ability item4 in list)
			{
				list3.Remove(item4);
			}
			foreach (Ability item5 in list3)
			{
				item5.RemoveDeactivator(this);
			}
		}
		foreach (Ability item6 in list)
		{
			item6.AddDeactivator(this);
		}
		ApplyStatsMultiplier(age.StatsMultiplier);
		List<CustomizeAbillity> abilities = GetAbilities<CustomizeAbillity>();
		// A unique material overrides every other customization, so those are held off while this
		// age lasts.
		if (age.UniqueMaterial != null)
		{
			foreach (CustomizeAbillity item7 in abilities)
			{
				if (item7 != this)
				{
					item7.AddDeactivator(this);
				}
			}
			List<CustomizeMaterialAbility> abilities2 = GetAbilities<CustomizeMaterialAbility>();
			int num = 0;
			if (abilities2.Count > 0)
			{
				foreach (CustomizeMaterialAbility item8 in abilities2)
				{
					num += item8.renderers.Length;
					Renderer[] renderers = item8.renderers;
					foreach (Renderer renderer in renderers)
					{
						renderer.sharedMaterial = age.UniqueMaterial;
					}
				}
			}
			// Falls back to every mesh renderer in the animal when no material ability exists or
			// none owns a renderer.
			if (abilities2.Count == 0 || num == 0)
			{
				IEnumerable<Renderer> enumerable = from o in animal.GetComponentsInChildren<Renderer>()
					where o as MeshRenderer || o as SkinnedMeshRenderer
					select o;
				foreach (Renderer item9 in enumerable)
				{
					item9.sharedMaterial = age.UniqueMaterial;
				}
			}
		}
		else
		{
			foreach (CustomizeAbillity item10 in abilities)
			{
				if (item10 != this)
				{
					item10.RemoveDeactivator(this);
					item10.SetCustom();
				}
			}
		}
		currentAge = age;
		if (AgeChanged != null)
		{
			AgeChanged(this);
		}
	}

	protected override void Set()
	{
		Age age = ages[selected];
		Set(age);
	}

	/// <summary>
	/// Advances one age and wraps to the first after the last, e.g. with 3 ages, 2 goes to 0.
	/// </summary>
	public void Grow()
	{
		selected++;
		if (selected >= totalObjects)
		{
			selected = 0;
		}
		Set();
		if (playerAbility)
		{
			Mission.Progress(TaskType.GrowUp, 1);
		}
		// The particle object is created only once; later growths reuse the existing reference.
		if (growUpParticles == null && GamePrefabs.Prefabs.childGrowUpParticles != null)
		{
			growUpParticles = UnityEngine.Object.Instantiate(GamePrefabs.Prefabs.childGrowUpParticles, animal.animalTransform.position, GamePrefabs.Prefabs.childGrowUpParticles.transform.rotation) as GameObject;
		}
		if (Grew != null)
		{
			Grew(this);
		}
	}

	/// <summary>
	/// The multiplier replaces, not stacks, on damage and max health. Move abilities that are not
	/// yet initialized are skipped.
	/// </summary>
	protected void ApplyStatsMultiplier(float multiplier)
	{
		AttackAbility ability = GetAbility<AttackAbility>();
		if (ability != null)
		{
			ability.damageMultiplier = multiplier;
		}
		List<BaseMoveAbility> abilities = GetAbilities<BaseMoveAbility>();
		foreach (BaseMoveAbility item in abilities)
		{
			if (item.initialized)
			{
				item.AddMultiplier(this, multiplier);
			}
		}
		Health ability2 = GetAbility<Health>();
		if (ability2 != null)
		{
			ability2.maxValueMultiplier = multiplier;
		}
	}
}
