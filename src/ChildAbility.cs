/*
 * Makes a young creature stay near a home and hold its mother in place. At start it turns off the
 * mother's ally and peaceful abilities and points her path finding at the child. If a home is set,
 * it also creates a run-target marker there. Each Act tick moves that marker to a random spot near
 * the home's spawn target and sends the child's path finding to it. While active, the child's
 * peaceful and ally abilities are held off and gameObjectsToHide stay hidden.
 */
using UnityEngine;

[RequiredAbility(typeof(PeacefulAbility), typeof(PathFindAbility), typeof(AllyAbility))]
[Prefix("Ребенок", "Child")]
[TargetRefresh(refreshType = RefreshMask.Timer, refreshMin = 0.2f, refreshMax = 5, refreshTime = 2)]
public class ChildAbility : PassiveAbility
{
    #region Properties
    public float eatFoodRadius = 0.5f;
    public Home home;
    public Animal parentFemale;
    public ParentAbility parent;
    public GameObject[] gameObjectsToHide;
    PathFindAbility pathFindAbility;
    PeacefulAbility peacefulAbility;
    AllyAbility allyAbility;
    Transform runTargetTransform;
    PeacefulAbility parentPeacefulAbility;
    AllyAbility parentAllyAbility;
    PathFindAbility parentPathFindAbility;
    #endregion

    #region Ability methods
    public override void AbilityAwake()
    {
        base.AbilityAwake();
        pathFindAbility = GetAbility<PathFindAbility>();
        peacefulAbility = GetAbility<PeacefulAbility>();
        allyAbility = GetAbility<AllyAbility>();
        // gameObjectsToHide must be assigned, since iterating a null array throws. Hiding at awake
        // keeps the objects off before the first activation.
        foreach (var go in gameObjectsToHide)
        {
            go.SetActive(false);
        }
    }
    public override void AbilityStart()
    {
        base.AbilityStart();
        if (parentFemale != null)
        {
            parentAllyAbility = parentFemale.GetAbility<AllyAbility>();
            parentAllyAbility.AddDeactivator(this);
            parentPeacefulAbility = parentFemale.GetAbility<PeacefulAbility>();
            parentPeacefulAbility.AddDeactivator(this);
            parentPathFindAbility = parentFemale.GetAbility<PathFindAbility>();
            // The mother's target is the child's own transform, so she keeps following it as it
            // moves.
            parentPathFindAbility.SetTarget(this, transform);
        }
        if (home != null)
        {
            // The marker is a root object, so moving it each tick does not move the home. It
            // exists only if home was set when start ran.
            runTargetTransform = new GameObject("childRunTarget").transform;
            runTargetTransform.position = home.spawnObjectsTarget.position;
        }
    }
    protected override void OnActivate()
    {
        base.OnActivate();
        peacefulAbility.AddDeactivator(this);
        allyAbility.AddDeactivator(this);
        foreach (var go in gameObjectsToHide)
        {
            go.SetActive(false);
        }
    }
    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        // Only the ally ability is released here. The peaceful ability keeps this ability as a
        // deactivator.
        allyAbility.RemoveDeactivator(this);
        // The hidden objects are shown only while the child still has health, so a dead child does
        // not reveal them.
        if (animal.GetAbility<Health>().Value > 0)
        {
            foreach (var go in gameObjectsToHide)
            {
                go.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Reruns every step of AbilityStart, including the mother setup and marker creation.
    /// </summary>
    public void ForceStart()
    {
        AbilityStart();
    }
    public override void Act()
    {
        base.Act();

        if (home != null)
        {
            // Example: with eatFoodRadius 0.5, each of x and z falls in -0.5..0.5, so the target
            // lands in a 1 by 1 square centred on the spawn target.
            float x = Random.Range(-1f, 1f) * eatFoodRadius;
            float z = Random.Range(-1f, 1f) * eatFoodRadius;
            runTargetTransform.position = (home.spawnObjectsTarget.position + new Vector3(x, 0, z));
            pathFindAbility.SetTarget(this, runTargetTransform);
        }
    }
    #endregion
}
