using UnityEngine;

public static class TransformExtensions
{
    public static Transform[] Childs(this Transform transform)
    {
        Transform[] children = new Transform[transform.childCount];
        for (int i = 0; i < children.Length; i++)
        {
            children[i] = transform.GetChild(i);
        }
        return children;
    }

    /// <summary>
    /// Makes the transform a child of parent, at its origin and turned as it.
    /// </summary>
    public static void Set(this Transform transform, Transform parent)
    {
        transform.SetParent(parent);
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Makes the transform a child of parent, placed so that its point (a child of it) sits at the
    /// parent's origin turned as the parent. Unless forced, one that is already a child of parent
    /// stays where it is.
    /// </summary>
    public static void Set(this Transform transform, Transform parent, Transform point, bool isForced = true)
    {
        if (!isForced && transform.parent == parent)
        {
            return;
        }
        transform.SetParent(parent);
        Quaternion pointToTransform = Quaternion.Inverse(point.rotation) * transform.rotation;
        transform.rotation = parent.rotation * pointToTransform;
        transform.position += parent.position - point.position;
    }

    /// <summary>
    /// Moves and turns the transform to the target's pose; copyScale also takes its local scale,
    /// asChild makes it a child of the target.
    /// </summary>
    public static void Set(this Transform transform, Transform target, bool copyScale, bool asChild)
    {
        if (asChild)
        {
            transform.SetParent(target);
        }
        transform.position = target.position;
        transform.rotation = target.rotation;
        if (copyScale)
        {
            transform.localScale = target.localScale;
        }
    }
}
