/*
 * Plays whole battles in the scene the example host builds and checks what the player sees and
 * what is saved afterwards. Shown reduces the reward view to one string: its title, reward and
 * bonus labels, then its visible buttons, or "hidden". Click fails the test on a button that is
 * not visible before it invokes the button's listeners. KO zeroes a fighter's HP and waits until
 * the reward view is due. Mission reads a daily mission's progress from DataManager, so each
 * outcome can be tied to the mission it advanced. Script runs the host's line script and returns
 * its time-stamped log.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using ControlFreak2;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The battle scene's flow as the example host joins it: intro, knockouts, the reward view and its
// buttons, survival runs, pause and training. Knockouts come from setting HP, as a last blow would.
public class BattleFlowTests : SceneTest
{
    /// <summary>
    /// Read through the in-game GUI singleton on each use and never cached, so a rebuilt battle's
    /// view is the one inspected.
    /// </summary>
    static RewardView View { get { return InGameGUI.I.rewardView; } }

    // Title, reward and bonus labels, then the shown buttons.
    static string Shown()
    {
        // Only buttons active in the hierarchy are listed, always in the order claim, claim with
        // ads, main menu, replay.
        var buttons = new[] { View.BTN_CLAIM, View.BTN_CLAIM_ADS, View.BTN_MAIN_MENU, View.BTN_REPLAY }.Where(b => b.activeInHierarchy);
        // When the view itself is inactive, the labels are ignored and the result is just
        // "hidden".
        return View.gameObject.activeInHierarchy
            ? $"{View.LBL_TITLE.text} {View.LBL_REWARD.text} {View.LBL_BONUS.text}; " + string.Join(" ", buttons.Select(b => b.name))
            : "hidden";
    }

    // A click lands only on a shown button, as a touch would.
    static void Click(GameObject button)
    {
        // If this fails, no player could have made the click, because the button is not visible.
        Assert.True(button.activeInHierarchy, button.name + " not shown");
        // The UnityEvent calls its listeners from a copy of the list, so a listener that adds or
        // removes listeners does not disturb this click.
        button.GetComponent<Button>().onClick.Invoke();
    }

    // The KO, then the fall and the two seconds before the reward view.
    static void KO(BaseCharacter f)
    {
        f.HP = 0;
        // 2.5 s covers the fall and the wait before the reward view. The knockout test sees the
        // view still hidden at 1.9 s and shown by 2.4 s.
        Seconds(2.5f);
    }

    static int Mission(int id)
    {
        // number is the progress count of the daily mission with this id.
        return DataManager.I.GetDailyMission(id).number;
    }

    [Fact]
    public void TheBattleBuildsTheNamedFightersAndPlaysTheIntro()
    {
        // Sets mode, fighters and map by name, clicks the menu button at 3.4 s while the intro is
        // still running, and ends the run at 3.6 s.
        List<string> log = Script("battle", "gameMode CAMPAIN", "player Frost", "npc Titan", "map Canyon", "at 3.4 click BTN_MENU", "at 3.6 end");
        // The regex cuts off each line's HP and position tail, leaving time, actor and event. The
        // click at 3.4 s is refused because the menu button appears only after both fighters reach
        // idle at 3.52 s.
        Assert.Equal(new[] { "0.02 Player_Frost spawns", "0.02 NPC_Titan spawns", "1.52 view READY", "2.72 view READY hidden", "2.72 view FIGHT",
            "3.40 > click BTN_MENU: not shown", "3.52 Player_Frost IdleStateID", "3.52 NPC_Titan IdleStateID", "3.60 end, zeni 0" },
            log.Select(l => Regex.Replace(l, " (HP|at) .*", "")));
        Assert.True(InGameGUI.I.menuBtn.activeSelf);
        Assert.False(GlobalGUI.I.loadBattle.gameObject.activeSelf);
        Assert.Equal("BATTLE", AudioManager.I.musicSource.clip.name);
        Assert.Equal("Canyon(Clone)", Object.FindObjectOfType<MapInfo>().name);
        // Each fighter gets one CharacterInfo per power level, loaded from Resources by fighter
        // name and level number.
        Assert.Equal(new[] { Resources.Load("CharacterInfo/Frost_1"), Resources.Load("CharacterInfo/Frost_2") }, P.levelPowerInfo);
        Assert.Equal(new[] { Resources.Load("CharacterInfo/Titan_1"), Resources.Load("CharacterInfo/Titan_2") }, Npc.levelPowerInfo);
        Assert.Same(Resources.Load("Avatar/frost"), InGameGUI.I.p1Hub.avatar.sprite);
        Assert.Same(Resources.Load("Avatar/titan"), InGameGUI.I.p2Hub.avatar.sprite);
        // Each fighter's opponent field must point at the other fighter.
        Assert.Same(Npc, P._oppenent);
        Assert.Same(P, Npc._oppenent);
    }

    [Fact]
    public void AKnockoutOpensTheRewardViewAndCountsTowardTheModesDailyMission()
    {
        Battle(GameMode.CAMPAIN);
        Npc.HP = 0;
        // 1.9 s after the knockout the view is still hidden; 0.5 s later it is shown. Together the
        // two checks bracket the delay.
        Seconds(1.9f);
        Assert.Equal("hidden", Shown());
        Seconds(0.5f);
        Assert.Equal("YOU WIN x20 x5; BTN_CLAIM BTN_CLAIM_ADS", Shown());
        // The CAMPAIN win advances mission 2. The VERSUS defeat below advances mission 1 and
        // leaves mission 2 at 1.
        Assert.Equal(1, Mission(2));

        Battle(GameMode.VERSUS);
        KO(P);
        Assert.Equal("DEFEAT x0 x0; BTN_MAIN_MENU BTN_REPLAY", Shown());
        Assert.Equal(1, Mission(1));
        Assert.Equal(1, Mission(2));
    }

    [Fact]
    public void ClaimPaysAndSavesTheRewardAndClaimWithAdsDoublesItOnceTheVideoFinishes()
    {
        Battle(GameMode.CAMPAIN);
        KO(Npc);
        Click(View.BTN_CLAIM);
        Assert.Equal("MainScene", SceneManager.requestedScene);
        // Running the menu reads the saved zeni back: 25, which is the reward 20 plus the bonus 5.
        Assert.EndsWith("end, zeni 25", Script("menu", "at 0.1 end").Last());

        Battle(GameMode.VERSUS);
        KO(Npc);
        Click(View.BTN_CLAIM_ADS);
        // Before the video has finished, claim with ads changes nothing and counts no video view.
        Assert.Equal("YOU WIN x15 x5; BTN_CLAIM BTN_CLAIM_ADS", Shown());
        Assert.Equal(0, DataManager.I.saveData.rewardVideoView);
        // With the video finished, the next click doubles the reward and bonus to x30 x10 and
        // hides the ads button.
        AdsManager.I.rewardVideoFinished = true;
        Click(View.BTN_CLAIM_ADS);
        Assert.Equal("YOU WIN x30 x10; BTN_CLAIM", Shown());
        Assert.Equal(1, DataManager.I.saveData.rewardVideoView);
        Assert.Equal(1, Mission(4));
        Click(View.BTN_CLAIM);
        Assert.Equal("MainScene", SceneManager.requestedScene);
        // 65 is the 25 saved by the first claim plus 30 and 10 from this one.
        Assert.EndsWith("end, zeni 65", Script("menu", "at 0.1 end").Last());
    }

    [Fact]
    public void AfterADefeatMainMenuAndReplayAskForTheNextScene()
    {
        Battle(GameMode.CAMPAIN);
        KO(P);
        Click(View.BTN_MAIN_MENU);
        Assert.Equal("MainScene", SceneManager.requestedScene);

        foreach (GameMode mode in new[] { GameMode.VERSUS, GameMode.SURVIVAL })
        {
            // The arguments are mode, player row, NPC row and map, which the GameManager tuple
            // below checks. The 3.6 s wait gets past the intro.
            Host.BuildBattle(mode, 2, 3, 1);
            Seconds(3.6f);
            KO(P);
            Click(View.BTN_REPLAY);
            Assert.NotNull(SceneManager.requestedScene);
            GameManager gm = GameManager.I;
            // Replay keeps the same fighters and map and resets the win flags, the bonus and the
            // KO count.
            Assert.Equal((mode, 2, 3, 1, false, false, 0f, 0), (gm.gameMode, gm.player, gm.npc, gm.map, gm.isWin, gm.isPrefectWin, gm.totalBonus, gm.koCount));
        }
    }

    [Fact]
    public void InSurvivalTheNextEnemyComesFromAboveAndAPlayerKOShowsTheRunsResult()
    {
        // NPC row 4 starts the survival run; the enemy that follows must be NPC_Vortex.
        Battle(GameMode.SURVIVAL, 0, 4);
        NpcControl first = Npc;
        Vector3 at = first.transform.position;
        first.HP = 0;
        Seconds(2.9f);
        // At 2.9 s the fallen NPC is still the opponent. By 3.1 s the next one has replaced it, 30
        // units above the spot where the first one fell, with no state yet.
        Assert.Same(first, P._oppenent);
        Seconds(0.2f);
        var next = (NpcControl)P._oppenent;
        Assert.Equal("NPC_Vortex", next.name);
        Assert.Equal(at + new Vector3(0, 30, 0), next.transform.position);
        Assert.Equal(StateID.NullStateID, next.stateID);
        // Within 3 more seconds the newcomer has entered a state.
        Seconds(3);
        Assert.NotEqual(StateID.NullStateID, next.stateID);
        // A strike at the fallen body, the newcomer out of reach beyond it, hurts nobody.
        P.transform.position = at - new Vector3(60, 0, 0);
        next.transform.position = new Vector3(600, at.y, 0);
        float hp = next.HP;
        P.AtkEvent("ATK_COMBO_0");
        // AtkEvent fires the combo's first hit at once; the newcomer's HP must not change.
        Assert.Equal(hp, next.HP);
        Assert.Equal("hidden", Shown());
        KO(P);
        // A player KO in survival ends the run with the RESULT title and counts toward mission 3.
        Assert.Equal("RESULT x10 x5; BTN_CLAIM BTN_CLAIM_ADS", Shown());
        Assert.Equal(1, Mission(3));
    }

    [Fact]
    public void ASurvivalRunSkipsThePlayersRowEndsAfterTheLastRowAndPaysPerKO()
    {
        // The player uses row 4 and the first enemy is row 3.
        Battle(GameMode.SURVIVAL, 4, 3);
        P.HP -= 100;
        Npc.HP = 0;
        Seconds(6.1f);
        // About 6 s after the KO, the next opponent is NPC_Vortex, and CheckEndSurvivalMode
        // already returns true with it in place.
        Assert.Equal("NPC_Vortex", P._oppenent.name);
        Assert.True(GameManager.I.CheckEndSurvivalMode());
        KO(P._oppenent);
        Assert.Equal("YOU WIN x20 x5; BTN_CLAIM BTN_CLAIM_ADS", Shown());
        // Despite the 100 HP lost, the two KOs give koCount 2 and totalBonus 5, and the last one
        // shows YOU WIN.
        Assert.Equal((2, 5f), (GameManager.I.koCount, GameManager.I.totalBonus));
    }

    [Fact]
    public void AWinAfterAnyLostHPHasNoBonus()
    {
        Battle(GameMode.CAMPAIN);
        // Losing even 1 HP makes the bonus x0.
        P.HP -= 1;
        KO(Npc);
        Assert.Equal("YOU WIN x20 x0; BTN_CLAIM BTN_CLAIM_ADS", Shown());
    }

    [Fact]
    public void TheFifthRewardVideoHidesTheAdsButtonOnWinAndResult()
    {
        Battle(GameMode.CAMPAIN);
        KO(Npc);
        // Four views are already counted, so this finished video is the fifth.
        DataManager.I.saveData.rewardVideoView = 4;
        AdsManager.I.rewardVideoFinished = true;
        Click(View.BTN_CLAIM_ADS);

        Battle(GameMode.VERSUS);
        KO(Npc);
        // From then on the ads button stays hidden, both on a later win and on a survival result.
        Assert.Equal("YOU WIN x15 x5; BTN_CLAIM", Shown());

        Battle(GameMode.SURVIVAL, 0, 4);
        Npc.HP = 0;
        Seconds(6.5f);
        KO(P);
        Assert.Equal("RESULT x10 x5; BTN_CLAIM", Shown());
    }

    // Sources of the fighter's sounds that are playing now.
    static int Playing(BaseCharacter f)
    {
        // Reads the private sounds array of the fighter's AudioHandle and each Sound's private
        // AudioSource by reflection. Renaming either field breaks this helper.
        var sounds = (Sound[])typeof(AudioHandle).GetField("sounds", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f.audioHandle);
        FieldInfo source = typeof(Sound).GetField("source", BindingFlags.NonPublic | BindingFlags.Instance);
        return sounds.Count(s => ((AudioSource)source.GetValue(s)).isPlaying);
    }

    static string Snapshot(BaseCharacter f)
    {
        // State, HP, KI and position together, so equal snapshots mean neither fighter changed.
        return $"{f.name} {f.stateID} HP {f.HP} KI {f.KI} at {f.transform.position}";
    }

    [Fact]
    public void TheMenuButtonPausesBothFightersAndTheirSoundAndResumeGoesOn()
    {
        // The same seeded fight twice, the second time paused for 2 s while the player charges
        // and the NPC's super move is under way; a block press while paused does nothing.
        string Fight(bool pause)
        {
            // Both runs use the same seed, so the unpaused fight is the reference for the paused
            // one.
            UnityEngine.Random.InitState(1);
            Battle();
            // CHARGE stays held through the pause; the BLOCK press made during the pause must
            // change nothing.
            CF2Input.SetButton("CHARGE", true);
            Seconds(0.7f);
            if (pause)
            {
                Assert.True(Playing(P) > 0 && Playing(Npc) > 0);
                string before = Snapshot(P) + Snapshot(Npc);
                Click(InGameGUI.I.menuBtn);
                Assert.True(InGameGUI.I.pausePanel.activeSelf);
                CF2Input.SetButton("BLOCK", true);
                Seconds(1);
                CF2Input.SetButton("BLOCK", false);
                Seconds(1);
                // Two seconds of pause leave both snapshots unchanged and every fighter sound
                // stopped.
                Assert.Equal(before, Snapshot(P) + Snapshot(Npc));
                Assert.Equal((0, 0), (Playing(P), Playing(Npc)));
                Click(InGameGUI.I.BTN_RESUME.gameObject);
                Assert.True(Playing(P) > 0 && Playing(Npc) > 0);
            }
            Seconds(1);
            return Snapshot(P) + Snapshot(Npc);
        }
        // One second after resuming, the paused run must equal the unpaused run, so the pause lost
        // and added nothing.
        Assert.Equal(Fight(false), Fight(true));
    }

    [Fact]
    public void InTrainingNeitherFighterLosesHP()
    {
        // The player presses ATK every 0.65 s until 30 s and each time walks right for 0.15 s.
        List<string> log = Script("battle", "gameMode TRANING", "seed 1", "at 3.6 press ATK every 0.65 until 30",
            "at 3.6 axis Horizontal 1 0.15 every 0.65 until 30", "at 30 end");
        Assert.Contains(log, l => l.Contains("Player_Blaze HitNormalStateID"));
        Assert.Contains(log, l => l.Contains("NPC_Storm HitNormalStateID"));
        Assert.Equal((P.maxHP, Npc.maxHP), (P.HP, Npc.HP));
        // Parses the number after " HP " in each log line; none may be below 1000.
        Assert.DoesNotContain(log, l => l.Contains(" HP ") && float.Parse(l.Split(" HP ")[1].Split(' ')[0]) < 1000);
    }
}
