/*
 * Sets currentVector from perLevelStats at the current level before running the base level update.
 */
using UnityEngine;

[Prefix("Маневренность полета")]
public class FlightVectorAbility : Ability
{
    public float[] perLevelStats;
    public float currentVector = 45f;

    public override void UpdateLevel()
    {
        currentVector = perLevelStats[this.level];
        base.UpdateLevel();
    }
}
