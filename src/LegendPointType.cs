/// <summary>
/// Kinds of map legend mark; each value's position selects MapLegendController's mark prefab.
/// </summary>
public enum LegendPointType
{
    Child,
    PetBot,
    Boss,
    PointOfInterest
}
