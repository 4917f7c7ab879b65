/*
 * Turns a bot into a follower of a leader animal. SetAlly removes it from bot management, sets its
 * side to Ally, targets the leader and registers with the trigger collider; DeleteAlly reverses
 * those steps with a chosen side. On each Act while allied it attacks if activated aggressive
 * animals are tracked, otherwise it sphere-casts around itself for aggressors and retargets. Its
 * death removes it from the leader's GetAllysAbility list.
 */
using System;
using System.Collections.Generic;
using GameCore;
using UnityEngine;

[Prefix("Союзник", "Ally", PrefixAttribute.PrefixType.Show)]
[RequiredAbility(new Type[] { typeof(PeacefulAbility), typeof(PathFindAbility), typeof(AttackAbility) })]
[TargetRefresh(refreshType = RefreshMask.Timer, refreshMin = 0.2f, refreshMax = 5f, refreshTime = 2f)]
public class AllyAbility : PassiveAbility, IItemChecker
{
	public Action<AllyAbility> BecameAlly;

	public PlayerTriggerCollider triggerCollider;

	// Leader farther than this clears all tracked enemies, e.g. 35 > 30.
	public float maxPlayerDistance = 30f;

	public bool isAlly;

	public bool iFuckedWithYou;

	// Radius and sweep distance of the search for aggressors in Act.
	public float allyDefenseRadius;

	public LayerMask allyDefenseMask;

	private PathFindAbility pathFindAbility;

	private PeacefulAbility peacefulAbility;

	private AttackAbility attackAbility;

	private Health health;

	private Animal ally;

	private List<AgressiveAbility> enemies;

	public override void AbilityAwake()
	{
		base.AbilityAwake();
		enemies = new List<AgressiveAbility>();
		pathFindAbility = GetAbility<PathFindAbility>();
		peacefulAbility = GetAbility<PeacefulAbility>();
		attackAbility = GetAbility<AttackAbility>();
		health = GetAbility<Health>();
	}

	private void OnDeath(Health health, string source)
	{
		// Only for the player as leader in IsAngryAnimal mode, matching the condition under which
		// SetAlly counts records.
		if (ally == Player.Instance && GameManager.Instance.IsAngryAnimal)
		{
			SizeOfPackAbility ability = ally.GetAbility<SizeOfPackAbility>();
			if (ability != null)
			{
				// Lowers the player's pack spawned count by one for this ally.
				ability.spawned--;
			}
		}
		if (ally != null)
		{
			// Unsubscribes so a later death can't run this twice.
			health.Death -= OnDeath;
			ally.GetAbility<GetAllysAbility>().allies.Remove(this);
		}
	}

	public override void Act()
	{
		base.Act();
		if (!isAlly)
		{
			return;
		}
		if (pathFindAbility.target == null)
		{
			// A lost target falls back to the leader.
			pathFindAbility.SetTarget(this, ally.transform);
		}
		if (enemies.Count > 0)
		{
			if (Vector3.Distance(ally.transform.position, base.transform.position) > maxPlayerDistance)
			{
				enemies.Clear();
			}
			// Dead enemies are purged before deciding whether to attack.
			enemies.RemoveAll((AgressiveAbility o) => o.GetAbility<Health>().Value <= 0f);
			if (enemies.Count > 0)
			{
				attackAbility.Act();
			}
		}
		else
		{
			Animal targetAnimal = pathFindAbility.target.GetComponent<Animal>();
			Health targetHealth = (targetAnimal != null) ? targetAnimal.GetAbility<Health>() : null;
			// Retargets only when following the leader or when the current target's health is
			// exactly 0.
			if (pathFindAbility.target == ally.transform || (targetAnimal != null && targetHealth.Value == 0f))
			{
				bool allyInSphere = false;
				// Sweeps a sphere of allyDefenseRadius upward by the same distance, hitting only
				// layers in allyDefenseMask.
				RaycastHit[] hits = Physics.SphereCastAll(animal.animalTransform.position, allyDefenseRadius, Vector3.up, allyDefenseRadius, allyDefenseMask);
				foreach (RaycastHit raycastHit in hits)
				{
					Animal hitAnimal = raycastHit.collider.GetComponent<Animal>();
					if (hitAnimal != null)
					{
						AgressiveAbility ability = hitAnimal.GetAbility<AgressiveAbility>();
						Health hitHealth = hitAnimal.GetAbility<Health>();
						// Only living threats are taken, as in CheckItem.
						if (ability != null && ability.activated && hitHealth != null && hitHealth.Value > 0f)
						{
							// Later hits overwrite earlier ones, so the last qualifying aggressor
							// becomes the target.
							pathFindAbility.SetTarget(this, hitAnimal.transform);
						}
						else if (hitAnimal == ally)
						{
							allyInSphere = true;
						}
					}
				}
				if (!allyInSphere)
				{
					// Without the leader in the sphere, the bot returns to the leader, replacing
					// any aggressor chosen in the loop.
					pathFindAbility.SetTarget(this, ally.transform);
				}
			}
		}
	}

	public void CheckItem(GameObject item)
	{
		if (pathFindAbility.target == item.transform)
		{
			pathFindAbility.targetReached = true;
		}
		Animal itemAnimal = item.GetComponent<Animal>();
		if (itemAnimal != null)
		{
			AgressiveAbility ability = itemAnimal.GetAbility<AgressiveAbility>();
			Health itemHealth = itemAnimal.GetAbility<Health>();
			if (ability != null && ability.activated && itemHealth != null && itemHealth.Value > 0f)
			{
				// No duplicate check: an enemy reported twice is listed twice, and each
				// UncheckItem removes one entry.
				enemies.Add(ability);
			}
		}
	}

	public void UncheckItem(GameObject item)
	{
		if (pathFindAbility.target == item.transform)
		{
			pathFindAbility.targetReached = false;
		}
		Animal itemAnimal = item.GetComponent<Animal>();
		if (itemAnimal != null)
		{
			AgressiveAbility ability = itemAnimal.GetAbility<AgressiveAbility>();
			if (ability != null)
			{
				enemies.Remove(ability);
			}
		}
	}

	// Removes this animal from bot management and puts it on the Ally side, as DeleteAlly sets its
	// side back.
	public void SetAlly(Animal animal)
	{
		BotManager.Instance.RemoveBot(this.animal as Bot);
		if (pathFindAbility != null)
		{
			pathFindAbility.SetTagAvailability("home", true);
		}
		if (peacefulAbility != null)
		{
			peacefulAbility.AddDeactivator(this);
		}
		isAlly = true;
		ally = animal;
		this.animal.side = Animal.Side.Ally;
		pathFindAbility.SetTarget(this, ally.transform);
		triggerCollider.itemCheckers.Add(this);
		// Records are counted only when the leader is the player in IsAngryAnimal mode.
		if (ally == Player.Instance && GameManager.Instance.IsAngryAnimal)
		{
			RecordsCounter.Instance.allies++;
			RecordsCounter.Instance.spawnedAnimals++;
		}
		if (BecameAlly != null)
		{
			BecameAlly(this);
		}
		// Paired with the unsubscriptions in OnDeath and DeleteAlly.
		health.Death += OnDeath;
	}

	public void DeleteAlly(Animal.Side newSide)
	{
		if (peacefulAbility != null)
		{
			peacefulAbility.RemoveDeactivator(this);
		}
		triggerCollider.itemCheckers.Remove(this);
		// Reads the leader, so DeleteAlly expects an earlier SetAlly.
		ally.GetAbility<GetAllysAbility>().allies.Remove(this);
		isAlly = false;
		ally = null;
		animal.side = newSide;
		health.Death -= OnDeath;
	}
}
