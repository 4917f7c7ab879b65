/*
 * Breeds this animal with a female of its group that stands in the trigger. The ability registers
 * as the trigger's item checker, so CheckItem turns each eligible group female into an activator,
 * and a female not yet in the group is watched until she joins. Act takes the latest such female,
 * marks her, builds a home at her position and spawns childsCount young of her prefab there. Each
 * child is tied to her, to this animal's ParentAbility and to the home. Done is raised after each
 * brood, even one where no child survived.
 */
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// With a female of the group near, that has not had children yet, makes a home beside her and
/// a brood of her kind in it.
/// </summary>
[Prefix("Потомство", "Make child", PrefixAttribute.PrefixType.Show)]
[RequiredAbility(typeof(ParentAbility), typeof(GetAllysAbility))]
public class MakeChildAbility : ActiveAbility, IItemChecker
{
    public Action Done;

    public PlayerTriggerCollider trigger;

    public int childsCount = 2;

    private ParentAbility parentAbility;

    private GetAllysAbility group;

    public override void AbilityStart()
    {
        base.AbilityStart();
        parentAbility = GetAbility<ParentAbility>();
        group = GetAbility<GetAllysAbility>();
        // trigger must be assigned before start, or this throws; from here on the trigger calls
        // CheckItem and UncheckItem.
        trigger.itemCheckers.Add(this);
    }

    public override void Act()
    {
        base.Act();
        // Activators can hold other objects, so only AllyAbility ones count, and the most recently
        // added wins.
        AllyAbility female = activators.LastOrDefault((Object a) => a is AllyAbility) as AllyAbility;
        // One brood at a time.
        if (female == null || parentAbility.childs.Count > 0)
        {
            return;
        }
        // Marking her makes CheckItem reject her from now on, so she is never picked for a second
        // brood.
        female.iFuckedWithYou = true;
        RemoveActivator(female);
        group.SaveAllies();
        Home home = MakeHome(female.animal.animalTransform.position);
        // Clone names are stripped to match a prefab: "Deer(Clone)" finds the ally prefab "Deer";
        // with no match a random ally prefab is used.
        Animal prefab = GamePrefabs.Prefabs.allies.FirstOrDefault((Animal a) => a.name.Equals(female.animal.name.Replace("(Clone)", string.Empty)));
        if (prefab == null)
        {
            prefab = GamePrefabs.Prefabs.allies.RandomItem();
        }
        for (int i = 0; i < childsCount; i++)
        {
            Animal child = Instantiate(prefab, home.spawnObjectsTarget.position.RandomizeXZ(0.5f, 1.5f), home.spawnObjectsTarget.rotation);
            ChildAbility childAbility = child.GetAbility<ChildAbility>();
            // A prefab without ChildAbility yields no child, so the brood can be smaller than
            // childsCount.
            if (childAbility == null)
            {
                Destroy(child.gameObject);
                continue;
            }
            childAbility.parentFemale = female.animal;
            childAbility.parent = parentAbility;
            childAbility.home = home;
            AgeAbility age = child.GetAbility<AgeAbility>();
            if (age != null)
            {
                age.selected = 0;
            }
            // A non-empty list blocks further broods until ParentAbility.GrowChilds clears it.
            parentAbility.childs.Add(childAbility);
        }
        if (Done != null)
        {
            Done();
        }
    }

    // The home is the kind's home prefab, or a bare point when the kind has none.
    private Home MakeHome(Vector3 position)
    {
        KindAbility kind = GetAbility<KindAbility>();
        // The kind list is indexed by the saved CURRENT_ANIMAL; with no KindAbility or SaveManager
        // the home is a bare object.
        GameObject prefab = kind != null && SaveManager.Instance != null ? kind.Kinds[SaveManager.Instance.saveCell.CURRENT_ANIMAL].homePrefab : null;
        GameObject home = prefab != null ? Instantiate(prefab, position, prefab.transform.rotation) : new GameObject("Home");
        // Set again because a new GameObject starts at the world origin.
        home.transform.position = position;
        Home existingHome = home.GetComponent<Home>();
        // A Home added here sets its spawn target to its own transform in Awake.
        return existingHome != null ? existingHome : home.AddComponent<Home>();
    }

    public void CheckItem(GameObject item)
    {
        Animal other = item.GetComponent<Animal>();
        AllyAbility female = other != null ? other.GetAbility<AllyAbility>() : null;
        ChildAbility child = other != null ? other.GetAbility<ChildAbility>() : null;
        // She must be an ally, unmarked, and not a child still bound to a parent.
        if (female != null && !female.iFuckedWithYou && (child == null || child.parent == null))
        {
            if (group.allies.Contains(female))
            {
                AddActivator(female);
            }
            else
            {
                // A stray recruited while in reach enters no more, so it is taken as it joins.
                female.BecameAlly -= OnJoined;
                // Removing first keeps a single subscription when she enters several times before
                // joining.
                female.BecameAlly += OnJoined;
            }
        }
    }

    private void OnJoined(AllyAbility female)
    {
        female.BecameAlly -= OnJoined;
        // She counts only if she is still inside the trigger when she joins.
        if (trigger.collidedObjects.Contains(female.animal.gameObject))
        {
            AddActivator(female);
        }
    }

    public void UncheckItem(GameObject item)
    {
        Animal other = item.GetComponent<Animal>();
        if (other != null)
        {
            RemoveActivator(other.GetAbility<AllyAbility>());
        }
    }
}
