using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Something to eat: a plant, a piece of meat or an animal's body. Eating fills progress from 0 to
/// 1; the last bite tells the eater and destroys the food.
/// </summary>
public class Food : MonoBehaviour
{
    public Action<Food> Destroyed;

    // Restored in total by the whole food, shared out bite by bite.
    public float healthRestore = 20f;

    public float satietyRestore = 50f;

    // How much there is to eat: EatAbility bites eatTime of it per second, so 10 lasts about 3 s.
    public float amount = 10f;

    // Compared with the size of an animal that wants to grab it.
    public float size = 1f;

    public Transform grabPosition;

    [HideInInspector]
    public float progress;

    private List<Collider> solidColliders;

    /// <summary>
    /// The food of an object if it can be eaten now: an animal's body only once it is dead.
    /// </summary>
    public static Food Check(GameObject item)
    {
        Food food = item != null ? item.GetComponent<Food>() : null;
        if (food == null || !food.enabled || food.progress >= 1f)
        {
            return null;
        }
        Animal body = item.GetComponent<Animal>();
        Health health = body != null ? body.GetAbility<Health>() : null;
        if (health != null && health.Value > 0f)
        {
            return null;
        }
        return food;
    }

    /// <summary>
    /// Takes a bite of the given amount and returns the share of the whole food it was.
    /// </summary>
    public float Eat(EatAbility eater, float bite)
    {
        if (progress >= 1f)
        {
            return 0f;
        }
        float share = Mathf.Min(bite / amount, 1f - progress);
        progress += share;
        if (progress >= 0.9999f)
        {
            progress = 1f;
            Eaten(eater);
        }
        return share;
    }

    private void Eaten(EatAbility eater)
    {
        eater.Ate(this);
        if (eater.playerAbility)
        {
            // A task for meat or plants takes the report first; otherwise it counts as any food.
            TaskType type = GetComponent<Animal>() != null ? TaskType.EatMeat : TaskType.EatPlant;
            if (!Mission.Progress(type, 1))
            {
                Mission.Progress(TaskType.Eat, 1);
            }
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// While carried the food's solid colliders become triggers, its body stops falling and
    /// physics leaves it where the mouth puts it.
    /// </summary>
    public void SetTrigger(bool isTrigger)
    {
        if (solidColliders == null)
        {
            solidColliders = new List<Collider>(GetComponentsInChildren<Collider>()).FindAll((Collider c) => !c.isTrigger);
        }
        foreach (Collider collider in solidColliders)
        {
            collider.isTrigger = isTrigger;
        }
        Rigidbody body = GetComponentInChildren<Rigidbody>();
        if (body != null)
        {
            body.isKinematic = isTrigger;
            body.velocity = Vector3.zero;
        }
        Animal animal = GetComponent<Animal>();
        if (animal != null)
        {
            animal.useGravity = !isTrigger;
            animal.gravity = Vector3.zero;
        }
    }

    private void OnDestroy()
    {
        if (Destroyed != null)
        {
            Destroyed(this);
        }
    }
}
