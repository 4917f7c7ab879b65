using System;

/// <summary>
/// Colours a field in the inspector by what it is for.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ColorBackground : Attribute
{
    public ColorType type;

    public ColorBackground(ColorType type)
    {
        this.type = type;
    }

    public enum ColorType
    {
        DebugOnly,
        ModelDependent,
        GUI
    }
}
