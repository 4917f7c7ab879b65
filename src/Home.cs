using UnityEngine;

/// <summary>
/// A family's home; children keep close to its spawn target.
/// </summary>
public class Home : MonoBehaviour
{
    public Transform spawnObjectsTarget;

    private void Awake()
    {
        if (spawnObjectsTarget == null)
        {
            spawnObjectsTarget = transform;
        }
    }
}
