using System;

/// <summary>
/// The name and description the inspector shows for an ability or a setting.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
public class PrefixAttribute : Attribute
{
    public string name;

    public string description;

    public PrefixType type;

    public PrefixAttribute(string name, string description = null, PrefixType type = PrefixType.Show)
    {
        this.name = name;
        this.description = description;
        this.type = type;
    }

    public enum PrefixType
    {
        Show
    }
}
