/*
 * Marks the object as a point of interest on the map and counts one Scout step each time a player
 * enters its sphere trigger.
 */
using System;
using GameCore;
using UnityEngine;

[RequireComponent(typeof(MapMarkCreater))]
[RequireComponent(typeof(SphereCollider))]
public class PointOfInterest : MonoBehaviour
{
    private void Awake()
    {
        base.GetComponent<MapMarkCreater>().ObjectType = LegendPointType.PointOfInterest;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<global::Player>())
        {
            Mission.Progress(TaskType.Scout, 1);
        }
    }
}
