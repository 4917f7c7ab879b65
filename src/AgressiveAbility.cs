/*
 * Makes a bot chase the player once the player comes within agressiveRadius, and give up once the
 * player is more than letItGoRadius from where the chase began. While chasing it registers with
 * the trigger collider, which reports nearby objects through CheckItem and UncheckItem. With any
 * living opposite-side animal tracked, it halts movement and attacks on each Act. Damage from
 * another ability while active sends the path finder after that ability's animal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Prefix("Агрессивный", "Agressive", PrefixAttribute.PrefixType.Show)]
[RequiredAbility(new Type[] { typeof(PeacefulAbility), typeof(PathFindAbility), typeof(AttackAbility) })]
[TargetRefresh(refreshType = RefreshMask.UpdateOrTimer, preferredRefresh = PassiveAbility.RefreshType.TimedDelay, refreshMin = 0.5f, refreshMax = 5f, refreshTime = 2f)]
public class AgressiveAbility : PassiveAbility, IItemChecker
{
	public PlayerTriggerCollider triggerCollider;

	public float agressiveRadius = 20f;

	public float letItGoRadius = 30f;

	// Cached in AbilityStart so Act can compare squared distances: 20 becomes 400.
	private float agressiveRadiusSquared;

	private float letItGoRadiusSquared;

	private Transform player;

	private PeacefulAbility peaceful;

	private PathFindAbility pathFinder;

	private AttackAbility attackAbility;

	private Health health;

	private List<MoveAbility> moves;

	public bool activated;

	// The let-go distance is measured from this point, not from the bot's current position.
	private Vector3 agressiveStartPos;

	private List<Animal> otherAnimals;

	public override void AbilityStart()
	{
		base.AbilityStart();
		agressiveRadiusSquared = agressiveRadius * agressiveRadius;
		letItGoRadiusSquared = letItGoRadius * letItGoRadius;
		otherAnimals = new List<Animal>();
		player = Player.Instance.transform;
		peaceful = GetAbility<PeacefulAbility>();
		pathFinder = GetAbility<PathFindAbility>();
		attackAbility = GetAbility<AttackAbility>();
		moves = GetAbilities<MoveAbility>();
		health = GetAbility<Health>();
		if (health != null)
		{
			health.Damaged += OnDamaged;
		}
		// Makes the path finder turn the bot to face its target.
		pathFinder.needToLookAtTarget = true;
	}

	private void OnDamaged(UnityEngine.Object source, Health health, string message)
	{
		if (active)
		{
			// Damage from sources that are not Ability components leaves the target unchanged.
			Ability ability = source as Ability;
			if (ability != null)
			{
				pathFinder.SetTarget(this, ability.animal.animalTransform);
			}
		}
	}

	public override void Act()
	{
		base.Act();
		if (!activated)
		{
			// Player 19 units away: 361 < 400, so the chase starts.
			if ((animal.animalTransform.position - player.position).sqrMagnitude < agressiveRadiusSquared)
			{
				activated = true;
				agressiveStartPos = animal.animalTransform.position;
				if (peaceful != null)
				{
					// Held off for the whole chase and released on let-go.
					peaceful.AddDeactivator(this);
				}
				pathFinder.SetTarget(this, player);
				triggerCollider.itemCheckers.Add(this);
			}
		}
		else
		{
			if ((agressiveStartPos - player.position).sqrMagnitude > letItGoRadiusSquared)
			{
				activated = false;
				if (peaceful != null)
				{
					peaceful.RemoveDeactivator(this);
				}
				// Targeting its own transform ends the pursuit.
				pathFinder.SetTarget(this, animal.animalTransform);
				triggerCollider.itemCheckers.Remove(this);
			}
		}
		// Movement is held so the bot attacks in place; in every other case the holds are
		// released.
		if (activated && otherAnimals.Count > 0)
		{
			moves.ForEach(delegate(MoveAbility move)
			{
				move.AddDeactivator(this);
			});
			attackAbility.Act();
		}
		else
		{
			moves.ForEach(delegate(MoveAbility move)
			{
				move.RemoveDeactivator(this);
			});
		}
		// Overrides whatever CheckItem or UncheckItem set, so targetReached follows only whether
		// any adversary is tracked.
		pathFinder.targetReached = otherAnimals.Count > 0;
	}

	private void RecheckAnimals(Health health, string source)
	{
		// Runs on a tracked animal's death and drops every entry that is destroyed or has no
		// health left.
		otherAnimals.RemoveAll((Animal o) => o == null || o.GetAbility<Health>().Value <= 0f);
	}

	public void CheckItem(GameObject item)
	{
		if (item.transform == pathFinder.target)
		{
			pathFinder.targetReached = true;
		}
		Animal itemAnimal = item.GetComponent<Animal>();
		// Only opposite-side animals are taken, each once and only while alive; the Death
		// subscription is undone in UncheckItem.
		if (itemAnimal != null && itemAnimal.side != animal.side && !otherAnimals.Contains(itemAnimal))
		{
			Health itemHealth = itemAnimal.GetAbility<Health>();
			if (itemHealth != null && itemHealth.Value > 0f)
			{
				otherAnimals.Add(itemAnimal);
				itemHealth.Death += RecheckAnimals;
			}
		}
	}

	public void UncheckItem(GameObject item)
	{
		if (item.transform == pathFinder.target)
		{
			pathFinder.targetReached = false;
		}
		Animal itemAnimal = item.GetComponent<Animal>();
		// Unsubscribes only when the animal was listed, so subscriptions and removals stay paired.
		if (itemAnimal != null && otherAnimals.Remove(itemAnimal))
		{
			itemAnimal.GetAbility<Health>().Death -= RecheckAnimals;
		}
	}
}
