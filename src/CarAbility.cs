/*
 * Drives a car creature between random car points and makes it a one-shot hazard. Start limits
 * path finding to graph mask 2 and registers the car for collision callbacks. Each Act tick picks
 * a random point from the prefab's carPoints when there is no target or the target is reached. The
 * first collision with an animal of another side deals 50 damage to that animal. It then freezes
 * and disables the car, schedules its destruction after 120 seconds and applies infinite damage to
 * it.
 */
using UnityEngine;

[RequiredAbility(typeof(PathFindAbility))]
[Prefix("Автомобиль", "Car")]
[TargetRefresh(refreshType = RefreshMask.Timer, refreshMin = 0.2f, refreshMax = 5, refreshTime = 2)]
public class CarAbility : PassiveAbility
{
    #region Properties
    PathFindAbility pathFind;
    #endregion

    #region Ability methods
    public override void AbilityStart()
    {
        base.AbilityStart();
        pathFind = GetAbility<PathFindAbility>();
        pathFind.graphMask = 2;
        animal.collisionCheckers.Add(this);
    }
    public override void Act()
    {
        base.Act();
        if (pathFind.target == null || pathFind.TargetReached)
        {
            pathFind.SetTarget(this, GamePrefabs.Prefabs.carPoints.RandomItem());
        }
    }
    public override void AnimalOnCollisionEnter(Collision col)
    {
        Animal otherAnimal = col.gameObject.GetComponent<Animal>();
        if (otherAnimal != null && otherAnimal.side != animal.side)
        {
            // Unregistering and deactivating before anything else means later collisions no longer
            // reach this handler, so each car hits at most once.
            animal.collisionCheckers.Remove(this);
            AddDeactivator(this);
            animal.rb.constraints = RigidbodyConstraints.FreezeAll;
            if (animal.cc != null)
            {
                animal.cc.enabled = false;
            }
            Health health = otherAnimal.GetAbility<Health>();
            if (health != null)
            {
                health.ApplyDamage(this, "hit by car", 50);
            }
            Destroy(gameObject, 120);
            health = animal.GetAbility<Health>();
            if (health != null)
            {
                health.ApplyDamage(this, "broke", float.PositiveInfinity, true);
            }
        }
    }
    #endregion
}
