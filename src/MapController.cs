using UnityEngine;

/// <summary>
/// The map: its camera hangs cameraHeight above the player, and map marks are placed below that
/// height.
/// </summary>
public class MapController : MonoBehaviour
{
    private static MapController instance;

    public float cameraHeight = 100f;

    public static MapController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<MapController>();
            }

            return instance;
        }
    }
}
