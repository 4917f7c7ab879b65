/*
 * Creates map legend marks for target transforms and moves each mark after its target every
 * LateUpdate. targets and marks are parallel lists: index i of one pairs with index i of the
 * other, and both are always removed together. A pair is dropped when either object is destroyed,
 * and a surviving mark is destroyed with it.
 */
using System.Collections.Generic;
using GameCore;
using UnityEngine;

/// <summary>
/// Makes the map's legend marks and keeps each one above its object; a mark goes when its object
/// does.
/// </summary>
public class MapLegendController : MonoBehaviour
{
    private static MapLegendController instance;

    // One mark prefab per LegendPointType, in the enum's order.
    public GameObject[] markPrefabs;

    private readonly List<Transform> targets = new List<Transform>();
    private readonly List<GameObject> marks = new List<GameObject>();

    public static MapLegendController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<MapLegendController>();
            }

            return instance;
        }
    }

    public GameObject CreateMapMark(LegendPointType type, Transform target, float height)
    {
        int index = (int)type;
        // Gives null for a null target or a type with no prefab slot, e.g. PointOfInterest (index
        // 3) with only three prefabs.
        if (target == null || markPrefabs == null || index >= markPrefabs.Length || markPrefabs[index] == null)
        {
            return null;
        }
        GameObject prefab = markPrefabs[index];
        // MapMarkCreater passes cameraHeight - 50, which is 50 with the default camera height of
        // 100.
        GameObject mark = Instantiate(prefab, target.position.XZ(height), prefab.transform.rotation);
        if (GameManager.Instance != null && GameManager.Instance.mapMarksContainer != null)
        {
            mark.transform.SetParent(GameManager.Instance.mapMarksContainer);
        }
        targets.Add(target);
        marks.Add(mark);
        return mark;
    }

    private void LateUpdate()
    {
        // Walking backwards keeps RemoveAt from skipping the pair that follows.
        for (int i = marks.Count - 1; i >= 0; i--)
        {
            // Unity's null test is also true for destroyed objects, which is how a gone target is
            // noticed.
            if (targets[i] == null || marks[i] == null)
            {
                if (marks[i] != null)
                {
                    Destroy(marks[i]);
                }
                targets.RemoveAt(i);
                marks.RemoveAt(i);
                continue;
            }
            marks[i].transform.position = targets[i].position.XZ(marks[i].transform.position);
        }
    }
}
