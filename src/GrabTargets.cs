/// <summary>
/// Which animal bodies a hunter may grab.
/// </summary>
public enum GrabTargets
{
    ALL,
    ONLY_NEUTRAL,
    NOT_AGRESSIVE
}
