/*
 * Sets currentSpeed from perLevelStats at the current level whenever the level updates.
 */
using UnityEngine;

[Prefix("Скорость полета")]
public class FlightSpeedAbility : Ability
{
    public float[] perLevelStats;
    public float currentSpeed = 0.2f;

    public override void UpdateLevel()
    {
        currentSpeed = perLevelStats[this.level];
        base.UpdateLevel();
    }

}
