/*
 * Plain data: a parent Animal, a progress value and a spawn count.
 */
using UnityEngine;

public class AlliesSpawner : MonoBehaviour
{

    public Animal parentAnimal;

    public float currentProgress;

    public int spawnCount = 1;
}
