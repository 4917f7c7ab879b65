/*
 * Per-animal skin record: its state, stat range from the skins sheet, and its own ability and stat
 * lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SkinTemplate
{
    public int skin;
    public int state;
    public int minValue;
    public int maxValue;
    public string name;
    public string description;
    public List<AbilityTemplate> abilitiesList;
    public List<AbilityTemplate> statsList;
}
