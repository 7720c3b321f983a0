/*
 * Loads the player's save from save.json in the persistent data folder, or builds a fresh one,
 * then resets daily progress when the last login fell on an earlier day. Each change writes the
 * whole save back to disk at once. Daily missions are created on first lookup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Player save: loaded in Awake from save.json, written back after every change.
/// </summary>
public class DataManager : SingletonMono<DataManager>
{
    public bool isSoundOn = true;
    public GameSaveData saveData;

    private string path;

    public int zeni
    {
        get
        {
            return saveData.zeni;
        }
    }

    void Awake()
    {
        // Save writes to this path, so no call may reach Save before Awake has run.
        path = Path.Combine(Application.persistentDataPath, "save.json");
        if (File.Exists(path))
        {
            saveData = JsonConvert.DeserializeObject<GameSaveData>(File.ReadAllText(path));
        }
        else
        {
            saveData = new GameSaveData();
            saveData.InitData();
        }
        // Daily tasks and the reward-video count start afresh on the first login of a day.
        if (saveData.lastLogin.Date != DateTime.Today)
        {
            saveData.dailyTask = new Dictionary<int, DailyTaskData>();
            saveData.rewardVideoView = 0;
        }
        // Stamped on every launch, so the next day's first launch sees an older date and clears
        // the tasks.
        saveData.lastLogin = DateTime.Now;
        Save();
    }

    public void Save()
    {
        File.WriteAllText(path, JsonConvert.SerializeObject(saveData));
    }

    public void AddZeni(int amount)
    {
        saveData.zeni += amount;
        Save();
    }

    /// <summary>
    /// A missing id gets a new default entry stored in the dictionary, so callers edit the stored
    /// object and the next Save keeps it.
    /// </summary>
    public DailyTaskData GetDailyMission(int id)
    {
        DailyTaskData task;
        if (!saveData.dailyTask.TryGetValue(id, out task))
        {
            task = new DailyTaskData();
            saveData.dailyTask[id] = task;
        }
        return task;
    }

    public void ClaimedDailyMission(int id)
    {
        GetDailyMission(id).isClaimed = true;
        Save();
    }

    public void UpdateDailyMission(int id, int amount)
    {
        // Progress adds up: a count of 2 plus an amount of 1 gives 3.
        GetDailyMission(id).number += amount;
        Save();
    }
}
