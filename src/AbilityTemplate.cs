/*
 * Serializable name and value pair used for skin abilities and stats; the reader stores names
 * upper-cased and abilities keep value 0.
 */
using System;
using UnityEngine;

[System.Serializable]
public class AbilityTemplate
{
    public string abilityName = string.Empty;
    public int value;

    public AbilityTemplate()
    {
    }

    public AbilityTemplate(string name)
    {
        this.abilityName = name;
    }

    public AbilityTemplate(string name, int value)
    {
        this.abilityName = name;
        this.value = value;
    }
}
