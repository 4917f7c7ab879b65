/*
 * Lets an animal drink while it touches something on the Water layer, adding 20 to its WaterStat
 * on each Act. Registered with the trigger, water objects entering and leaving become activators.
 * Each frame a downward ray of raycastDistance is cast from the ability's position against
 * raycastLayerMask, with triggers included. CheckState activates only with at least one activator,
 * no deactivators and a ray hit.
 */
using UnityEngine;

[Prefix("Способность пить", "воду", PrefixAttribute.PrefixType.Show)]
[RequiredAbility(typeof(WaterStat))]
public class DrinkAbility : ActiveAbility, IItemChecker
{
    [UnityEngine.HeaderAttribute("Пивот абилки должен находится в позиции, откуда будет Raycast")]
    public LayerMask raycastLayerMask;

    public float raycastDistance = 1f;

    public PlayerTriggerCollider trigger;

    private WaterStat stat;

    private LayerMask waterLayer;

    private bool raycasted;

    public override void AbilityAwake()
    {
        // Set before base.AbilityAwake so the base call already sees it false.
        disableAbilityItself = false;
        base.AbilityAwake();
    }

    public override void AbilityStart()
    {
        base.AbilityStart();
        trigger.itemCheckers.Add(this);

        waterLayer = LayerMask.NameToLayer("Water");

        stat = GetAbility<WaterStat>();
    }

    public override void Act()
    {
        base.Act();

        stat.Value += 20f;
    }

    protected override void Update()
    {
        base.Update();

        Ray ray = new Ray(transform.position, Vector3.down);
        RaycastHit raycastHit;
        raycasted = Physics.Raycast(ray, out raycastHit, raycastDistance, raycastLayerMask, QueryTriggerInteraction.Collide);
    }

    protected override void CheckState()
    {
        active = deactivators.Count == 0 && activators.Count > 0 && raycasted;
    }

    public void CheckItem(GameObject item)
    {
        if (item.layer == waterLayer)
        {
            AddActivator(item);
        }
    }

    public void UncheckItem(GameObject item)
    {
        if (item.layer == waterLayer)
        {
            RemoveActivator(item);
        }
    }
}
