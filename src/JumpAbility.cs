/*
 * Launches the animal by setting its Rigidbody velocity directly, costing 10 endurance and firing
 * the jump trigger. For the player, the level chooses the multiplier.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[Prefix("Прыжок", "Лучше использовать LongJump (Затяжной прыжок), больше настроек")]
[UsesAnimation("jump")]
[RequiredAbility(typeof(MoveAbility))]
public class JumpAbility : ActiveAbility
{
    public float jumpHeight = 5;
    public float jumpLength = 3;
    public float jumpMultiplier = 1;
    public float[] perLevelMultiplier;
    Rigidbody rb;
    MoveAbility moveAbility;
    Endurance endurance;


    public override void AbilityStart()
    {
        base.AbilityStart();
        endurance = GetAbility<Endurance>();
        moveAbility = GetAbility<MoveAbility>();
        rb = animal.GetComponent<Rigidbody>();
        AddActivator(this);
        UpdateLevel();
    }
    public override void Act()
    {
        base.Act();

        endurance.Value -= 10;

        animal.animators.ForEach(delegate (Animator animator)
        {
            animator.SetTrigger("jump");
        });

        // The existing velocity is replaced. With the defaults 5, 3 and 1, the result is 5 up and
        // 3 forward.
        rb.velocity = (Vector3.up * jumpHeight + animal.animalTransform.forward * jumpLength)* jumpMultiplier;

    }

    public override void UpdateLevel()
    {
        base.UpdateLevel();
        // The level multiplier applies only to the player and only when perLevelMultiplier has
        // entries. Otherwise jumpMultiplier keeps its current value.
        if (playerAbility && perLevelMultiplier != null && perLevelMultiplier.Length > 0)
        {
            jumpMultiplier = perLevelMultiplier[level];
        }
    }
}
