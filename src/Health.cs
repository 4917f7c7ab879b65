using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The animal's health. At zero the animal dies: Death is raised, the death animation plays, its
/// other abilities stop (stats and looks stay), and a body that is food rots away unless eaten
/// and is offered again to the triggers it lies in, so it can be eaten or grabbed there. A kill
/// by the player counts for missions and records.
/// </summary>
[Prefix("Здоровье", "Health", PrefixAttribute.PrefixType.Show)]
public class Health : Stat
{
    public Action<Object, Health, string> Damaged;

    public Action<Health, string> Death;

    // Seconds an uneaten body that is food lies before it goes (eating it restarts the count).
    public float bodyLifeTime = 60f;

    private float multiplier = 1f;

    private float pendingDamage;

    private Object pendingSource;

    private string pendingMessage;

    private bool pendingEvents;

    /// <summary>
    /// Replaces, not stacks, the factor on the maximum (the age's stats multiplier).
    /// </summary>
    public float maxValueMultiplier
    {
        get
        {
            return multiplier;
        }
        set
        {
            multiplier = value;
            UpdateMax();
        }
    }

    protected override float Multiplier
    {
        get
        {
            return multiplier;
        }
    }

    public override void Act()
    {
        // The dead do not regenerate.
        if (Value > 0f)
        {
            base.Act();
        }
        if (pendingDamage > 0f)
        {
            float damage = pendingDamage;
            pendingDamage = 0f;
            ApplyDamage(pendingSource, pendingMessage, damage, true, pendingEvents);
        }
    }

    /// <summary>
    /// Damage that is not immediate is gathered and dealt at the next refresh. Damaged is raised
    /// only withEvents; Death always. Returns whether this damage killed the animal.
    /// </summary>
    public bool ApplyDamage(Object source, string message, float damage, bool immediately = false, bool withEvents = false)
    {
        if (Value <= 0f)
        {
            return false;
        }
        if (!immediately)
        {
            pendingDamage += damage;
            pendingSource = source;
            pendingMessage = message;
            pendingEvents |= withEvents;
            return false;
        }
        Value -= damage;
        if (withEvents && Damaged != null)
        {
            Damaged(source, this, message);
        }
        if (Value > 0f)
        {
            return false;
        }
        Die(source, message);
        return true;
    }

    private void Die(Object source, string message)
    {
        pendingDamage = 0f;
        animal.animators.ForEach(delegate(Animator animator)
        {
            animator.SetBool("dead", true);
            animator.SetTrigger("die");
        });
        foreach (Ability ability in animal.abilities)
        {
            if (!(ability is Stat) && !(ability is CustomizeAbillity))
            {
                ability.AddDeactivator(this);
            }
        }
        Ability killer = source as Ability;
        if (killer != null && killer.playerAbility && !playerAbility)
        {
            if (GetAbility<BossAbility>() != null)
            {
                Mission.Progress(TaskType.KillBoss, 1);
            }
            else
            {
                Mission.Progress(animal.side == Animal.Side.Enemie ? TaskType.KillPredator : TaskType.KillPeacefulAnimal, 1);
            }
            if (RecordsCounter.Instance != null)
            {
                RecordsCounter.Instance.killedAnimals++;
            }
        }
        if (Death != null)
        {
            Death(this, message);
        }
        GameObject body = animal.gameObject;
        if (body.GetComponent<Food>() != null)
        {
            DestroyManager.Add(body, bodyLifeTime);
        }
        foreach (PlayerTriggerCollider trigger in FindObjectsOfType<PlayerTriggerCollider>())
        {
            if (trigger.collidedObjects.Contains(body))
            {
                foreach (IItemChecker checker in new List<IItemChecker>(trigger.itemCheckers))
                {
                    checker.CheckItem(body);
                }
            }
        }
    }
}
