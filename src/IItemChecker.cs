using UnityEngine;

/// <summary>
/// Told by a PlayerTriggerCollider about each object that enters or leaves it.
/// </summary>
public interface IItemChecker
{
    void CheckItem(GameObject item);

    void UncheckItem(GameObject item);
}
