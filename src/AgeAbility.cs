/*
 * Cycles an animal through a list of ages, each of which sets the body scale, switches named
 * abilities off, scales attack, movement and health, and may swap in one shared material. Grow
 * advances the selected index with wrap-around and calls the parameterless Set, which forwards to
 * Set(Age). Set(Age) compares the new age's deactivation list with currentAge's, so only abilities
 * that drop off the list lose this deactivator. currentAge is written only after every change, so
 * it still names the previous age while that comparison runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Prefix("Рост", "Grow", PrefixAttribute.PrefixType.Show)]
public class AgeAbility : CustomizeAbillity
{
	/// <summary>
	/// Raised only at the end of Grow, after Set has applied the new age and any particles have
	/// spawned.
	/// </summary>
	public System.Action<AgeAbility> Grew;

	/// <summary>
	/// Raised by every Set(Age), including direct calls, after currentAge already holds the new
	/// age.
	/// </summary>
	public Action<AgeAbility> AgeChanged;

	public List<Age> ages;

	/// <summary>
	/// Null until the first Set(Age); in that case no earlier deactivators are removed.
	/// </summary>
	public Age currentAge;

	/// <summary>
	/// Created at most once, on the first Grow that finds the prefab; later Grows see a non-null
	/// field and spawn nothing.
	/// </summary>
	private GameObject growUpParticles;

	public override void AbilityAwake()
	{
		base.AbilityAwake();
		// Grow wraps at this count, so it matches the ages list as it stands at awake.
		totalObjects = ages.Count;
	}

	public void Set(Age age)
	{
		// Keeps selected in step so Grow continues from this age; an age missing from ages gives
		// -1, from which the next Grow moves to index 0.
		selected = ages.IndexOf(age);
		// Replaces the scale rather than multiplying it: Scale 0.5 gives (0.5, 0.5, 0.5).
		animal.animalTransform.localScale = Vector3.one * age.Scale;
		List<Ability> newDeactivated = new List<Ability>();
		// Each stored type name is resolved at runtime; entries whose lookup yields null are
		// skipped.
		foreach (string typeName in age.AbilitiesTypesToDeactivate)
		{
			Ability ability = animal.GetAbility(Type.GetType(typeName));
			if (ability != null)
			{
				newDeactivated.Add(ability);
			}
		}
		List<ActiveAbility> newActivated = new List<ActiveAbility>();
		foreach (string typeName in age.AbilitiesTypesToActivate)
		{
			ActiveAbility activeAbility = animal.GetAbility(Type.GetType(typeName)) as ActiveAbility;
			if (activeAbility != null)
			{
				newActivated.Add(activeAbility);
			}
		}
		// Old list {A, B} and new list {B, C}: only A loses this deactivator here, while B and C
		// are passed to AddDeactivator below.
		if (currentAge != null)
		{
			List<Ability> oldDeactivated = new List<Ability>();
			foreach (string typeName in currentAge.AbilitiesTypesToDeactivate)
			{
				Ability ability = animal.GetAbility(Type.GetType(typeName));
				if (ability != null)
				{
					oldDeactivated.Add(ability);
				}
			}
			foreach (Ability ability in newDeactivated)
			{
				oldDeactivated.Remove(ability);
			}
			foreach (Ability ability in oldDeactivated)
			{
				ability.RemoveDeactivator(this);
			}
		}
		foreach (Ability ability in newDeactivated)
		{
			ability.AddDeactivator(this);
		}
		// Attack and health take the multiplier by assignment, not accumulation; movement gets it
		// through AddMultiplier keyed by this ability.
		ApplyStatsMultiplier(age.StatsMultiplier);
		List<CustomizeAbillity> abilities = GetAbilities<CustomizeAbillity>();
		// With a unique material, every other customize ability is held off so it can't reapply
		// its own look; without one, they are released and told to reapply through SetCustom.
		if (age.UniqueMaterial != null)
		{
			foreach (CustomizeAbillity customize in abilities)
			{
				if (customize != this)
				{
					customize.AddDeactivator(this);
				}
			}
			List<CustomizeMaterialAbility> materialAbilities = GetAbilities<CustomizeMaterialAbility>();
			// Counting renderers lets the fallback below run when material abilities exist but
			// hold none.
			int rendererCount = 0;
			if (materialAbilities.Count > 0)
			{
				foreach (CustomizeMaterialAbility materialAbility in materialAbilities)
				{
					rendererCount += materialAbility.renderers.Length;
					foreach (Renderer renderer in materialAbility.renderers)
					{
						renderer.sharedMaterial = age.UniqueMaterial;
					}
				}
			}
			if (materialAbilities.Count == 0 || rendererCount == 0)
			{
				// The where clause relies on Unity's bool conversion of the cast, so only
				// MeshRenderer and SkinnedMeshRenderer pass.
				IEnumerable<Renderer> meshRenderers = from o in animal.GetComponentsInChildren<Renderer>()
					where o as MeshRenderer || o as SkinnedMeshRenderer
					select o;
				foreach (Renderer renderer in meshRenderers)
				{
					renderer.sharedMaterial = age.UniqueMaterial;
				}
			}
		}
		else
		{
			foreach (CustomizeAbillity customize in abilities)
			{
				if (customize != this)
				{
					customize.RemoveDeactivator(this);
					customize.SetCustom();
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
		// selected must index ages; Grow keeps it below totalObjects.
		Set(ages[selected]);
	}

	public void Grow()
	{
		selected++;
		// With 3 ages, selected 2 becomes 3, which reaches totalObjects, so it wraps to 0.
		if (selected >= totalObjects)
		{
			selected = 0;
		}
		Set();
		if (playerAbility)
		{
			Mission.Progress(TaskType.GrowUp, 1);
		}
		if (growUpParticles == null && GamePrefabs.Prefabs.childGrowUpParticles != null)
		{
			growUpParticles = UnityEngine.Object.Instantiate(GamePrefabs.Prefabs.childGrowUpParticles, animal.animalTransform.position, GamePrefabs.Prefabs.childGrowUpParticles.transform.rotation);
		}
		if (Grew != null)
		{
			Grew(this);
		}
	}

	/// <summary>
	/// Move abilities not yet initialized are skipped and get no multiplier from this call.
	/// </summary>
	protected void ApplyStatsMultiplier(float multiplier)
	{
		AttackAbility ability = GetAbility<AttackAbility>();
		if (ability != null)
		{
			ability.damageMultiplier = multiplier;
		}
		foreach (BaseMoveAbility moveAbility in GetAbilities<BaseMoveAbility>())
		{
			if (moveAbility.initialized)
			{
				moveAbility.AddMultiplier(this, multiplier);
			}
		}
		Health health = GetAbility<Health>();
		if (health != null)
		{
			health.maxValueMultiplier = multiplier;
		}
	}
}
