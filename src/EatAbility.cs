/*
 * Lets an animal eat Food that enters its trigger, feeding health, satiety and venom from each
 * bite. CheckItem makes food an activator, except animals that are alive or on the same side, and
 * every animal when this one is not a hunter. Act picks the last added food as current and raises
 * StartEating. Update then calls Food.Eat every frame and scales the returned amount by the food's
 * restore factors while holding the "eating" animator flag on. UncheckItem, also reached through
 * the food's Destroyed event, removes the activator and raises EndEating when the current food
 * leaves.
 */
using System;
using UnityEngine;

[UsesAnimation("eat", "", UsesAnimationAttribute.MoveType.All)]
[Prefix("Способность есть", null, PrefixAttribute.PrefixType.Show)]
[RequiredAbility(typeof(Satiety), typeof(Health))]
public class EatAbility : ActiveAbility, IItemChecker
{
    public Action<Food> StartEating;

    public Action<Food> EndEating;

    public Action<Food> AteFood;

    public float eatTime = 3.5f;

    public PlayerTriggerCollider trigger;

    public Food currentFood;

    public int specialFoodReward = 200;

    private bool isHunter = true;

    private Health health;

    private Satiety satiety;

    private Venom venom;

    public override void AbilityStart()
    {
        base.AbilityStart();

        health = GetAbility<Health>();
        satiety = GetAbility<Satiety>();
        venom = GetAbility<Venom>();

        trigger.itemCheckers.Add(this);
    }

    public void SetHunter(bool hunter)
    {
        isHunter = hunter;
    }
    

    public override void Act()
    {
        if (activators.Count > 0)
        {
            if (currentFood == null)
            {
                // Food already being eaten stays current. Only when none is current does the last
                // activator take its place.
                currentFood = activators.LastItem() as Food;
            }
            DestroyManager.RefreshTimer(currentFood.gameObject);
            StartEating?.Invoke(currentFood);

            UIController.Instance.ResetProgressBar(buttonSprite, currentFood.progress);
            if (actionSounds.Length > 0)
            {
                SoundManager.PlaySound(actionSounds.RandomItem(), 1, false, animal.animalTransform);
            }
        }
    }

    protected override void Update()
    {
        base.Update();
        if (activators.Count > 0 && currentFood != null)
        {
            animal.animators.ForEach(animator => animator.SetBool("eating", true));
            // The requested bite is eatTime times frame time. Nothing is restored when Food.Eat
            // returns zero or less.
            float restore = currentFood.Eat(this, eatTime * Time.deltaTime);
            if (restore > 0)
            {
                UIController.Instance.ShowProgress(buttonSprite, currentFood.progress);

                if (health!=null)
                {
                    health.Value += restore * currentFood.healthRestore;
                }
                if (satiety!=null)
                {
                    satiety.Value += restore * currentFood.satietyRestore;
                }
                
                if (venom!=null)
                {
                    venom.Value += restore * currentFood.healthRestore;
                }
            }
        }
        else
        {
            animal.animators.ForEach(animator => animator.SetBool("eating", false));
        }
    }

    public void Ate(Food food)
    {
        animal.animators.ForEach(animator => animator.SetBool("eating", false));

        AteFood?.Invoke(food);
    }

    private void OnDestroyFood(Food food)
    {
        UncheckItem(food.gameObject);
    }

    public void CheckItem(GameObject item)
    {
        Food food = Food.Check(item);
        if (food != null)
        {
            Animal itemAnimal = item.GetComponent<Animal>();
            // Если зверь жив или он свой - нельзя его съесть
            if (itemAnimal != null)
            {
                // Non-hunters never eat animals, dead or alive. Plain food items without an Animal
                // still pass.
                if (!isHunter)
                {
                    return;
                }

                Health itemAnimalHealth = itemAnimal.GetAbility<Health>();
                if ((itemAnimalHealth != null && itemAnimalHealth.Value > 0) || itemAnimal.side == animal.side)
                {
                    return;
                }
            }
            
            AddActivator(food);
            // The subscription is removed in UncheckItem, so a destroyed food unchecks itself.
            food.Destroyed += OnDestroyFood;
        }
    }

    public void UncheckItem(GameObject item)
    {
        Food food = item.GetComponent<Food>();
        // Cleanup runs only when the food was actually removed, so an item that was never added
        // neither unsubscribes nor ends eating.
        if (food != null && RemoveActivator(food))
        {
            food.Destroyed -= OnDestroyFood;
            if (food == currentFood)
            {
                EndEating?.Invoke(currentFood);

                currentFood = null;
            }
        }
    }
}
