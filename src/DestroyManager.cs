using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Timed despawns: an object added here is destroyed when its time runs out, unless its timer is
/// refreshed or cancelled first.
/// </summary>
public class DestroyManager : MonoBehaviour
{
    private static DestroyManager instance;
    private static readonly Dictionary<GameObject, float> lifeTimes = new Dictionary<GameObject, float>();
    private static readonly Dictionary<GameObject, float> deadlines = new Dictionary<GameObject, float>();

    public static void Add(GameObject obj, float seconds)
    {
        if (instance == null)
        {
            // A new manager means the old scene and its timed objects are gone.
            lifeTimes.Clear();
            deadlines.Clear();
            instance = new GameObject("DestroyManager", typeof(DestroyManager)).GetComponent<DestroyManager>();
        }
        lifeTimes[obj] = seconds;
        deadlines[obj] = Time.time + seconds;
    }

    /// <summary>
    /// Starts the object's countdown again from its full time.
    /// </summary>
    public static void RefreshTimer(GameObject obj)
    {
        if (obj != null && lifeTimes.ContainsKey(obj))
        {
            deadlines[obj] = Time.time + lifeTimes[obj];
        }
    }

    public static void Cancel(GameObject obj)
    {
        if (obj != null)
        {
            lifeTimes.Remove(obj);
            deadlines.Remove(obj);
        }
    }

    private void Update()
    {
        List<GameObject> expired = new List<GameObject>();
        foreach (KeyValuePair<GameObject, float> deadline in deadlines)
        {
            if (deadline.Key == null || Time.time >= deadline.Value)
            {
                expired.Add(deadline.Key);
            }
        }
        foreach (GameObject obj in expired)
        {
            lifeTimes.Remove(obj);
            deadlines.Remove(obj);
            if (obj != null)
            {
                Destroy(obj);
            }
        }
    }
}
