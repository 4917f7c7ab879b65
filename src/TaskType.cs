/// <summary>
/// Kinds of progress a Task counts; reports of other kinds are ignored.
/// </summary>
public enum TaskType
{
    None,
    Eat,
    EatMeat,
    EatPlant,
    PrepareMeat,
    PreparePlant,
    KillPeacefulAnimal,
    KillPredator,
    KillBoss,
    Scout,
    Destroy,
    GrowUp,
    FindFemale,
    GetChildToAGroup
}
