/*
 * Drives a peaceful bot's wandering and flight. Each timed Act either keeps the bot in place, by
 * targeting its own transform, or sends it to a point from BotManager. Update reacts as soon as
 * health drops below maximum, marking the bot scared and sending it to such a point.
 */
using UnityEngine;

[RequiredAbility(typeof(PathFindAbility))]
[Prefix("Мирный", "Peaceful. Если нет агрессивной абилки, то пытается убежать")]
[TargetRefresh(refreshType = RefreshMask.Timer, refreshMin = 0.2f, refreshMax = 5f, refreshTime = 2f)]
public class PeacefulAbility : PassiveAbility
{
    #region Properties
    PathFindAbility pathFinder;
    Health health;
    bool scared;
    public float standPossibility = 0.5f;
    #endregion

    #region Ability methods
    public override void AbilityStart()
    {
        base.AbilityStart();
        pathFinder = GetAbility<PathFindAbility>();
        health = GetAbility<Health>();
    }
    #endregion

    #region Unity methods
    public override void Act()
    {
        base.Act();
        // Standing needs both full health and a roll above standPossibility. Example: with
        // standPossibility 0.8, an unhurt bot stands on about 20% of ticks, and a hurt bot always
        // moves.
        if (Random.value > standPossibility && health.Value == health.maxValue)
        {
            pathFinder.SetTarget(this, animal.animalTransform);
        }
        else
        {
            pathFinder.SetTarget(this, BotManager.Instance.GetTargetPoint(animal as Bot));
        }
    }
    void Update()//need update for faster reaction
    {
        // Once scared, a new flight point is picked only after the previous one is reached and
        // while health is still below maximum. scared is never cleared in this class.
        if (!scared || pathFinder.TargetReached)
        {
            if (health.Value < health.maxValue)
            {
                scared = true;
                pathFinder.SetTarget(this, BotManager.Instance.GetTargetPoint(animal as Bot));
            }
        }
    }
    #endregion
}
