using UnityEngine;

/// <summary>
/// An object with health that smashing wears down; at zero it is destroyed and counts for a
/// Destroy task.
/// </summary>
public class Destroyable : MonoBehaviour
{
    [SerializeField]
    private float health = 30f;

    public float Health
    {
        get
        {
            return health;
        }
        set
        {
            if (health <= 0f)
            {
                return;
            }
            health = Mathf.Max(value, 0f);
            if (health <= 0f)
            {
                Mission.Progress(TaskType.Destroy, 1);
                Destroy(gameObject);
            }
        }
    }
}
