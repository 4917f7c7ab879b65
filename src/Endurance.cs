/// <summary>
/// Spent by attacks, jumps, dashes and wall crawling; refills by its regeneration.
/// </summary>
[Prefix("Выносливость", "Endurance", PrefixAttribute.PrefixType.Show)]
public class Endurance : Stat
{
    public void Change(float delta)
    {
        Value += delta;
    }
}
