/*
 * Runs one mission as an ordered list of tasks: the manager calls Initialize and then Activate,
 * gameplay reports events through the static Progress, and completing a task advances through
 * NextTask. The current task index and its progress are saved in PlayerPrefs under keys built from
 * the object's name and the selected animal index, so each animal keeps its own place. When the
 * list runs out, the mission either pays the win reward, hands over to the next mission, or
 * appends a freshly generated task.
 */
using System;
using System.Collections.Generic;
using GameCore;
using UnityEngine;

public class Mission : MonoBehaviour
{
    /// <summary>
    /// Guards Generate so it runs once per object however often Initialize is called.
    /// </summary>
    [System.NonSerialized]
    private bool initialized;

    private static Mission instance;
    public bool generate;
    public bool launchNext;
    public bool canWin;
    public TaskType[] availableTasksToGenerate;
    public List<Task> tasks;
    public int currentTask;
    public int winReward;
    private int curAnimal;

    /// <summary>
    /// Resolves through the manager, so it follows whichever mission the manager switched to last.
    /// </summary>
    public static Mission Instance
    {
        get
        {
            return MissionManager.Instance.currentMission;
        }
    }

    /// <summary>
    /// Returns false without touching any mission when there is no manager or mission mode is off;
    /// otherwise it forwards to the current mission and returns whether the task completed.
    /// </summary>
    public static bool Progress(TaskType progressType, int count)
    {
        if (MissionManager.Instance == null || !MissionManager.Instance.missionMode)
        {
            return false;
        }

        return Mission.Instance.TaskProgress(progressType, count);
    }

    /// <summary>
    /// Generates a task only on the first call when generate is set, but refreshes the animal index
    /// on every call because that index selects the saved keys.
    /// </summary>
    public void Initialize()
    {
        if (!initialized)
        {
            if (this.generate)
            {
                this.Generate();
            }

            this.initialized = true;
        }

        if (SaveManager.Instance && SaveManager.Instance.saveCell)
        {
            this.curAnimal = SaveManager.Instance.saveCell.CURRENT_ANIMAL;
        }
    }

    public void Activate()
    {
        if (SaveManager.Instance && SaveManager.Instance.saveCell)
        {
            this.curAnimal = SaveManager.Instance.saveCell.CURRENT_ANIMAL;
        }

        // Keys combine the object's name and the animal index, e.g. mission "Level1" with animal 2
        // reads "Mission_Level1_currentTask2"; missing keys give 0, so a fresh save starts at the
        // first task with no progress. The saved index must fall inside tasks.
        this.currentTask = PlayerPrefs.GetInt("Mission_" + base.name + "_currentTask" + this.curAnimal);
        int savedProgress = PlayerPrefs.GetInt("Mission_" + base.name + "_taskProgress" + this.curAnimal);
        this.tasks[this.currentTask].progress = savedProgress;
        this.tasks[this.currentTask].Activate();
    }

    public void Restart()
    {
        // Clears only the saved progress; the saved task index is kept, so the next Activate
        // resumes the same task from zero.
        PlayerPrefs.SetInt("Mission_" + base.name + "_taskProgress" + this.curAnimal, 0);
    }

    private void Generate()
    {
        // The prefs value is only a fallback, since InitDifficulty overwrites it for every type in
        // its switch.
        int difficulty = PlayerPrefs.GetInt("difficulty", 1);
        // With no tasks yet, Eat stands as the previous type, so the first generated task is never
        // Eat.
        TaskType previousType = TaskType.Eat;
        if (this.currentTask - 1 < this.tasks.Count && this.tasks.Count > 0)
        {
            if (this.currentTask < 0)
            {
                this.currentTask = 0;
            }

            // Compares against the last task in the list, so generation never gives the same type
            // twice in a row.
            previousType = this.tasks[this.tasks.Count - 1].type;
        }

        TaskType newType = TaskType.None;
        // Rerolls until the pick is neither None nor the previous type; when the player has a
        // KindAbility, hunters also reject plant tasks and non-hunters reject meat tasks by
        // resetting the pick to None.
        while (newType == TaskType.None || newType == previousType)
        {
            newType = this.availableTasksToGenerate.RandomItem<TaskType>();
            KindAbility ability = global::Player.Instance.GetAbility<KindAbility>();
            if (ability != null)
            {
                int currentAnimal = SaveManager.Instance.saveCell.CURRENT_ANIMAL;
                if (ability.Kinds[currentAnimal].isHunter)
                {
                    if (newType == TaskType.EatPlant || newType == TaskType.PreparePlant)
                    {
                        newType = TaskType.None;
                    }
                }

                if (!ability.Kinds[currentAnimal].isHunter)
                {
                    if (newType == TaskType.EatMeat || newType == TaskType.PrepareMeat)
                    {
                        newType = TaskType.None;
                    }
                }

                // Stops rolling when no type of the pool can be picked, which would otherwise loop
                // forever.
                if ((newType == TaskType.None || newType == previousType) && Array.TrueForAll(this.availableTasksToGenerate, t => t == TaskType.None || t == previousType
                    || (ability.Kinds[currentAnimal].isHunter ? t == TaskType.EatPlant || t == TaskType.PreparePlant : t == TaskType.EatMeat || t == TaskType.PrepareMeat)))
                {
                    UnityEngine.Debug.LogError("Невозможно сгенерировать квесты!");
                    return;
                }
            }
        }

        this.InitDifficulty(newType, ref difficulty);
        // Appends at the end, so when NextTask has just run past the last task, currentTask now
        // points at this new one.
        this.tasks.Add(new global::Task(newType, difficulty));
    }

    /// <summary>
    /// Sets a fixed difficulty per task type, e.g. KillBoss gets 1 and Destroy gets 4; a type
    /// outside the switch keeps the value passed in.
    /// </summary>
    private void InitDifficulty(TaskType type, ref int difficulty)
    {
        switch (type)
        {
            case TaskType.Eat:
                difficulty = 4;
                break;
            case TaskType.EatMeat:
                difficulty = 4;
                break;
            case TaskType.EatPlant:
                difficulty = 1;
                break;
            case TaskType.PrepareMeat:
                difficulty = 1;
                break;
            case TaskType.PreparePlant:
                difficulty = 1;
                break;
            case TaskType.KillPeacefulAnimal:
                difficulty = 4;
                break;
            case TaskType.KillPredator:
                difficulty = 1;
                break;
            case TaskType.KillBoss:
                difficulty = 1;
                break;
            case TaskType.Scout:
                difficulty = 1;
                break;
            case TaskType.Destroy:
                difficulty = 4;
                break;
            default:
                return;
        }
    }

    public void NextTask()
    {
        // Clears the finished task's progress before moving on, so revisiting it later starts from
        // zero.
        this.tasks[this.currentTask].progress = 0;
        this.currentTask++;
        if (this.currentTask >= this.tasks.Count)
        {
            // A winnable mission ends the level here: the reward is shown, added to money and the
            // game is won, and no task is activated.
            if (this.canWin)
            {
                GameCore.GameManager.Instance.levelReward.text = this.winReward.ToString();
                GameCore.GameManager.Instance.AddMoney(this.winReward);
                GameCore.GameManager.Instance.Win();
                return;
            }

            // Clears this mission's saved keys so it starts from the first task if played again,
            // then lets the manager switch missions.
            if (this.launchNext)
            {
                PlayerPrefs.SetInt("Mission_" + base.name + "_currentTask" + this.curAnimal, 0);
                PlayerPrefs.SetInt("Mission_" + base.name + "_taskProgress" + this.curAnimal, 0);
                MissionManager.Instance.NextMission();
            }
            else
            {
                this.Generate();
            }
        }
        else
        {
            // Saves the new index so Activate resumes at this task after a reload.
            PlayerPrefs.SetInt("Mission_" + base.name + "_currentTask" + this.curAnimal, this.currentTask);
        }

        // After a hand-over to the next mission, or a generation that added nothing, currentTask
        // is past the end and this guard skips activation.
        if (this.currentTask >= 0 && this.currentTask < this.tasks.Count)
        {
            this.tasks[this.currentTask].Activate();
        }
    }

    private bool TaskProgress(TaskType progressType, int count)
    {
        // Returns false while currentTask is past the end, e.g. after the mission was won, so
        // later events are ignored.
        if (this.currentTask < this.tasks.Count)
        {
            bool completed = this.tasks[this.currentTask].SetProgress(progressType, count);
            // A completed task saves progress 0 so the next task does not inherit its count.
            PlayerPrefs.SetInt("Mission_" + base.name + "_taskProgress" + this.curAnimal, (!completed) ? this.tasks[this.currentTask].progress : 0);
            if (completed)
            {
                this.NextTask();
            }

            return completed;
        }

        return false;
    }
}
