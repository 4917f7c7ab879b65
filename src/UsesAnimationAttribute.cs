using System;

/// <summary>
/// The animator parameters an ability drives, for which move types, and its animation tag.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class UsesAnimationAttribute : Attribute
{
    public string animation;

    public string parameter;

    public MoveType moveType;

    public string tag;

    public UsesAnimationAttribute(string animation = "", string parameter = "", MoveType moveType = MoveType.All)
    {
        this.animation = animation;
        this.parameter = parameter;
        this.moveType = moveType;
    }

    public enum MoveType
    {
        All
    }
}
