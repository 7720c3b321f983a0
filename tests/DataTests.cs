/*
 * Checks the config tables, the JSON save file and the menu's daily task panel and help view as
 * the example host joins them. WriteSave writes the save an earlier run would leave, using short
 * keys: dt maps mission ids to a count n and a claimed flag ic. A test can therefore start the
 * menu on a chosen day with chosen progress. Row picks a task row's latest log line, and Progress
 * builds the text its labels and claim button should end with.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Config tables, the save, the daily task panel and the help view, as the example host joins them.
public class DataTests : SceneTest
{
    /// <summary>
    /// Daily mission rows in config order; index i holds the mission with id i + 1, as the table
    /// test asserts.
    /// </summary>
    static List<ConfigDailyMissionRecord> Missions { get { return ConfigDataManager.configDailyMission.records; } }
    static string SavePath { get { return Path.Combine(Application.persistentDataPath, "save.json"); } }

    // A save left by an earlier run, last played daysAgo days ago, with daily task counts (mission id, n).
    static void WriteSave(int zeni, int daysAgo, params (int id, int n)[] tasks)
    {
        var dt = new JObject();
        foreach (var t in tasks)
            dt[t.id.ToString()] = new JObject { ["n"] = t.n, ["ic"] = false };
        // lastLogin is daysAgo days before now, so 0 keeps today's tasks and 1 makes the menu
        // treat the save as from another day.
        File.WriteAllText(SavePath, new JObject { ["cv"] = 0, ["unlockCharacter"] = new JArray("Blaze"), ["zeni"] = zeni,
            ["lastLogin"] = DateTime.Now.AddDays(-daysAgo), ["dt"] = dt }.ToString());
    }

    static string Row(List<string> lines, int task)
    {
        // Last is used so the row's state after the latest click is read. It throws if the row was
        // never logged.
        return lines.Last(l => l.Contains($" view TASK_{task}:"));
    }

    static string Progress(int n, int target, bool claimed, bool claimable)
    {
        // For example, Progress(3, 5, false, true) ends with PROGRESS: 3/5, LBL_CLAIM "CLAIM" and
        // buttons BTN_CLAIM. Passing claimable false appends (off).
        return $"LBL_TASK_PROGRESS \"PROGRESS: {n}/{target}\", LBL_CLAIM \"{(claimed ? "CLAIMED" : "CLAIM")}\"; buttons BTN_CLAIM{(claimable ? "" : "(off)")}";
    }

    [Fact]
    public void ConfigTables_LoadAndServeTheAIAndTheFightersAssets()
    {
        // The prefabs come first: a CharacterInfo resolves the prefab names it holds when it is first loaded.
        Host.RegisterAssets();
        var fighters = ConfigDataManager.configFighter.records;
        // At least six fighters, because a new save unlocks the first six.
        Assert.True(fighters.Count >= 6);
        Assert.NotEmpty(ConfigDataManager.configBattleMap.records);
        // Mission ids must be exactly 1 to 5 in order, matching the id - 1 indexing used
        // elsewhere.
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Missions.Select(m => m.id));
        // One record per GameMode value, since the AI lookups index these records by (int)mode.
        Assert.Equal(Enum.GetNames(typeof(GameMode)).Length, ConfigDataManager.configGameMode.records.Count);
        foreach (ConfigGameModeRecord mode in ConfigDataManager.configGameMode.records)
        {
            GameDifficult d = mode.GetGameDifficult();
            Assert.True(Enum.IsDefined(typeof(GameDifficult), d), mode.name);
            List<ConfigAIRecord> levels = ConfigDataManager.configAI.GetAiLevel((int)d);
            Assert.All(levels, r => Assert.Equal((int)d, r.diffcult));
            // AIControl indexes this list by the npc's ai_level.
            Assert.True(levels.Count > fighters.Max(f => f.ai_level), mode.name);
        }
        // One past the last GameDifficult value, GetAiLevel must return an empty list rather than
        // another difficulty's rows.
        Assert.Empty(ConfigDataManager.configAI.GetAiLevel(Enum.GetNames(typeof(GameDifficult)).Length));
        foreach (ConfigFighterRecord f in fighters)
        {
            string[] names = f.GetLevelData();
            // At least two CharacterInfo names per fighter, one per power level.
            Assert.True(names.Length >= 2, f.name);
            foreach (string n in names)
            {
                var info = (CharacterInfo)Resources.Load("CharacterInfo/" + n);
                Assert.True(info != null, n);
                Assert.Equal(f.name, info.fighterName);
                Assert.True(info.normalMoveData.projectile.prefab != null && info.ultimateMoveData.projectile.prefab != null, n);
                // Every HitDataIndexName value must appear and no other index may. Distinct and
                // OrderBy make the check ignore duplicates and order.
                Assert.Equal(Enum.GetValues(typeof(HitDataIndexName)).Cast<HitDataIndexName>(),
                    info.hitDataList.Select(h => h.index).Distinct().OrderBy(i => i));
            }
        }
    }

    [Fact]
    public void Save_FirstRunUnlocksSixAndProgressReachesTheNextRunUnderShortNames()
    {
        // The first menu build writes the save that is read back here.
        Host.BuildMenu();
        JObject first = JObject.Parse(File.ReadAllText(SavePath));
        Assert.Equal(ConfigDataManager.configFighter.records.Take(6).Select(r => r.name), first["unlockCharacter"].Values<string>());
        Assert.Equal(0, (int)first["zeni"]);
        // What the result view does: pay zeni, then count a reward video and its daily mission.
        DataManager.I.AddZeni(25);
        // AddZeni writes the save at once.
        Assert.Contains("\"zeni\":25", File.ReadAllText(SavePath));
        // The view count is only bumped in memory; UpdateDailyMission then saves, and the written
        // text carries both.
        DataManager.I.saveData.rewardVideoView++;
        DataManager.I.UpdateDailyMission(4, 1);
        string text = File.ReadAllText(SavePath);
        Assert.Contains("\"cv\":0", text);
        Assert.Contains("\"dt\":{", text);
        Assert.Contains("\"4\":{\"n\":1,\"ic\":false}", text);
        Assert.Contains("\"rewardVideoView\":1", text);

        // Mission 4 now has count 1, so its claim pays its reward on top of the 25 and sets ic to
        // true, while the view count stays 1.
        List<string> lines = Script("menu", "at 0.5 click TASK_4/BTN_CLAIM", "at 1 end");
        Assert.Equal(1, DataManager.I.saveData.rewardVideoView);
        Assert.Contains("0.50 > click TASK_4/BTN_CLAIM", lines);
        Assert.Equal($"1.00 end, zeni {25 + Missions[3].reward}", lines.Last());
        Assert.Contains("\"4\":{\"n\":1,\"ic\":true}", File.ReadAllText(SavePath));
    }

    [Fact]
    public void Save_ANewDayStartsTheDailyTasksAndTheRewardVideoCountAfreshAndKeepsTheZeni()
    {
        // Yesterday's save has mission 1 at its target and mission 5 at 1; five video views are
        // then added by editing the JSON.
        WriteSave(30, 1, (1, Missions[0].target), (5, 1));
        JObject save = JObject.Parse(File.ReadAllText(SavePath));
        save["rewardVideoView"] = 5;
        File.WriteAllText(SavePath, save.ToString());
        List<string> lines = Script("menu", "at 0.5 click TASK_1/BTN_CLAIM", "at 1 end");
        // The new day resets both rows to 0 and unclaimable, so the click on TASK_1 is refused and
        // zeni stays 30.
        Assert.EndsWith(Progress(0, Missions[0].target, false, false), Row(lines, 1));
        Assert.EndsWith(Progress(0, Missions[4].target, false, false), Row(lines, 5));
        Assert.Contains("0.50 > click TASK_1/BTN_CLAIM: not interactable", lines);
        Assert.Equal("1.00 end, zeni 30", lines.Last());
        // The video view count is reset, and lastLogin moves to today.
        Assert.Equal(0, DataManager.I.saveData.rewardVideoView);
        Assert.Equal(DateTime.Today, DataManager.I.saveData.lastLogin.Date);
    }

    [Fact]
    public void DailyTasks_RowsShowTheirMissionAndAReachedTaskPaysOnceTowardMission5()
    {
        int t1 = Missions[0].target, t2 = Missions[1].target, t5 = Missions[4].target;
        // Mission 1 is 3 past its target; missions 2 and 5 are one short.
        WriteSave(0, 0, (1, t1 + 3), (2, t2 - 1), (5, t5 - 1));
        List<string> lines = Script("menu",
            "at 0.5 click TASK_2/BTN_CLAIM",
            "at 1 click TASK_1/BTN_CLAIM",
            "at 1.5 click TASK_1/BTN_CLAIM",
            "at 2 click TASK_5/BTN_CLAIM",
            "at 2.5 end");
        // The first log line of each row shows that mission's description and reward.
        for (int i = 0; i < Missions.Count; i++)
            Assert.StartsWith($"0.00 view TASK_{i + 1}: LBL_TASK_DESCRIPTION \"{Missions[i].desciption}\", LBL_REWARD \"x{Missions[i].reward}\", ", lines.First(l => l.Contains($" view TASK_{i + 1}:")));
        // Progress is capped at the target: t1 + 3 shows as t1/t1, and the row is claimable.
        Assert.EndsWith(Progress(t1, t1, false, true), lines.First(l => l.Contains(" view TASK_1:")));
        Assert.EndsWith(Progress(t2 - 1, t2, false, false), Row(lines, 2));
        // TASK_2 is short and refused. The second TASK_1 click is refused because the first one
        // claimed the row. The TASK_5 click goes through because claiming mission 1 raised mission
        // 5 to its target.
        Assert.Contains("0.50 > click TASK_2/BTN_CLAIM: not interactable", lines);
        Assert.Contains("1.50 > click TASK_1/BTN_CLAIM: not interactable", lines);
        Assert.Contains("2.00 > click TASK_5/BTN_CLAIM", lines);
        Assert.EndsWith(Progress(t1, t1, true, false), Row(lines, 1));
        Assert.EndsWith(Progress(t5, t5, true, false), Row(lines, 5));
        // Zeni holds exactly the two rewards paid, for missions 1 and 5.
        Assert.Equal($"2.50 end, zeni {Missions[0].reward + Missions[4].reward}", lines.Last());
    }

    // The panel's own checks, with the claim buttons pressed directly as a stale or double tap would.
    [Fact]
    public void DailyTasks_ClaimRulesHoldWithoutTheButtonsInteractableGate()
    {
        WriteSave(0, 0, (1, Missions[0].target), (2, Missions[1].target - 1));
        // The menu is built directly, without a script, so the panel's buttons can be pressed by
        // hand.
        Host.BuildMenu();
        var panel = UnityEngine.Object.FindObjectOfType<DailyTaskPanel>();
        Button claim1 = panel.dailyTaskList[0].BTN_CLAIM, claim2 = panel.dailyTaskList[1].BTN_CLAIM;

        // Invoking onClick directly skips the interactable gate, so the panel itself must refuse a
        // row that has not reached its target.
        claim2.onClick.Invoke();
        Assert.Equal(0, DataManager.I.zeni);
        Assert.False(DataManager.I.GetDailyMission(2).isClaimed);

        // Two presses on the reachable row; afterwards CheckDailyTask reports no claimable row.
        claim1.onClick.Invoke();
        claim1.onClick.Invoke();
        Assert.False(panel.CheckDailyTask());
        // A third press still pays only one reward, and mission 5 counts one claim.
        claim1.onClick.Invoke();
        Assert.Equal(Missions[0].reward, DataManager.I.zeni);
        Assert.Equal(1, DataManager.I.GetDailyMission(5).number);

        // Progress made after the claim leaves the row claimed and unclaimable.
        DataManager.I.UpdateDailyMission(1, 4);
        Assert.False(panel.CheckDailyTask());
        Assert.Equal($"PROGRESS: {Missions[0].target}/{Missions[0].target}", panel.dailyTaskList[0].LBL_TASK_PROGRESS.text);
        Assert.Equal("CLAIMED", panel.dailyTaskList[0].LBL_CLAIM.text);
        Assert.False(claim1.interactable);

        // Once mission 2 reaches its target, CheckDailyTask turns true and its claim button
        // becomes interactable.
        DataManager.I.UpdateDailyMission(2, 1);
        Assert.True(panel.CheckDailyTask());
        Assert.True(claim2.interactable);
    }

    [Fact]
    public void HelpView_ClosePlaysBackAndReturnsToTheViewUnderIt()
    {
        // The menu opens on the help view, and no MainView line is logged at the start.
        List<string> lines = Script("menu", "at 0.5 click BTN_CLOSE", "at 1 end");
        Assert.Contains("0.00 view HelpView; buttons BTN_CLOSE", lines);
        Assert.DoesNotContain("0.00 view MainView", lines);
        int click = lines.IndexOf("0.50 > click BTN_CLOSE");
        // After the close click, MainView is shown at 0.52 and the help view is hidden, in that
        // order, with the BACK menu sound.
        Assert.Equal(new[] { "0.52 view MainView", "0.52 view HelpView hidden" }, lines.Skip(click + 1).Take(2));
        Assert.Equal("MainView", ViewManager.current.name);
        Assert.Equal(MenuSoundIndex.BACK.ToString(), AudioManager.I.soundSource.clip.name);
    }
}
