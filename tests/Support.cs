using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Scenes built and run as the example host does; each test class gets a save folder of its own.
public abstract class SceneTest
{
    protected SceneTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "scene-test-" + Guid.NewGuid()));
        UnityEngine.Random.InitState(1);
    }

    protected PlayerControl P { get { return UnityEngine.Object.FindObjectOfType<PlayerControl>(); } }
    protected NpcControl Npc { get { return UnityEngine.Object.FindObjectOfType<NpcControl>(); } }

    // Runs an input file's lines through the host and returns what it printed.
    protected static List<string> Script(string scene, params string[] lines)
    {
        var w = new StringWriter();
        Host.Run(scene, lines, w);
        return w.ToString().Split('\n').Select(l => l.TrimEnd()).Where(l => l.Length > 0).ToList();
    }

    // Builds the battle scene and plays its intro, up to the moment both fighters are idle.
    protected static void Battle(GameMode mode = GameMode.VERSUS, int player = 0, int npc = 1)
    {
        Host.BuildBattle(mode, player, npc, 0);
        Seconds(3.6f);
    }

    protected static void Seconds(float s)
    {
        for (int i = 0; i < Math.Round(s / Host.Dt); i++)
            Engine.Step(Host.Dt);
    }
}
