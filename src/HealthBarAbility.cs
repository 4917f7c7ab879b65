/*
 * Shows a world-space health bar over the creature, but only in the AngryAnimal mode; otherwise
 * the ability deactivates itself at start. The bar canvas is created as a child of the creature.
 * Each tick it is turned to face the same way as the main camera, and its fill eases toward health
 * over maxValue.
 */
using UnityEngine;
using UnityEngine.UI;
using GameCore;

[RequiredAbility(typeof(Health))]
[Prefix("Бар здоровья", "Health bar. Вообще, только для AngryAnimal.")]
[TargetRefresh(refreshType = RefreshMask.Update)]
public class HealthBarAbility : PassiveAbility
{
    Canvas healthBarCanvas;
    Image barFill;
    Health health;

    public override void AbilityStart()
    {
        if (GameManager.Instance.IsAngryAnimal)
        {
            health = GetAbility<Health>();
            healthBarCanvas = Instantiate(GamePrefabs.Prefabs.canvasHealthBar, transform.position, transform.rotation, transform);
            healthBarCanvas.worldCamera = Camera.main;
            // The fill Image is looked up two children deep, so this depends on the canvas
            // prefab's hierarchy.
            barFill = healthBarCanvas.transform.GetChild(0).GetChild(0).GetComponentInChildren<Image>();
        }
        else
        {
            AddDeactivator(this);
        }
        base.AbilityStart();
    }

    public override void Act()
    {
        healthBarCanvas.transform.LookAt(transform.position + healthBarCanvas.worldCamera.transform.rotation * Vector3.forward, healthBarCanvas.worldCamera.transform.rotation * Vector3.up);
        // Example: at 50 of 100 health the fill eases toward 0.5. Lerp clamps its factor to 1, so
        // a refreshTime of 0.25 or more sets the fill at once.
        barFill.fillAmount = Mathf.Lerp(barFill.fillAmount, health.Value / health.maxValue, refreshTime * 4);
    }
}
