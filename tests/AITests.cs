/*
 * Checks the computer fighter's behaviour by stepping the battle frame by frame and recording each
 * change of the NPC's state, together with the fighters' distance and the player's HP and state.
 * Watch builds that record and can drive the player through CF2Input, so the NPC has attacks to
 * block, counter or be hit by. Record looks up the AI tuning row selected by the battle's game
 * mode and the NPC's fighter row. Seeds set through UnityEngine.Random.InitState before a battle
 * is built make each run repeatable, so a test can search the record for one transition, such as a
 * move followed by a combo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ControlFreak2;
using UnityEngine;
using Xunit;

// The computer fighter, run by its seeded AIControl in the battle scene the example host builds.
public class AITests : SceneTest
{
    // One NPC state entry: the time, the state, the fighters' distance, the player's HP and state.
    record Entry(float T, StateID S, float Dist, float PlayerHP, StateID PlayerS);

    /// <summary>
    /// These player states count as attacking; every entry in which the NPC blocks or counters must
    /// show the player in one of them.
    /// </summary>
    static readonly StateID[] attacks = { StateID.AtkComboStateID, StateID.SuperMoveStateID, StateID.NormalMoveStateID, StateID.DashStateID };

    // Steps s seconds from the current frame and lists the NPC's state entries; when attack is set,
    // the player taps ATK every 1.3 s and walks at the NPC for the first 0.2 s of each period.
    List<Entry> Watch(float s, bool attack = false)
    {
        PlayerControl p = P;
        NpcControl n = Npc;
        var list = new List<Entry>();
        // The frame count is s divided by the host's step, rounded, so the watched span is as
        // close to s as whole frames allow.
        for (int f = 0; f < Math.Round(s / Host.Dt); f++)
        {
            if (attack)
            {
                // ATK is held only on frames that are multiples of 39, one frame per period, and
                // released on all others.
                CF2Input.SetButton("ATK", f % 39 == 0);
                // For the first 8 frames of each period the axis takes the sign of the x gap, so
                // the player walks toward the NPC; after that it is 0.
                CF2Input.SetAxis("Horizontal", f % 39 < 8 ? Mathf.Sign(n.transform.position.x - p.transform.position.x) : 0);
            }
            Engine.Step(Host.Dt);
            // Only changes are stored, so consecutive entries always differ in S; the first stored
            // entry is the state after one step.
            if (list.Count == 0 || list[list.Count - 1].S != n.stateID)
                list.Add(new Entry(Time.time, n.stateID, Vector3.Distance(p.transform.position, n.transform.position), p.HP, p.stateID));
        }
        return list;
    }

    static ConfigAIRecord Record(GameMode mode, int npc)
    {
        // The mode's difficult value selects the AI levels for that difficulty, and the fighter
        // row's ai_level indexes into that list.
        var levels = ConfigDataManager.configAI.GetAiLevel(ConfigDataManager.configGameMode.records[(int)mode].difficult);
        return levels[ConfigDataManager.configFighter.records[npc].ai_level];
    }

    [Fact]
    public void ClosesInOnAStandingPlayerAndStrikesInsideMeleeRange()
    {
        // A seed whose first task is the approach.
        UnityEngine.Random.InitState(4);
        Battle();
        List<Entry> e = Watch(8);
        // The range starts at 1 so that e[i - 1] exists and stops before the last entry so that
        // e[k + 1] exists. First throws if no move is followed by a combo within the 8 s.
        int k = Enumerable.Range(1, e.Count - 2).First(i => e[i].S == StateID.AtkComboStateID && e[i - 1].S == StateID.MoveStateID);
        Assert.True(e[k].Dist < e[k - 1].Dist, "the move did not close in");
        Assert.True(e[k].Dist <= Record(GameMode.VERSUS, 1).melee_range, "struck from " + e[k].Dist);
        // The next entry is taken at the NPC's next state change, after the combo, so the player's
        // HP there already includes the combo's damage.
        Assert.True(e[k + 1].PlayerHP < e[k].PlayerHP, "the combo did not hurt");
    }

    [Fact]
    public void ALongFightShowsKiBlastsChargeTransformSuperAndUltimate()
    {
        // Training keeps both alive; the fight runs until the NPC has transformed, at most 5 minutes.
        Battle(GameMode.TRANING);
        var e = new List<Entry>();
        // Watches in 30 s blocks, at most 10 of them, and stops early once the NPC's power level
        // is no longer 0.
        for (int n = 0; n < 10 && Npc.currentPowerLevel == 0; n++)
            e.AddRange(Watch(30));
        foreach (StateID s in new[] { StateID.NormalMoveStateID, StateID.ChargeEnergyStateID, StateID.SuperMoveStateID, StateID.UltimateMoveStateID })
            Assert.Contains(e, x => x.S == s);
        Assert.Equal(1, Npc.currentPowerLevel);
        // Transforming to level 1 also raises maxHP to that level's value.
        Assert.Equal(Npc.levelPowerInfo[1].maxHP, Npc.maxHP);
        Assert.Contains(e, x => x.PlayerS == StateID.HitNormalStateID || x.PlayerS == StateID.HitHardStateID);
    }

    [Fact]
    public void BlocksOrCountersAttacksAndDashesAtAPlayerChargingAnUltimate()
    {
        Battle();
        // The player attacks throughout, so the NPC has hits to guard against.
        List<Entry> e = Watch(30, true);
        var guards = e.Where(x => x.S == StateID.BlockStateID || x.S == StateID.CounterStateID).ToList();
        Assert.Contains(guards, x => x.S == StateID.BlockStateID);
        Assert.Contains(guards, x => x.S == StateID.CounterStateID);
        Assert.All(guards, x => Assert.Contains(x.PlayerS, attacks));

        // The script uses seed 1, holds CHARGE from 3.6 s for 0.5 s and presses KI at 4 s while
        // CHARGE is still held.
        List<string> log = Script("battle", "seed 1", "at 3.6 hold CHARGE 0.5", "at 4 press KI", "at 5 end");
        int ult = log.FindIndex(l => l.Contains("Player_Blaze UltimateMoveStateID"));
        Assert.True(ult >= 0, "no ultimate");
        // The NPC's log line right after the ultimate must be its dash, and the player's next own
        // line after that must be a hard hit.
        Assert.Contains("NPC_Storm DashStateID", log[ult + 1]);
        Assert.Contains("Player_Blaze HitHardStateID", log.Skip(ult + 2).First(l => l.Contains("Player_Blaze")));
    }

    [Fact]
    public void AHitStopsTheTaskAndAtHPZeroTheNPCDiesAndThePlayerWins()
    {
        Battle();
        List<Entry> e = Watch(12, true);
        var hurt = new[] { StateID.HitNormalStateID, StateID.HitHardStateID };
        // Finds a hit that interrupted a task, meaning it was entered from a state that is neither
        // a hurt state nor idle. The NPC must then return to idle, not to that task.
        int i = Enumerable.Range(1, e.Count - 1).First(k => hurt.Contains(e[k].S) && !hurt.Contains(e[k - 1].S) && e[k - 1].S != StateID.IdleStateID);
        Assert.Equal(StateID.IdleStateID, e.Skip(i).First(x => !hurt.Contains(x.S)).S);

        // With 1 HP left, the next hit that lands brings the NPC to zero.
        Npc.HP = 1;
        Watch(10, true);
        Assert.Equal(StateID.DeadStateID, Npc.stateID);
        Assert.Equal(StateID.WinStateID, P.stateID);
        Assert.True(GameManager.I.isWin);
    }

    [Fact]
    public void TheBattlesDifficultyPicksTheRecordAndDefendRateZeroNeverBlocks()
    {
        // For each mode, the time from the NPC's first idle to its next state must equal that
        // mode's action_delay, within -0.01 to +0.05 s.
        foreach (GameMode mode in new[] { GameMode.TRANING, GameMode.VERSUS, GameMode.SURVIVAL })
        {
            UnityEngine.Random.InitState(1);
            // The arguments are mode, player row 0, NPC row 1 and map 0.
            Host.BuildBattle(mode, 0, 1, 0);
            // Steps until the NPC first reaches idle; that moment is where its action delay is
            // measured from.
            do
                Engine.Step(Host.Dt);
            while (Npc.stateID != StateID.IdleStateID);
            float idle = Time.time, delay = Record(mode, 1).action_delay;
            Assert.InRange(Watch(2).First(x => x.S != StateID.IdleStateID).T - idle, delay - 0.01f, delay + 0.05f);
        }

        // In VERSUS, NPC row 2 has defend_rate 0, so over 30 s of attacks it must counter at least
        // once and never block.
        Assert.Equal(0, Record(GameMode.VERSUS, 2).defend_rate);
        UnityEngine.Random.InitState(1);
        Battle(GameMode.VERSUS, 0, 2);
        List<Entry> e = Watch(30, true);
        Assert.Contains(e, x => x.S == StateID.CounterStateID);
        Assert.DoesNotContain(e, x => x.S == StateID.BlockStateID);
    }
}
