/*
 * Runs a delayed melee hit: Act sets the attack animation trigger, pauses movement for
 * animationDuration, spends endurance and starts a timer, and Update calls ActAttack once
 * attackDelay has passed. ActAttack damages opposite-side animals among the trigger's collided
 * objects by damage times damageMultiplier, raising Attack, Attacked and Kill as it goes. With
 * singeAnimalPerAttack set, it stops after the first kill. Player damage comes from perLevelDamage
 * by level, which cloud data fills linearly.
 */
using System.Collections.Generic;
using UnityEngine;

[Prefix("Атака", "Attack", PrefixAttribute.PrefixType.Show)]
[UsesAnimation("", "", UsesAnimationAttribute.MoveType.All, tag = "attack")]
public class AttackAbility : ActiveAbility
{
	public System.Action<AttackAbility, Health> Attacked;

	public System.Action<float, List<GameObject>> Attack;

	public System.Action<Animal> Kill;

	public float damage = 10f;

	public float damageMultiplier = 1f;

	public float attackDelay = 0.2f;

	public float animationDuration = 0.3f;

	public float[] perLevelDamage;

	public bool singeAnimalPerAttack = true;

	public float enduranceCost = 5f;

	/// <summary>
	/// -1 means no hit pending; otherwise it holds the time Act started.
	/// </summary>
	private float attackStartTimer = -1f;

	public PlayerTriggerCollider trigger;

	private BaseMoveAbility moveAbility;

	[HideInInspector]
	public Coroutine showEnemiesHealthCoroutine;

	private Endurance endurance;

	public override void AbilityAwake()
	{
		base.AbilityAwake();
		// Acts as its own activator, so it is available without another one.
		AddActivator(this);
	}

	public override void AbilityStart()
	{
		base.AbilityStart();
		moveAbility = GetAbility<BaseMoveAbility>();
		endurance = GetAbility<Endurance>();
	}

	protected override void Update()
	{
		base.Update();
		// Act at 10.0 with delay 0.2: the hit lands on the first Update at or after 10.2, then the
		// reset makes it fire once.
		if (attackStartTimer >= 0f && attackStartTimer + attackDelay <= Time.time)
		{
			ActAttack();
			attackStartTimer = -1f;
		}
	}

	private bool CheckEndurance()
	{
		if (endurance != null)
		{
			// Endurance 4 against cost 5 returns false; without Endurance it is always true.
			if (endurance.Value >= enduranceCost)
			{
				return true;
			}
			return false;
		}
		return true;
	}

	public override void Act()
	{
		base.Act();
		// Calling Act again before the hit restarts the timer, so only one hit lands.
		attackStartTimer = Time.time;
		animal.animators.ForEach(delegate(Animator animator)
		{
			animator.SetTrigger("attack");
		});
		moveAbility.delay = animationDuration;
		if (endurance != null)
		{
			endurance.Change(-enduranceCost);
		}
	}

	private void ActAttack()
	{
		if (Attack != null)
		{
			// Receives every collided object, including ones the loop below skips.
			Attack(damage * damageMultiplier, trigger.collidedObjects);
		}
		foreach (GameObject collidedObject in trigger.collidedObjects)
		{
			if (collidedObject == null)
			{
				continue;
			}
			Animal targetAnimal = collidedObject.GetComponent<Animal>();
			if (targetAnimal != null && animal.side != targetAnimal.side)
			{
				Health targetHealth = targetAnimal.GetAbility<Health>();
				if (targetHealth != null)
				{
					bool killed = targetHealth.ApplyDamage(this, "attacked by " + animal.name, damage * damageMultiplier, true, true);
					if (Attacked != null)
					{
						Attacked(this, targetHealth);
					}
					if (killed)
					{
						if (Kill != null)
						{
							Kill(targetAnimal);
						}
						if (singeAnimalPerAttack)
						{
							break;
						}
					}
				}
				else
				{
					Debug.Log("There is no Health on " + targetAnimal.name + ". Make sure everything is fine.", targetAnimal);
				}
			}
		}
	}

	public override void UpdateLevel()
	{
		base.UpdateLevel();
		if (playerAbility)
		{
			// level must be a valid index into perLevelDamage.
			damage = perLevelDamage[level];
		}
	}

	public override void ApplyCloudData(Animal.CloudAbilitiesData data)
	{
		for (int i = 0; i < perLevelDamage.Length; i++)
		{
			// Base 10 and bonus 2 give 10, 12, 14 and so on; the array keeps its length.
			perLevelDamage[i] = data.baseLevel + data.perLevelBonus * i;
		}
	}
}
