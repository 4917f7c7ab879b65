/*
 * Counts feedings of an animal's children and makes them grow after needToFeedTimes feedings. Once
 * MakeChildAbility reports births, the first child's Satiety is shown as a progress bar while it
 * is active. Active child animals in the trigger become activators. Fed adds positive infinity to
 * each child's satiety, destroys the food held by GrabAbility, and on reaching the target resets
 * the count and calls GrowChilds.
 */
using UnityEngine;
using System;

[RequiredAbility(typeof(GrabAbility), typeof(ParentAbility), typeof(MakeChildAbility))]
[Prefix("Кормление", null, PrefixAttribute.PrefixType.Show)]
public class FeedChildAbility : ActiveAbility, IItemChecker
{
    public Action<FeedChildAbility> Feed;

    public int needToFeedTimes = 3;
    public int feedTimes = 0;
    public PlayerTriggerCollider trigger;

    public Sprite feedIcon;

    private bool showProgress;

    private Satiety childSatiety;

    private GrabAbility grabAbility;
    private ParentAbility parentAbility;

    public override void AbilityStart()
    {
        base.AbilityStart();

        grabAbility = GetAbility<GrabAbility>();
        parentAbility = GetAbility<ParentAbility>();

        GetAbility<MakeChildAbility>().Done += OnChildsBorn;

        trigger.itemCheckers.Add(this);
    }

    protected override void Update()
    {
        base.Update();

        if (childSatiety != null && childSatiety.active)
        {
            // Progress is the satiety fraction, so 30 of 100 shows 0.3.
            UIController.Instance.ShowProgress(feedIcon, childSatiety.Value / childSatiety.maxValue);
        }
    }

    private void OnChildsBorn()
    {
        childSatiety = parentAbility.childs[0].GetAbility<Satiety>();
    }

    public void Fed()
    {
        feedTimes++;

        foreach (ChildAbility child in parentAbility.childs)
        {
            child.GetAbility<Satiety>().Value += float.PositiveInfinity;

            Destroy(grabAbility.foodInMouth.gameObject);
        }

        if (feedTimes >= needToFeedTimes)
        {
            // Reset before growing, so the next round counts from zero.
            feedTimes = 0;
            AllGrowUp();
        }
    }

    private void AllGrowUp()
    {
        parentAbility.GrowChilds();
    }

    public void CheckItem(GameObject item)
    {
        Animal itemAnimal = item.GetComponent<Animal>();
        if (itemAnimal != null)
        {
            ChildAbility child = itemAnimal.GetAbility<ChildAbility>();

            if (child != null && child.active)
            {
                AddActivator(item);
            }
        }
    }

    public void UncheckItem(GameObject item)
    {
        RemoveActivator(item);
    }
}
