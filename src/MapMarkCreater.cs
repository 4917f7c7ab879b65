using UnityEngine;

/// <summary>
/// Puts a legend mark of ObjectType on the map for this object.
/// </summary>
public class MapMarkCreater : MonoBehaviour
{
    public LegendPointType ObjectType;

    private void Start()
    {
        if (MapLegendController.Instance != null && MapController.Instance != null)
        {
            MapLegendController.Instance.CreateMapMark(ObjectType, transform, MapController.Instance.cameraHeight - 50);
        }
    }
}
