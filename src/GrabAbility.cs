/*
 * Lets an animal carry one Food in a mouth transform and drop it again. The trigger collider feeds
 * CheckItem, which registers graspable food as activators after hunter-target and size checks. Act
 * toggles the state. With nothing held, it takes the last activator, parents it to the mouth,
 * switches it to trigger mode and deactivates the listed abilities. With something held, it drops
 * the food onto the ground below the mouth and reactivates those abilities. foodInMouth is the
 * state shared by Act, CheckFoodCoroutine and UncheckItem, and the Grab and Release events report
 * each change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Prefix("Перенос", "Grab. Использует даммик 'рот', осторожно!")]
public class GrabAbility : ActiveAbility, IItemChecker
{
    public Action<Food> Grab;
    public Action<Food> Release;
    private bool isHunter = true;  
    private GrabTargets grabTargetsType = GrabTargets.ALL;

    [Header("Grab")]
    public PlayerTriggerCollider triggerCollider;
    public LayerMask releaseRaycastMask;
    [ColorBackground(ColorBackground.ColorType.ModelDependent)]
    public Transform mouth;
    public Transform rootForModels;
    [ColorBackground(ColorBackground.ColorType.GUI)]
    public Image buttonImage;
    public Sprite grabSprite;
    public Sprite releaseSprite;

    public List<Ability> abilitiesToDeactivate;
    public Food foodInMouth;
    private Rigidbody foodRigidbody;

    public override void AbilityStart()
    {
        base.AbilityStart();
        if (triggerCollider)
        {
            triggerCollider.itemCheckers.Add(this);
        }

        // When no mouth is assigned, it is searched for in the active model, and again every time
        // GetActiveModel fires.
        if (mouth == null)
        {
            var avatarModifier = animal.GetAbility<CustomizeModelAbility>();
            if (avatarModifier)
            {
                avatarModifier.GetActiveModel += SetMouth;
                if (avatarModifier.activeModel)
                {
                    SetMouth(avatarModifier.activeModel);
                }
            }
        }
    }

    /// <summary>
    /// Takes the first descendant named "#mouth". If root is null or has no such child, the current
    /// mouth is kept.
    /// </summary>
    private void SetMouth(Transform root)
    {
        if(root == null)
        {
            return;
        }

        foreach (var tr in root.GetComponentsInChildren<Transform>())
        {
            if(tr.name.Equals("#mouth"))
            {
                mouth = tr;
                break;
            }
        }
    }

    /// <summary>
    /// These values are read only by CheckItem, to decide whether food that is also an animal may
    /// be grabbed.
    /// </summary>
    public void SetHunter(bool hunter, GrabTargets targetsType)
    {
        isHunter = hunter;
        grabTargetsType = targetsType;
    }

    public override void Act()
    {
        base.Act();

        if (foodInMouth == null)
        {
            if(activators != null && activators.Count > 0)
            {
                // The most recently added activator is the one taken.
                foodInMouth = activators.LastItem() as Food;
            }

            DestroyManager.Cancel(foodInMouth.gameObject);
            if (Grab != null)
            {
                Grab(foodInMouth);
            }
            // Each listed ability stays blocked by this ability until a release, or until
            // UncheckItem finds nothing in the mouth.
            foreach (var ability in abilitiesToDeactivate)
            {
                ability.AddDeactivator(this);
            }

            // If the food defines a grabPosition, it is aligned to the mouth through that point.
            // Otherwise the mouth alone is used.
            if(foodInMouth.grabPosition != null)
            {
               
                foodInMouth.transform.Set(mouth, foodInMouth.grabPosition);
            }
            else
            {
                foodInMouth.transform.Set(mouth);
            }

            foodInMouth.SetTrigger(true);


            if (playerAbility)
            {
                buttonImage.sprite = releaseSprite;
            }
            // CheckFoodCoroutine rechecks the mouth 0.1 s later, in case the held food was cleared
            // in the meantime.
            StartCoroutine(CheckFoodCoroutine());

        }
        else
        {
            if (playerAbility)
            {
                buttonImage.sprite = grabSprite;
            }


            // The drop spot comes from a ray cast straight down from the mouth, up to 10 units,
            // against releaseRaycastMask. On a hit, the food is moved to the hit point and its
            // rotation is replaced by eulerAngles.Y(). Otherwise it stays where it is when
            // unparented.
            RaycastHit hit;
            Ray ray = new Ray(mouth.position, Vector3.down);
            if (Physics.Raycast(ray, out hit, 10, releaseRaycastMask))
            {
                foodInMouth.transform.position = hit.point;
                foodInMouth.transform.eulerAngles = foodInMouth.transform.eulerAngles.Y();
            }

            if (Release != null)
            {
                Release(foodInMouth);
            }
            foodInMouth.SetTrigger(false);
            foodInMouth.transform.parent = null;
            

            foreach (var ability in abilitiesToDeactivate)
            {
                ability.RemoveDeactivator(this);
            }
            foodInMouth = null;

        }
    }

    /// <summary>
    /// If foodInMouth was cleared but a Food still sits under the mouth, that Food is adopted
    /// again. It is positioned without forcing, blocks the listed abilities, is offered to the
    /// player's EatAbility, and is registered again as an activator with a Destroyed handler.
    /// </summary>
    IEnumerator CheckFoodCoroutine()
    {
        yield return new WaitForSeconds(0.1f);
        if(foodInMouth == null)
        {
            foodInMouth = mouth.GetComponentInChildren<Food>();
            if (foodInMouth)
            {
                foreach (var ability in abilitiesToDeactivate)
                {
                    ability.AddDeactivator(this);
                }

                if (foodInMouth.grabPosition != null)
                {
                    foodInMouth.transform.Set(mouth, foodInMouth.grabPosition, isForced:false);
                }
                else
                {
                    foodInMouth.transform.Set(mouth);
                }

                if (playerAbility)
                {
                    buttonImage.sprite = releaseSprite;
                    animal.GetAbility<EatAbility>().CheckItem(foodInMouth.gameObject);
                }

                AddActivator(foodInMouth);
                foodInMouth.Destroyed += OnDestroyFood;
            }
        }
    }

    private void OnDestroyFood(Food food)
    {
        UncheckItem(food.gameObject);
    }

    /// <summary>
    /// When the food is also an animal, nothing is grabbed unless this animal is a hunter whose
    /// target type is not ALL. A living, same-side, or target-type-mismatched animal is then
    /// rejected. Every food must pass the size limit animal.size * localScale.z. For example, with
    /// size 1 and scale 1.5, food up to size 1.5 qualifies.
    /// </summary>
    public void CheckItem(GameObject item)
    {
        Food food = Food.Check(item);
        if (food != null)
        {
            Animal itemAnimal = item.GetComponent<Animal>();
            if (itemAnimal != null)
            {
                if (!isHunter || grabTargetsType == GrabTargets.ALL)
                {
                    return;
                }

                Health health = itemAnimal.GetAbility<Health>();
                if ((health != null && health.Value > 0)
                || itemAnimal.side == animal.side
                || (grabTargetsType == GrabTargets.ONLY_NEUTRAL && itemAnimal.side != Animal.Side.Neutral)
                || (grabTargetsType == GrabTargets.NOT_AGRESSIVE && itemAnimal.side == Animal.Side.Enemie))
                {
                    return;
                }
            }

            if (food.size <= animal.size * animal.animalTransform.localScale.z)
            {
                AddActivator(food);
                food.Destroyed += OnDestroyFood;
            }
        }
    }

    /// <summary>
    /// Cleanup runs only when the food was actually an activator. Afterwards, if nothing is held,
    /// the listed abilities are released even if this ability never blocked them.
    /// </summary>
    public void UncheckItem(GameObject item)
    {
        Food food = item.GetComponent<Food>();
        if (food != null)
        {
            if (RemoveActivator(food))
            {
                food.Destroyed -= OnDestroyFood;
                if (playerAbility)
                {
                    buttonImage.sprite = grabSprite;
                }

                if (food == foodInMouth)
                {
                    foodInMouth = null;
                }
            }
        }

        if (foodInMouth == null)
        {
            foreach (var ability in abilitiesToDeactivate)
            {
                ability.RemoveDeactivator(this);
            }
        }
    }
}
