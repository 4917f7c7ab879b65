using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// One ability of an Animal, on its own child object. The animal wakes and starts it; from its
/// start on it is active while nothing holds it off, and OnActivate/OnDeactivate follow each change.
/// </summary>
public abstract class Ability : MonoBehaviour
{
    [HideInInspector]
    public Animal animal;

    // Its name in the balance sheets, the kinds' lists and the saves; compared in upper case.
    public string cloudName = string.Empty;

    public int level;

    [NonSerialized]
    public bool active;

    // Objects that ask for the ability (active abilities need one) and objects that hold it off.
    [NonSerialized]
    public List<Object> activators = new List<Object>();

    [NonSerialized]
    public List<Object> deactivators = new List<Object>();

    private Action levelUpdated;

    private bool abilityStarted;

    // The state OnActivate/OnDeactivate last told of; an ability may set active itself in between.
    private bool announced;

    public bool playerAbility
    {
        get
        {
            return animal != null && animal == Player.Instance;
        }
    }

    public virtual void AbilityAwake()
    {
    }

    /// <summary>
    /// The state is first worked out here, so OnActivate runs after the ability's own setup.
    /// </summary>
    public virtual void AbilityStart()
    {
        abilityStarted = true;
        UpdateState();
    }

    public virtual void Act()
    {
    }

    /// <summary>
    /// Abilities without balance values keep their settings.
    /// </summary>
    public virtual void ApplyCloudData(Animal.CloudAbilitiesData data)
    {
    }

    public virtual void UpdateLevel()
    {
        if (levelUpdated != null)
        {
            levelUpdated();
        }
    }

    /// <summary>
    /// This ability's UpdateLevel runs after every level update of the other one.
    /// </summary>
    protected void SubscribeForLevelUpdate(Ability other)
    {
        other.levelUpdated -= UpdateLevel;
        other.levelUpdated += UpdateLevel;
    }

    public void AddActivator(Object source)
    {
        if (!activators.Contains(source))
        {
            activators.Add(source);
            UpdateState();
        }
    }

    public bool RemoveActivator(Object source)
    {
        bool removed = activators.Remove(source);
        if (removed)
        {
            UpdateState();
        }
        return removed;
    }

    public void AddDeactivator(Object source)
    {
        if (!deactivators.Contains(source))
        {
            deactivators.Add(source);
            UpdateState();
        }
    }

    public bool RemoveDeactivator(Object source)
    {
        bool removed = deactivators.Remove(source);
        if (removed)
        {
            UpdateState();
        }
        return removed;
    }

    protected virtual void CheckState()
    {
        active = deactivators.Count == 0;
    }

    /// <summary>
    /// Does nothing before the start. Destroyed activators and deactivators are dropped first.
    /// </summary>
    protected virtual void UpdateState()
    {
        if (!abilityStarted)
        {
            return;
        }
        activators.RemoveAll(o => o == null);
        deactivators.RemoveAll(o => o == null);
        FollowCheck();
    }

    /// <summary>
    /// Works the state out and calls OnActivate or OnDeactivate when it differs from the last one
    /// told of.
    /// </summary>
    protected void FollowCheck()
    {
        if (!abilityStarted)
        {
            return;
        }
        CheckState();
        if (active != announced)
        {
            announced = active;
            if (active)
            {
                OnActivate();
            }
            else
            {
                OnDeactivate();
            }
        }
    }

    protected virtual void OnActivate()
    {
    }

    protected virtual void OnDeactivate()
    {
    }

    public T GetAbility<T>() where T : Ability
    {
        return animal.GetAbility<T>();
    }

    public List<T> GetAbilities<T>() where T : Ability
    {
        return animal.GetAbilities<T>();
    }

    #region Events the animal forwards to its collisionCheckers

    public virtual void AnimalOnControllerColliderHit(ControllerColliderHit hit)
    {
    }

    public virtual void AnimalOnCollisionEnter(Collision col)
    {
    }

    public virtual void AnimalOnCollisionStay(Collision col)
    {
    }

    public virtual void AnimalOnCollisionExit(Collision col)
    {
    }

    public virtual void AnimalOnTriggerEnter(Collider col)
    {
    }

    public virtual void AnimalOnTriggerStay(Collider col)
    {
    }

    public virtual void AnimalOnTriggerExit(Collider col)
    {
    }

    #endregion
}
