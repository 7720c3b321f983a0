/*
 * Runs the versus example script through the host and checks what a new user would see printed.
 * Each fighter spawns at its map spawn point, first reports idle near 3.5 seconds, and the
 * script's input lines are echoed. The final line reports the zeni stored in the save file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// The start command's runs, read as a new user reads them.
public class HostTests : SceneTest
{
    [Fact]
    public void VersusExample_PrintsSpawnsIdleEachLineTheSceneRequestAndSavedZeni()
    {
        string root = AppContext.BaseDirectory;
        // Climbs parent folders from the test binaries until one holds the example folder.
        while (!Directory.Exists(Path.Combine(root, "example")))
            root = Path.GetDirectoryName(root);
        // Whoever wins, a result button asks for the menu scene.
        var input = File.ReadAllLines(Path.Combine(root, "example", "versus.txt")).Append("at 53 click BTN_MAIN_MENU");
        List<string> lines = Script("battle", input.ToArray());
        var map = UnityEngine.Object.FindObjectOfType<MapInfo>();
        string p1 = "Player_" + Info("Blaze").fighterName, p2 = "NPC_" + Info("Storm").fighterName;
        Assert.Contains($"0.02 {p1} spawns at {Pos(map.p1SpawmPoint)}", lines);
        Assert.Contains($"0.02 {p2} spawns at {Pos(map.p2SpawmPoint)}", lines);
        foreach (string f in new[] { p1, p2 })
        {
            // Field 0 is the time and field 2 the state name.
            string[] idle = lines.First(l => l.Contains(" " + f + " ") && l.Contains("StateID")).Split(' ');
            Assert.Equal("IdleStateID", idle[2]);
            Assert.InRange(float.Parse(idle[0]), 3.3f, 3.7f);
        }
        Assert.Contains("3.60 > axis Horizontal 1 0.4", lines);
        Assert.Contains("7.00 > press JUMP: no such control", lines);
        Assert.Contains("7.52 view PausePanel; buttons BTN_RESUME", lines);
        Assert.Contains(lines, l => l.EndsWith(" scene MainScene requested"));
        // The save file sits in the per-test temp folder set by the SceneTest constructor.
        int zeni = (int)JObject.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "save.json")))["zeni"];
        Assert.EndsWith(" end, zeni " + zeni, lines.Last());
    }

    static CharacterInfo Info(string fighter)
    {
        // The fighter's first level-data entry names its CharacterInfo resource.
        return (CharacterInfo)Resources.Load("CharacterInfo/" + ConfigDataManager.configFighter.records.First(r => r.name == fighter).GetLevelData()[0]);
    }

    static string Pos(Transform t)
    {
        // Format "0" rounds to whole units, so (3.6,-1.2) prints "(4,-1)".
        return $"({t.position.x:0},{t.position.y:0})";
    }
}
