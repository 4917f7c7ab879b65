using UnityEngine;

public static class Vector3Extensions
{
    /// <summary>
    /// The vector on the ground plane, y = 0.
    /// </summary>
    public static Vector3 XZ(this Vector3 vector)
    {
        return new Vector3(vector.x, 0f, vector.z);
    }

    public static Vector3 XZ(this Vector3 vector, float y)
    {
        return new Vector3(vector.x, y, vector.z);
    }

    /// <summary>
    /// x and z of this vector with the y of another.
    /// </summary>
    public static Vector3 XZ(this Vector3 vector, Vector3 yFrom)
    {
        return new Vector3(vector.x, yFrom.y, vector.z);
    }

    /// <summary>
    /// Only the y, e.g. of euler angles to keep the yaw alone.
    /// </summary>
    public static Vector3 Y(this Vector3 vector)
    {
        return new Vector3(0f, vector.y, 0f);
    }

    public static Vector3 YZ(this Vector3 vector)
    {
        return new Vector3(0f, vector.y, vector.z);
    }

    /// <summary>
    /// A point on the ground plane around this one, between min and max away.
    /// </summary>
    public static Vector3 RandomizeXZ(this Vector3 vector, float min, float max)
    {
        float angle = Random.Range(0f, 2f * Mathf.PI);
        float distance = Random.Range(min, max);
        return vector + new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * distance;
    }
}
