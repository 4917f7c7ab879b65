using UnityEngine;

/// <summary>
/// A stat of the animal (health, endurance, satiety, venom, water): Value is kept within
/// 0..maxValue, so adding float.PositiveInfinity fills it. The maximum is baseStats plus
/// perLevelBonus per level, and each refresh adds the regeneration for the time it covers
/// (negative for stats that run down, like satiety).
/// </summary>
[TargetRefresh(refreshType = RefreshMask.Timer, refreshMin = 0.2f, refreshMax = 5f, refreshTime = 0.5f)]
public abstract class Stat : PassiveAbility
{
    public float maxValue = 100f;

    public float baseStats = 100f;

    public float perLevelBonus;

    // Per second.
    public float regeneration;

    public float perLevelRegenerationBonus;

    // The HUD bar showing this stat, if any.
    public StatBar statBar;

    private float current;

    public float Value
    {
        get
        {
            return current;
        }
        set
        {
            current = Mathf.Clamp(value, 0f, maxValue);
            if (statBar != null && maxValue > 0f)
            {
                statBar.fillAmount = current / maxValue;
            }
        }
    }

    protected virtual float Multiplier
    {
        get
        {
            return 1f;
        }
    }

    public override void AbilityAwake()
    {
        base.AbilityAwake();
        // A stat set up only by its maximum takes that as its base.
        if (baseStats <= 0f)
        {
            baseStats = maxValue;
        }
        current = maxValue;
    }

    public override void AbilityStart()
    {
        base.AbilityStart();
        UpdateMax();
        Value = maxValue;
    }

    public override void Act()
    {
        base.Act();
        Value += (regeneration + perLevelRegenerationBonus * level) * refreshTime;
    }

    public override void UpdateLevel()
    {
        base.UpdateLevel();
        UpdateMax();
    }

    public override void ApplyCloudData(Animal.CloudAbilitiesData data)
    {
        baseStats = data.baseLevel;
        perLevelBonus = data.perLevelBonus;
        regeneration = data.regeneration;
        perLevelRegenerationBonus = data.perLevelRegenerationBonus;
        UpdateMax();
    }

    /// <summary>
    /// Sets a new base and fills the stat, e.g. for an ally spawned with the pack's health.
    /// </summary>
    public void SetMax(float max)
    {
        baseStats = max;
        UpdateMax();
        Value = maxValue;
    }

    /// <summary>
    /// The filled share is kept, so a full stat stays full when its maximum grows.
    /// </summary>
    protected void UpdateMax()
    {
        float oldMax = maxValue;
        maxValue = (baseStats + perLevelBonus * level) * Multiplier;
        Value = oldMax > 0f ? current * maxValue / oldMax : current;
    }
}
