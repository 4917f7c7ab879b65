/*
 * Per-animal balance stats and shop price; the reader marks animals with price 0 as bought.
 */
using System;
using UnityEngine;

[System.Serializable]
public class AnimalTemplate
{
    public string name = string.Empty;
    public float health = 1f;
    public float speed = 1f;
    public float attack = 1f;
    public float endurance = 1f;
    public int price;
    public bool isBought;
}
