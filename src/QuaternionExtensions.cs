/*
 * Gives a random turn about the vertical axis, 0 to 360 degrees.
 */
using UnityEngine;

public static class QuaternionExtensions
{
    public static Quaternion RandomYRotation()
    {
        return Quaternion.Euler(0f, Random.Range(0f, 360f), 0f);
    }
}
