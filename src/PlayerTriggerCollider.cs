/*
 * Keeps a list of the objects currently inside the player's trigger and forwards each enter and
 * exit to every registered item checker.
 */
using System;
using System.Collections.Generic;
using GameCore;
using UnityEngine;

public class PlayerTriggerCollider : MonoBehaviour
{
    /// <summary>
    /// Not created in Awake, so it must be assigned before the first trigger event.
    /// </summary>
    public List<UnityEngine.GameObject> collidedObjects;
    [UnityEngine.SerializeField]
    public List<IItemChecker> itemCheckers;

    private void Awake()
    {
        if (this.itemCheckers == null)
        {
            this.itemCheckers = new List<IItemChecker>();
        }
    }

    public void OnTriggerEnter(Collider col)
    {
        // A duplicate is not added again, but the checkers are still notified on every enter.
        if (!this.collidedObjects.Contains(col.gameObject))
        {
            this.collidedObjects.Add(col.gameObject);
        }

        for (int i = 0; i < this.itemCheckers.Count; i++)
        {
            this.itemCheckers[i].CheckItem(col.gameObject);
        }
    }

    public void OnTriggerExit(Collider col)
    {
        this.collidedObjects.Remove(col.gameObject);
        for (int i = 0; i < this.itemCheckers.Count; i++)
        {
            this.itemCheckers[i].UncheckItem(col.gameObject);
        }
    }
}
