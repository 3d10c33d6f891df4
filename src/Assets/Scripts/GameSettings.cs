using System;
using System.Collections.Generic;
using OBTAVEL_Prototype;
using UnityEngine;
using UnityEngine.SceneManagement;

// The first visits of the game and of each scene, kept until they are over.
public enum firstGame
{
    firstEntry,
    firstOpenHangarScene,
    firstRefill,
    firstCarWash,
    firstPainting,
    firstTireService,
    firstTuning,
    firstWorkshop,
    firstCogwheelGame,
    firstPipingGame,
    firstBrokenMotorGame
}

// The tasks the hangar gives one after the other: "<hangar>_<variant>". The variant is what the task asks for:
// the payment of the refill ("terminal" or the check-out), the set of tyre damages (0..2), the broken engine
// detail of the workshop; car wash and painting have none, their number only tells the tasks apart.
public enum TaskSequence
{
    Refill_checkOut,
    TireService_0,
    CarWash_1,
    Workshop_motor,
    Painting_1,
    Refill_terminal,
    TireService_1,
    CarWash_2,
    Workshop_battery,
    Painting_2,
    TireService_2,
    Workshop_filter1,
    Finish
}

// The player's progress, kept in PlayerPrefs.
public static class GameSettings
{
    private const string moneyKey = "GameMoney";
    private const string hangarsKey = "Hangars";
    private const string taskKey = "Task";
    private const string rateKey = "RateModule";

    // The hangars the shop does not sell are open from the start.
    private const string startHangars = "Refill,TireService";

    public static int GetGameMoney()
    {
        return PlayerPrefs.GetInt(moneyKey, 0);
    }

    public static void SetGameMoney(int money)
    {
        PlayerPrefs.SetInt(moneyKey, money);
        PlayerPrefs.Save();
    }

    public static List<string> GetListHangars()
    {
        return new List<string>(PlayerPrefs.GetString(hangarsKey, startHangars).Split(','));
    }

    public static void SetNewHangar(string hangar)
    {
        List<string> hangars = GetListHangars();
        if (hangars.Contains(hangar))
            return;

        hangars.Add(hangar);
        PlayerPrefs.SetString(hangarsKey, string.Join(",", hangars.ToArray()));
        PlayerPrefs.Save();
    }

    public static TaskSequence GetCurrentTask()
    {
        return (TaskSequence)PlayerPrefs.GetInt(taskKey, 0);
    }

    // The scene that called it is played through once; the sequence goes on to the next task.
    public static void TaskIsComplete()
    {
        string first = "first" + SceneManager.GetActiveScene().name;
        if (Enum.IsDefined(typeof(firstGame), first))
            FirstGameOver((firstGame)Enum.Parse(typeof(firstGame), first));

        TaskIsComplete(Math.Min((int)GetCurrentTask() + 1, (int)TaskSequence.Finish));
    }

    public static void TaskIsComplete(int task)
    {
        PlayerPrefs.SetInt(taskKey, task);
        PlayerPrefs.Save();
    }

    public static string TaskForRefill()
    {
        return taskVariant(Scenes.Refill);
    }

    public static int GetNewTaskTireService()
    {
        return taskVariant(Scenes.TireService).ParseString();
    }

    public static string GetBrokenEngineDetail()
    {
        return taskVariant(Scenes.Workshop);
    }

    // The variant of the current task when it is this scene's; a scene opened another way (the shop hangar)
    // gets the variant of one of its tasks.
    private static string taskVariant(Scenes scene)
    {
        string[] task = GetCurrentTask().ToString().Split('_');
        if (task[0] == scene.ToString())
            return task[1];

        List<string> variants = new List<string>();
        foreach (string name in Enum.GetNames(typeof(TaskSequence)))
        {
            task = name.Split('_');
            if (task[0] == scene.ToString())
                variants.Add(task[1]);
        }
        return variants[UnityEngine.Random.Range(0, variants.Count)];
    }

    // true while the first time is not over.
    public static bool FirstGameState(firstGame first)
    {
        return PlayerPrefs.GetInt(first.ToString(), 1) == 1;
    }

    public static void FirstGameOver(firstGame first)
    {
        PlayerPrefs.SetInt(first.ToString(), 0);
        PlayerPrefs.Save();
    }

    public static void FirstGame(firstGame first)
    {
        PlayerPrefs.SetInt(first.ToString(), 1);
        PlayerPrefs.Save();
    }

    public static void NewGame()
    {
        PlayerPrefs.DeleteKey(moneyKey);
        PlayerPrefs.DeleteKey(hangarsKey);
        PlayerPrefs.DeleteKey(taskKey);
        FirstGameOver(firstGame.firstEntry);
    }

    // Whether the rate-me dialog is to be shown (once, the hangar clears it).
    public static bool GetRateModuleState()
    {
        return PlayerPrefs.GetInt(rateKey, 0) == 1;
    }

    public static void SetRateModuleState(bool state)
    {
        PlayerPrefs.SetInt(rateKey, state ? 1 : 0);
        PlayerPrefs.Save();
    }
}
