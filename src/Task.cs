using System;
using UnityEngine;

/// <summary>
/// One step of a mission: done when reports of its type add up to the target.
/// </summary>
[Serializable]
public class Task
{
    public TaskType type;
    public int target = 1;
    public int progress;

    public Task()
    {
    }

    public Task(TaskType type, int target)
    {
        this.type = type;
        this.target = target;
    }

    public void Activate()
    {
        Debug.Log("Task: " + type + " " + progress + "/" + target);
    }

    /// <summary>
    /// Reports of another type are ignored. Returns true once the target is reached.
    /// </summary>
    public bool SetProgress(TaskType type, int count)
    {
        if (type != this.type)
        {
            return false;
        }
        progress += count;
        Debug.Log("Task: " + type + " " + progress + "/" + target);
        return progress >= target;
    }

    public void ResetProgress()
    {
        progress = 0;
    }
}
