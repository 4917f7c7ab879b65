/*
 * Holds the long-jump flight distance, replaced on each level update by perLevelStats at the
 * current level index.
 */
using UnityEngine;

[Prefix("Дистанция затяжного прыжка", null, PrefixAttribute.PrefixType.Show)]
public class FlightDistanceAbility : Ability
{
    public float currentDistance = 0.25f;

    public float[] perLevelStats;
    
    public override void UpdateLevel()
    {
        currentDistance = perLevelStats[level];
    }

}
