using UnityEngine;

/// <summary>
/// An object that gives way once hit hard enough: it then falls and is knocked along every hit.
/// </summary>
public class Breakeable : MonoBehaviour
{
    // Damage it takes before it breaks.
    public float strength = 1f;

    public bool broken;

    public void Break(Vector3 force, float damage)
    {
        strength -= damage;
        if (strength > 0f)
        {
            return;
        }
        broken = true;
        Rigidbody body = GetComponent<Rigidbody>();
        if (body == null)
        {
            body = gameObject.AddComponent<Rigidbody>();
        }
        body.isKinematic = false;
        body.useGravity = true;
        body.velocity += force / body.mass;
    }
}
