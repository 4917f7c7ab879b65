using System;

/// <summary>
/// The abilities an ability needs on the same animal.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class RequiredAbilityAttribute : Attribute
{
    public Type[] types;

    public RequiredAbilityAttribute(params Type[] types)
    {
        this.types = types;
    }
}
