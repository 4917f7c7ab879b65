/*
 * Holds the jump fatigue value, replaced on each level update by perLevelStats at the current
 * level index.
 */
using UnityEngine;

[Prefix("Усталось прыжка", "Работает только с затяжным прыжком", PrefixAttribute.PrefixType.Show)]
public class FatigueAbility : Ability
{
    public float currentFatigue = 100;
    public float[] perLevelStats;
    
    public override void UpdateLevel()
    {
        currentFatigue = perLevelStats[level];
    }

}
