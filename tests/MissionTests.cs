/*
 * Tests missions: tasks moved on by reports, wins and their rewards, the age bought deciding the
 * mission, generated task lists, restart and reset, the records panel and the tutorial.
 * StartMissions starts the program, adds 1000 money, types any given menu commands and enters the
 * game. KillADeer kills a peaceful bot with food. Progress is driven either by playing through
 * typed commands or by calling Mission.Progress with a task type and amount. Its bool result tells
 * whether the current task accepted the report, and the effects are read from MissionManager,
 * GameManager and PlayerPrefs.
 */
using System.Linq;
using GameCore;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MissionTests
{
    private static void StartMissions(params string[] menu)
    {
        Play.Start();
        GameManager.Instance.AddMoney(1000);
        Play.EnterGame(menu);
    }

    private static Bot KillADeer()
    {
        // The first peaceful bot with a Food component counts as the deer. Its 1000-point hit from
        // the player must report true.
        Bot deer = Object.FindObjectsOfType<Bot>().First(b => b.side == Animal.Side.Peaceful && b.GetComponent<Food>() != null);
        Assert.True(deer.GetAbility<Health>().ApplyDamage(Player.Instance.GetAbility<AttackAbility>(), "bitten", 1000f, true));
        return deer;
    }

    [Fact]
    public void MissionIsWonByEatingAndScouting()
    {
        StartMissions();
        // Walking 1.5 seconds reaches food, and Eat finishes task 0. The current task index 1 is
        // then saved for Mission0.
        Play.Type("axis Forward 1", "wait 1.5", "axis Forward 0", "click Eat", "wait 2");
        Mission mission = MissionManager.Instance.currentMission;
        Assert.Equal("Mission0", mission.name);
        Assert.Equal(1, PlayerPrefs.GetInt("Mission_Mission0_currentTask0"));
        // A report of another type than the current task's (Scout) does not move it.
        Assert.False(Mission.Progress(TaskType.Eat, 1));
        Assert.Equal(1, mission.currentTask);
        Assert.Equal(0, mission.tasks[1].progress);
        // Walking back for eleven seconds finishes the scouting task and wins. The game pauses,
        // and the 100 reward makes the 1000 money 1100, with three stars saved.
        Play.Type("axis Forward -1", "wait 11", "axis Forward 0");
        Assert.Equal(GameManager.GameState.Win, GameManager.Instance.state);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(1100, SaveManager.Instance.saveCell.MONEY);
        Assert.Equal("100", Play.Get<Text>("LevelReward").text);
        Assert.Equal(3, PlayerPrefs.GetInt("levelStars0"));
        // From the win screen on into the next mission, which runs.
        Assert.Contains("Task: KillPeacefulAnimal 0/1", Play.Output(() => Play.Type("click NextMission")));
        Assert.Equal(GameManager.GameState.Game, GameManager.Instance.state);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Program.Find("WinPanel").activeSelf);
        Assert.Equal("Mission1", MissionManager.Instance.currentMission.name);
        KillADeer();
        Assert.Equal(1, PlayerPrefs.GetInt("Mission_Mission1_currentTask0"));
    }

    [Fact]
    public void GrowingSwitchesTheMissionAndLaunchNextMovesOn()
    {
        // The age bought in the menu picks the mission; the saved level stays the menu's 0.
        StartMissions("click ShopButton", "click AgesTab", "click BuyAge", "click CloseShop");
        // The bought age starts Mission1 with Mission0 hidden, while the saved level stays 0.
        Assert.Equal("Mission1", MissionManager.Instance.currentMission.name);
        Assert.False(Program.Find("Mission0").activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("currentLevel0"));

        Bot deer = KillADeer();
        Assert.Equal(1, PlayerPrefs.GetInt("Mission_Mission1_currentTask0"));
        // Eating the deer finishes Mission1. The game switches to Mission2 without a win screen,
        // saves level 2 and clears Mission1's saved task index.
        deer.GetComponent<Food>().Eat(Player.Instance.GetAbility<EatAbility>(), 1000f);
        Assert.Equal("Mission2", MissionManager.Instance.currentMission.name);
        Assert.True(Program.Find("Mission2").activeSelf);
        Assert.Equal(2, PlayerPrefs.GetInt("currentLevel0"));
        Assert.Equal(0, PlayerPrefs.GetInt("Mission_Mission1_currentTask0"));
        Assert.Equal(GameManager.GameState.Game, GameManager.Instance.state);
        Assert.Equal(750, SaveManager.Instance.saveCell.MONEY);
        // The adult's mission ends in growing up to the elder.
        Mission.Progress(TaskType.FindFemale, 1);
        // Lowering the rock's health by 100 finishes the task between finding a female and killing
        // a predator. After those three, task 3 is GrowUp.
        Play.Get<Destroyable>("Rock").Health -= 100f;
        Mission.Progress(TaskType.KillPredator, 1);
        Assert.Equal(TaskType.GrowUp, MissionManager.Instance.currentMission.tasks[3].type);
        Assert.Equal(3, MissionManager.Instance.currentMission.currentTask);
        // Buying the next age fulfils GrowUp and wins the game.
        Play.Type("click ShopButton", "click AgesTab", "click BuyAge");
        Assert.Equal(GameManager.GameState.Win, GameManager.Instance.state);
    }

    [Fact]
    public void GeneratedTasksFitAHunterOrAPlantEater()
    {
        // Animals 0 and 2 are run on the last level, whose tasks are generated as the previous
        // ones are finished.
        foreach (int animal in new[] { 0, 2 })
        {
            Play.Start();
            SaveManager.Instance.saveCell.CURRENT_ANIMAL = animal;
            Play.Type("click Missions", "wait 6");
            MissionManager manager = MissionManager.Instance;
            manager.SetMission(manager.levels.Length - 1);
            Mission mission = manager.currentMission;
            for (int i = 0; i < 30; i++)
            {
                Task task = mission.tasks[mission.currentTask];
                // Each report gives the current task its full target, so every pass finishes one
                // task. Thirty passes leave 31 tasks.
                Assert.True(Mission.Progress(task.type, task.target));
            }
            TaskType forbidden = animal == 0 ? TaskType.EatPlant : TaskType.EatMeat;
            Assert.Equal(31, mission.tasks.Count);
            Assert.DoesNotContain(mission.tasks, t => t.type == forbidden);
            // Zip pairs each task with the one before it, so no two tasks in a row share a type.
            Assert.All(mission.tasks.Skip(1).Zip(mission.tasks), p => Assert.NotEqual(p.First.type, p.Second.type));
            // A pool with nothing to give but the last task's type gives up instead of rolling on.
            Task last = mission.tasks[mission.currentTask];
            mission.availableTasksToGenerate = new[] { last.type, forbidden };
            // A pool holding only the last type and the forbidden one logs an error. No task is
            // added, and the count stays at 31.
            Assert.Contains("Error: ", Play.Output(() => Mission.Progress(last.type, last.target)));
            Assert.Equal(31, mission.tasks.Count);
        }

        // Tasks made up after preset ones follow the last preset one.
        Play.Start();
        Play.Type("click Missions");
        // The loop steps one frame at a time until the game scene is active, so the mission
        // objects exist.
        while (SceneManager.GetActiveScene().name != "game")
        {
            Program.Step(1);
        }
        Mission made = Object.FindObjectsOfType<Mission>().Last();
        made.tasks.Add(new Task(TaskType.Scout, 1));
        // One frame after a Scout task is added, a second task follows it, and it is not another
        // Scout.
        Program.Step(1);
        Assert.Equal(2, made.tasks.Count);
        Assert.NotEqual(TaskType.Scout, made.tasks[1].type);
    }

    [Fact]
    public void RestartClearsTheTaskProgressAndResetGoesBackToTheSecondTask()
    {
        StartMissions();
        MissionManager manager = MissionManager.Instance;
        manager.SetMission(manager.levels.Length - 1);
        Mission mission = manager.currentMission;
        // Tasks with a target of 1 are finished one by one. The report after them leaves a task
        // with one unit of progress saved.
        while (mission.tasks[mission.currentTask].target == 1)
        {
            Mission.Progress(mission.tasks[mission.currentTask].type, 1);
        }
        Mission.Progress(mission.tasks[mission.currentTask].type, 1);
        string key = "Mission_" + mission.name + "_taskProgress0";
        Assert.Equal(1, PlayerPrefs.GetInt(key));
        // RestartMission sets the saved progress back to 0.
        Play.Type("click RestartMission");
        Assert.Equal(0, PlayerPrefs.GetInt(key));

        manager.SetMission(2);
        Assert.True(Mission.Progress(TaskType.FindFemale, 1));
        // Finding a female and breaking the rock leave Mission2 at task 2. ResetMission sets it
        // back to task 1 and saves that.
        Play.Get<Destroyable>("Rock").Health -= 100f;
        Assert.Equal(2, manager.currentMission.currentTask);
        Play.Type("click ResetMission");
        Assert.Equal(1, manager.currentMission.currentTask);
        Assert.Equal(1, PlayerPrefs.GetInt("Mission_Mission2_currentTask0"));
    }

    [Fact]
    public void RecordsShowDistanceAndKills()
    {
        StartMissions();
        Play.Type("axis Forward 1", "wait 2", "axis Forward 0");
        float meters = RecordsCounter.Instance.meters;
        // Two seconds of walking give between 2 and 10 meters. Two more seconds of turning while
        // walking add over 2.
        Assert.InRange(meters, 2f, 10f);
        Play.Type("axis Horizontal 1", "axis Forward 1", "wait 2");
        Assert.True(RecordsCounter.Instance.meters > meters + 2f);
        Bot deer = KillADeer();
        Bot other = Object.FindObjectsOfType<Bot>().First(b => b != deer && b.side != Animal.Side.Ally && b.GetAbility<Health>() != null);
        // The other bot dies from its own damage, so only the deer the player killed is counted.
        other.GetAbility<Health>().ApplyDamage(other, "fell", 1000f, true);
        Play.Type("axis Horizontal 0", "axis Forward 0");
        // The distance text truncates the meters to an int. For example, 7.8 shows as "7 meters".
        Assert.Equal((int)RecordsCounter.Instance.meters + " meters", Play.Get<Text>("Records/Distance").text);
        Assert.Equal("1 killed", Play.Get<Text>("Records/Killed").text);
        Assert.Equal("0 allies", Play.Get<Text>("Records/Allies").text);
    }

    [Fact]
    public void TutorialPausesOnTheFirstGameAndWhenOpenedFromThePlay()
    {
        Play.Start();
        Play.Type("click Missions", "wait 6");
        // The first game opens in the Tutorial state with time stopped and the move panel shown.
        Assert.Equal(GameManager.GameState.Tutorial, GameManager.Instance.state);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Program.Find("TutorialMove").activeSelf);
        Play.Type("click Next");
        Assert.False(Program.Find("TutorialMove").activeSelf);
        Assert.True(Program.Find("TutorialEat").activeSelf);
        // The third Next ends the tutorial, resumes time and saves it as done.
        Play.Type("click Next", "click Next");
        Assert.Equal(GameManager.GameState.Game, GameManager.Instance.state);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Program.Find("Tutorial").activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("tutorialDone"));

        // Help reopens the tutorial with time stopped, and three Nexts close it again.
        Play.Type("click Help");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Program.Find("TutorialMove").activeInHierarchy);
        Play.Type("click Next", "click Next", "click Next");
        Assert.Equal(GameManager.GameState.Game, GameManager.Instance.state);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Program.Find("Tutorial").activeSelf);

        PlayerPrefs.Save();
        Play.Restart(Application.persistentDataPath);
        // With the done flag saved, the next start goes straight into play.
        Play.Type("click Missions", "wait 6");
        Assert.Equal(GameManager.GameState.Game, GameManager.Instance.state);
        Assert.False(Program.Find("Tutorial").activeSelf);
    }
}
