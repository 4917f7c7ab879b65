/*
 * Chooses and switches between the missions found among its child objects and holds the
 * mission-mode flag that Mission.Progress checks. At start it picks the level saved for the
 * selected animal, or the age index when the player has an AgeAbility, leaves only that child
 * active, and follows later age changes. Each switch saves the chosen level for the selected
 * animal.
 */
using System;
using GameCore;
using UnityEngine;

public class MissionManager : MonoBehaviour
{
    private static MissionManager instance;
    public Mission currentMission { get; private set; }
    public bool missionMode { get; private set; }
    private int currentLevel;
    [UnityEngine.HideInInspector]
    public Mission[] levels;
    private bool isOneAge;

    /// <summary>
    /// Found in the scene on first use and cached; returns null while none exists.
    /// </summary>
    public static MissionManager Instance
    {
        get
        {
            if (MissionManager.instance == null)
            {
                MissionManager.instance = UnityEngine.Object.FindObjectOfType<MissionManager>();
            }

            return MissionManager.instance;
        }
    }

    private void Start()
    {
        // An AngryAnimal project disables the manager, so missionMode stays false and
        // Mission.Progress does nothing.
        if (GameCore.GameManager.Instance.IsAngryAnimal)
        {
            base.gameObject.SetActive(false);
            return;
        }

        this.missionMode = (PlayerPrefs.GetInt("MissionsMode") != 0);
        // Levels are indexed in child order; the saved level and the age's selected value both
        // refer to this index.
        this.levels = base.GetComponentsInChildren<Mission>();
        this.currentLevel = PlayerPrefs.GetInt("currentLevel" + SaveManager.Instance.saveCell.CURRENT_ANIMAL);
        AgeAbility ability = global::Player.Instance.GetAbility<AgeAbility>();
        if (ability != null)
        {
            // The age selection overrides the saved level, and later age changes switch missions
            // through OnGrow.
            this.currentLevel = ability.selected;
            ability.Grew += new Action<AgeAbility>(this.OnGrow);
            if (ability.ages.Count <= 1)
            {
                this.isOneAge = true;
            }
        }
        else
        {
            this.isOneAge = true;
        }

        // Every mission is initialized, so generated tasks exist before any of them is played, but
        // only the current one stays active; the chosen index must be below the number of levels.
        for (int i = 0; i < this.levels.Length; i++)
        {
            this.levels[i].Initialize();
            this.levels[i].gameObject.SetActive(i == this.currentLevel);
        }

        this.currentMission = this.levels[this.currentLevel];
        this.currentMission.Activate();
    }

    private void OnGrow(AgeAbility ageAbility)
    {
        UnityEngine.Debug.Log("Возраст изменен! Смена миссии");
        this.SetMission(ageAbility.selected);
    }

    public void Restart()
    {
        if (this.missionMode)
        {
            Mission.Instance.Restart();
        }
    }

    /// <summary>
    /// Clears progress of tasks from index 1, then sets index 0 and calls NextTask, which clears
    /// task 0 and advances; e.g. with three tasks all progress is cleared and play resumes at index
    /// 1, while with one task NextTask ends the mission instead.
    /// </summary>
    public void Reset()
    {
        if (this.missionMode)
        {
            for (int i = 1; i < Mission.Instance.tasks.Count; i++)
            {
                Mission.Instance.tasks[i].ResetProgress();
            }

            Mission.Instance.currentTask = 0;
            Mission.Instance.NextTask();
        }
    }


    public void NextMission()
    {
        // Advances from the mission being played (picked by the saved level or by the age) and
        // wraps to the first mission after the last.
        int nextLevel = this.currentLevel + 1;
        if (nextLevel >= this.levels.Length)
        {
            nextLevel = 0;
        }

        this.currentMission.gameObject.SetActive(false);
        this.levels[nextLevel].gameObject.SetActive(true);
        this.currentMission = this.levels[nextLevel];
        this.currentLevel = nextLevel;
        // Initialize runs before Activate so a generated task exists before the saved task is
        // loaded.
        this.currentMission.Initialize();
        this.currentMission.Activate();
        PlayerPrefs.SetInt("currentLevel" + SaveManager.Instance.saveCell.CURRENT_ANIMAL, nextLevel);
    }

    /// <summary>
    /// Indexes past the end wrap to 0; unlike NextMission it does not call Initialize.
    /// </summary>
    public void SetMission(int index)
    {
        if (index >= this.levels.Length)
        {
            index = 0;
        }

        this.currentMission.gameObject.SetActive(false);
        this.levels[index].gameObject.SetActive(true);
        this.currentMission = this.levels[index];
        this.currentLevel = index;
        // Clears the saved progress before Activate loads it, so the mission resumes its saved
        // task at zero progress.
        this.currentMission.Restart();
        this.currentMission.Activate();
        PlayerPrefs.SetInt("currentLevel" + SaveManager.Instance.saveCell.CURRENT_ANIMAL, index);
    }
}
