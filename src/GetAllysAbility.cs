/*
 * Gathers same-side animals into the player's group and stores that group in PlayerPrefs, under
 * keys kept per current animal. The trigger collider reports nearby animals through CheckItem and
 * UncheckItem, and candidates are kept as activators. Act picks one of them at random, and AddAlly
 * binds it to the player, subscribes to its death and saves the whole list. On start, the saved
 * allies are instantiated near the player, given back their customizations and bound the same way.
 * A death removes the ally from the list and rewrites the save.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using GameCore;

[Prefix("Группа", "Group")]
public class GetAllysAbility : ActiveAbility, IItemChecker
{
    public PlayerTriggerCollider triggerCollider;
    public List<AllyAbility> allies;
    [SerializeField, ColorBackground(ColorBackground.ColorType.DebugOnly)] List<AllyAbility> inTriggerAllies;

    MakeChildAbility makeChildAbility;
    public int alliesPerLevel = 1;

    private static int CurrentAnimal
    {
        get
        {
            return SaveManager.Instance ? SaveManager.Instance.saveCell.CURRENT_ANIMAL : 0;
        }
    }

    public override void AbilityStart()
    {
        base.AbilityStart();
        inTriggerAllies = new List<AllyAbility>();
        allies = new List<AllyAbility>();
        triggerCollider.itemCheckers.Add(this);
        makeChildAbility = GetAbility<MakeChildAbility>();

        // If this ability is listed among its own activators, it is taken out, so the activator
        // list holds only candidates registered by CheckItem.
        if(this.activators.Contains(this))
        {
            RemoveActivator(this);
        }

        LoadAllies();
    }

    void LoadAllies()
    {
        // The keys have the current animal index appended (0 without a SaveManager), so each
        // animal keeps its own group.
        int alliesCount = PlayerPrefs.GetInt("alliesCount"+ CurrentAnimal);
        for (int i = 0; i < alliesCount; i++)
        {
            LoadAlly(i);
        }
    }
    void LoadAlly(int i)
    {
        string allyName = PlayerPrefs.GetString("ally_" + i + "_name" + CurrentAnimal);
        

        // An unknown or missing saved name still yields an ally, because InstantiateAlly falls
        // back to a random ally prefab.
        var allyAnimal = InstantiateAlly(allyName);

        AllyAbility ally = allyAnimal.GetAbility<AllyAbility>();

        // The flag is stored as an int. Nonzero means the ally can still make a child, so
        // iFuckedWithYou is set to the inverse, matching how SaveAlly writes it.
        bool canMakeChild = PlayerPrefs.GetInt("ally_" + i + "_canMakeChild" + CurrentAnimal) != 0;
        ally.iFuckedWithYou = !canMakeChild;

        LoadCustomizes(i, allyAnimal);
        
        // Loaded allies skip AddAlly, so they raise no mission progress and trigger no save while
        // loading.
        ally.SetAlly(animal);

        allies.Add(ally);
        Health allyHealth = ally.GetAbility<Health>();
        if (allyHealth != null)
        {
            allyHealth.Death += OnAllyDies;
        }
    }

    private Animal InstantiateAlly(string allyName)
    {
        // The match is by exact prefab name, which works because SaveAlly strips "(Clone)" from
        // instance names.
        Animal prefab = GamePrefabs.Prefabs.allies.FirstOrDefault((b) => b.name.Equals(allyName));
        if (prefab == null)
        {
            prefab = GamePrefabs.Prefabs.allies.RandomItem();
        }
        // The ally spawns at the player's position passed through RandomizeXZ(4,6), facing the
        // player's rotation.
        return UnityEngine.Object.Instantiate(prefab, animal.animalTransform.position.RandomizeXZ(4,6), animal.animalTransform.rotation);
    }

    private static void LoadCustomizes(int i, Animal allyAnimal)
    {
        foreach (var customize in allyAnimal.GetAbilities<CustomizeAbillity>())
        {
            // Customizations with no stored key get -1.
            customize.selected = PlayerPrefs.GetInt("ally_" + i + "_customize_" + customize.name + CurrentAnimal, -1);
        }
    }

    public void SaveAllies()
    {
        // The count is written first, because LoadAllies reads only that many indexed entries.
        PlayerPrefs.SetInt("alliesCount" + CurrentAnimal, allies.Count);
        for (int i = 0; i < allies.Count; i++) 
        {
            SaveAlly(i);
        }
    }

    private void SaveAlly(int i)
    {
        PlayerPrefs.SetString("ally_" + i + "_name" + CurrentAnimal, allies[i].animal.name.Replace("(Clone)",string.Empty));
        PlayerPrefs.SetInt("ally_" + i + "_canMakeChild" + CurrentAnimal, allies[i].iFuckedWithYou ? 0 : 1);
        SaveCustomizes(i);
    }

    private void SaveCustomizes(int i)
    {
        
        foreach (var customize in allies[i].GetAbilities<CustomizeAbillity>())
        {
            PlayerPrefs.SetInt("ally_" + i + "_customize_" + customize.name + CurrentAnimal, customize.selected);
        }
    }

    public override void Act()
    {
        base.Act();
        // This caps the group at level * alliesPerLevel + 1. For example, at level 2 with one ally
        // per level the cap is 3, so a fourth Act only shows the message.
        if(allies.Count >= (level * alliesPerLevel + 1))
        {
            GameManager.Instance.ShowInfo("Upgrade your group ability in shop to get more animals!");
            return;
        }
        // Only activators that are AllyAbility components are considered, and the random pick is
        // null-checked before use.
        var ally = activators.FindAll((o) => { return o as AllyAbility != null; }).RandomItem();
        if (ally != null)
        {
            AddAlly(ally as AllyAbility);
        }
    }

    public void AddAlly(AllyAbility ally)
    {
        // Already-bound allies are ignored, which prevents a second Death subscription and a
        // duplicate list entry.
        if (!ally.isAlly)
        {
            ally.SetAlly(animal);
            Health allyHealth = ally.GetAbility<Health>();
            if(allyHealth != null)
            {
                allyHealth.Death += OnAllyDies;
            }
            RemoveActivator(ally);
            allies.Add(ally);

            GameManager.Instance.ShowInfo("You've got a new animal in your group!");

            // An ally with no ChildAbility, or with a ChildAbility that has no parent, counts
            // toward FindFemale. A child that has a parent counts toward GetChildToAGroup.
            if( ally.GetAbility<ChildAbility>() == null || ally.GetAbility<ChildAbility>().parent == null)
            {
                Mission.Progress(TaskType.FindFemale, 1);
            }
            else
            {
                Mission.Progress(TaskType.GetChildToAGroup, 1);
            }

            SaveAllies();
        }
    }

    private void OnAllyDies(Health allyHealth, string source)
    {
        // The ally is removed and the list is re-saved so the dead animal is not restored on the
        // next load.
        AllyAbility ally = allyHealth.GetAbility<AllyAbility>();
        if (ally)
        {
            allies.Remove(ally);
            SaveAllies();
        }
    }

    public void CheckItem(GameObject item)
    {
        Animal itemAnimal = item.GetComponent<Animal>();
        if (itemAnimal != null)
        {
            // Only animals on the player's side can become candidates. An ally must be active and
            // not yet bound, and an animal with no Health counts as alive.
            if(itemAnimal.side == this.animal.side)
            {
                AllyAbility ally = itemAnimal.GetAbility<AllyAbility>();
                bool isAllyCheck = ally != null && ally.active && !ally.isAlly;
                Health health = itemAnimal.GetAbility<Health>();
                bool isAliveCheck = health == null || health.Value > 0;

                if (isAllyCheck)
                {
                    if (isAliveCheck)
                    {
                        AddActivator(ally);
                    }

                }
            }
        }
    }

    public void UncheckItem(GameObject item)
    {
        // The item is removed both as a GameObject and as its AllyAbility, because CheckItem
        // registers the AllyAbility component.
        RemoveActivator(item);

        Animal itemAnimal = item.GetComponent<Animal>();
        if (itemAnimal != null)
        {
            AllyAbility ally = itemAnimal.GetAbility<AllyAbility>();
            RemoveActivator(ally);
        }
    }
}
