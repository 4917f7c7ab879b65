/// <summary>
/// Grows with the health that eaten food restores.
/// </summary>
[Prefix("Яд", "Venom", PrefixAttribute.PrefixType.Show)]
public class Venom : Stat
{
}
