/// <summary>
/// Restored by eating (and filled when a child is fed); a negative regeneration makes it run down.
/// </summary>
[Prefix("Сытость", "Satiety", PrefixAttribute.PrefixType.Show)]
public class Satiety : Stat
{
}
