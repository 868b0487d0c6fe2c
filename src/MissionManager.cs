/*
 * Tracks a mission as parallel tasks and goals arrays. CheckProgress counts a unit only when its
 * type fits the current task, and on reaching that task's goal it shows a message, advances the
 * index and zeroes progress.
 */
using UnityEngine;

/// <summary>
/// Counts the current task's progress from the units that are eaten or killed, and moves on to the
/// next task once its goal is reached.
/// </summary>
public class MissionManager : MonoBehaviour
{
    public enum UnitType
    {
        Player,
        PeacefulAnimal,
        Predator,
        Boss
    }

    private static MissionManager instance;

    public static MissionManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<MissionManager>();
            }
            return instance;
        }
    }

    public bool missionMode;

    public TaskType[] tasks;
    public int[] goals;
    public int currentTask;
    public int progress;

    public TaskType CurrentTask
    {
        // Past the last task this yields None, which Counts rejects, so progress stops once all
        // tasks are done.
        get { return currentTask < tasks.Length ? tasks[currentTask] : TaskType.None; }
    }

    public void CheckProgress(GameObject unit, UnitType unitType)
    {
        if (!Counts(CurrentTask, unitType))
            return;

        progress++;

        // With goals 2, 3, 3, 1 the second counted eat completes the first task.
        if (progress >= goals[currentTask])
        {
            LANRIDOR.GameManager.Instance.ShowInfo("Task complete!");
            currentTask++;
            progress = 0;
        }
    }

    public void Reset()
    {
        // Only progress is cleared; the current task stays.
        progress = 0;
    }

    bool Counts(TaskType task, UnitType unitType)
    {
        switch (task)
        {
            case TaskType.Eat:
                return unitType == UnitType.Player;
            case TaskType.KillPeacefulAnimal:
                return unitType == UnitType.PeacefulAnimal;
            case TaskType.KillPredator:
                return unitType == UnitType.Predator;
            case TaskType.KillBoss:
                return unitType == UnitType.Boss;
            default:
                return false;
        }
    }
}
