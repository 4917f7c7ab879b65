/// <summary>
/// Restored by drinking; a negative regeneration makes it run down.
/// </summary>
[Prefix("Вода", "Water", PrefixAttribute.PrefixType.Show)]
public class WaterStat : Stat
{
}
