/*
 * Totals the distance the player covers by summing per-frame displacement, and pushes meters,
 * kills and allies to the UI every frame.
 */
using System;
using GameCore;
using UnityEngine;

public class RecordsCounter : MonoBehaviour
{
    private static RecordsCounter instance;
    public float meters;
    public int killedAnimals;
    public float killedReward;
    public int allies;
    public int spawnedAnimals;
    private Vector3 prevPlayerPos;

    public static RecordsCounter Instance
    {
        get
        {
            if (RecordsCounter.instance == null)
            {
                RecordsCounter.instance = UnityEngine.Object.FindObjectOfType<RecordsCounter>();
            }

            return RecordsCounter.instance;
        }
    }

    private void Start()
    {
        this.meters = 0f;
        this.killedAnimals = 0;
        this.allies = 0;
        // Starting from the player's current position keeps the first frame from counting the
        // distance from the origin.
        this.prevPlayerPos = Player.Instance.transform.position;
    }

    private void Update()
    {
        // Sums the straight-line steps between frames, e.g. three frames of 0.5 give 1.5, which
        // the int cast below shows as 1.
        this.meters += Vector3.Distance(Player.Instance.transform.position, this.prevPlayerPos);
        this.prevPlayerPos = Player.Instance.transform.position;
        UIController.Instance.UpdateRecords((int)this.meters, this.killedAnimals, this.allies);
    }
}
