/*
 * Keeps a boss creature tied to where it first appeared. On start it places a marker at the
 * creature's position under the map marks container. Each Act tick compares the creature's
 * distance from that marker with letGoRadius. Enabling and disabling the component turn the
 * ability on and off, and destroying it removes the marker.
 */
using UnityEngine;
using GameCore;

[RequiredAbility(typeof(AgressiveAbility), typeof(PathFindAbility), typeof(AttackAbility))]
[Prefix("Босс", "Boss")]
[TargetRefresh(refreshType = RefreshMask.Timer, refreshMin = 0.2f, refreshMax = 5, refreshTime = 2)]
public class BossAbility : PassiveAbility
{
    #region Properties
    public float letGoRadius = 20f;
    Transform startPos;
    AgressiveAbility agressiveAbility;
    PathFindAbility pathFindAbility;
    #endregion

    #region Ability methods
    public override void AbilityStart()
    {
        base.AbilityStart();
        // The marker is a separate object, so it stays at the start point while the boss moves.
        startPos = new GameObject("BossStartPos").transform;
        startPos.position = animal.animalTransform.position;
        startPos.SetParent(GameManager.Instance.mapMarksContainer);
        agressiveAbility = GetAbility<AgressiveAbility>();
        pathFindAbility = GetAbility<PathFindAbility>();
    }
    public override void Act()
    {
        base.Act();
        // Aggressive or not, beyond letGoRadius (20 by default) from home it lets go and path
        // finding is pointed back at the start point.
        if (Vector3.Distance(animal.animalTransform.position, startPos.position) > letGoRadius)
        {
            pathFindAbility.SetTarget(agressiveAbility, startPos);
            agressiveAbility.activated = false;
        }
    }
    void OnEnable()
    {
        OnActivate();
    }
    void OnDisable()
    {
        OnDeactivate();
    }
    void OnDestroy()
    {
        // Unity's bool check on a Transform is false once the marker has already been destroyed,
        // for example during scene teardown.
        if (startPos)
        {
            Destroy(startPos.gameObject);
        }
    }
    #endregion
}
