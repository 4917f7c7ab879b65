/*
 * Save data: money, owned animals and the selected animal index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SaveCell : ScriptableObject
{
    public int MONEY;
    public List<AnimalKind> Animals;
    public int CURRENT_ANIMAL;
}
