using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One age of an animal. The ability lists hold type names that AgeAbility resolves with
/// Type.GetType.
/// </summary>
[CreateAssetMenu(fileName = "Age", menuName = "Create new age", order = 1002)]
public class Age : ScriptableObject
{
    public float Scale = 1f;

    // Multiplies damage, move speed and max health.
    public float StatsMultiplier = 1f;

    public List<string> AbilitiesTypesToActivate = new List<string>();

    public List<string> AbilitiesTypesToDeactivate = new List<string>();

    // When set it replaces the skin materials for as long as the age lasts.
    public Material UniqueMaterial;
}
