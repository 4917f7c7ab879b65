using UnityEngine;

/// <summary>
/// The scene's shared prefabs and points, found once in the scene.
/// </summary>
public class GamePrefabs : MonoBehaviour
{
    private static GamePrefabs prefabs;

    public GameObject childGrowUpParticles;
    public GameObject mapMark;
    public Transform[] carPoints;
    public Animal[] allies;
    public Canvas canvasHealthBar;
    public GameObject mannequinCamera;

    public static GamePrefabs Prefabs
    {
        get
        {
            if (prefabs == null)
            {
                prefabs = FindObjectOfType<GamePrefabs>();
            }

            return prefabs;
        }
    }
}
