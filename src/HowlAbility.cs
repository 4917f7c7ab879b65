/*
 * On use, shortens the cooldown by level, sets the MoveAbility delay to 3, fires the howl trigger
 * on every animator and adds positive infinity to endurance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[Prefix("Вой", "Howl")]
[UsesAnimation("howl")]
[RequiredAbility(typeof(Endurance))]
public class HowlAbility : ActiveAbility
{
    private Endurance endurance;
    private MoveAbility move;

    public override void AbilityStart()
    {
        base.AbilityStart();
        endurance = GetAbility<Endurance>();
        move = GetAbility<MoveAbility>();
    }

    public override void Act()
    {
        base.Act();
        // For example, level 2 gives (60 - 10) / 60f, about 0.83.
        buttonCoolDown.CD_multiplier = ((60 - (5 * level))/60f);
        move.delay = 3f;
        animal.animators.ForEach((Animator animator) => 
        {
            animator.SetTrigger("howl");
        });
        endurance.Value += float.PositiveInfinity;
    }
}
