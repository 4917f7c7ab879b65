/*
 * Holds a serializable pairing of a string name with a float value.
 */
using System;
using UnityEngine;

[Serializable]
public class CustomVariables
{
    public string name;
    public float value;
}
