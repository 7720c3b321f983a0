/*
 * Exercises each player move by setting CF2Input buttons and axes and stepping the engine, then
 * checking state, HP, KI and position after fixed waits. Press holds a button for exactly one
 * engine step, Put places a fighter on the plane, and Drops records every HP decrease frame by
 * frame so multi-hit moves can be compared hit by hit. Damage is read from the player's own hit
 * data through Dame. The checks take 1000 HP and 50 KI as both fighters' starting values.
 */
using System.Collections.Generic;
using ControlFreak2;
using UnityEngine;
using Xunit;
using static HitDataIndexName;

// The player's moves in the battle scene. P spawns at (-200,-200), the NPC at (200,-200);
// the map spans x -600..600, y -200 (ground)..400 (sky). Where a move is the player's own, the NPC
// is switched off (Npc.enabled = false): its AI would only add noise, yet hits still reach it.
public class FighterTests : SceneTest
{
    static void Press(string b)
    {
        // Held for exactly one step and then released, so the move sees a single press.
        CF2Input.SetButton(b, true);
        Engine.Step(Host.Dt);
        CF2Input.SetButton(b, false);
    }

    static void Put(BaseCharacter f, float x, float y) { f.transform.position = new Vector3(x, y, 0); }

    static Vector3 Pos(BaseCharacter f) { return f.transform.position; }

    /// <summary>
    /// Also used for hits the NPC deals, so those checks assume both fighters share these damage
    /// values.
    /// </summary>
    int Dame(HitDataIndexName i) { return P.GetHitData(i).dame; }

    // Steps frame by frame and returns each drop of the fighter's HP.
    static List<float> Drops(BaseCharacter f, float s)
    {
        var d = new List<float>();
        // hp is re-read after every step, so each entry is one frame's loss; frames with no loss
        // add nothing.
        for (float hp = f.HP, t = 0; t < s; t += Host.Dt, hp = f.HP)
        {
            Engine.Step(Host.Dt);
            if (f.HP < hp) d.Add(hp - f.HP);
        }
        return d;
    }

    [Fact]
    public void Move_StaysInMapFacingOpponent_ReleaseIdles()
    {
        Battle();
        Npc.enabled = false;
        CF2Input.SetAxis("Horizontal", 1);
        CF2Input.SetAxis("Vertical", 1);
        Seconds(4);
        Assert.Equal(StateID.MoveStateID, P.stateID);
        // Holding right and up for 4 s ends in the map's top-right corner.
        Assert.Equal(new Vector3(600, 400, 0), Pos(P));
        // The player is now right of the NPC, so it faces left and its body is mirrored, with x
        // scale -1.
        Assert.False(P.isFacingRight);
        Assert.Equal(-1, P.bodyTrans.localScale.x);
        CF2Input.SetAxis("Horizontal", 0);
        CF2Input.SetAxis("Vertical", 0);
        Seconds(0.1f);
        Assert.Equal(StateID.IdleStateID, P.stateID);
    }

    [Fact]
    public void Combo_FourChainedStrikesLandAndRefundKI()
    {
        Battle();
        Npc.enabled = false;
        // 80 units from the NPC at x 200, inside melee reach.
        Put(P, 120, -200);
        var hit = new[] { ATK_COMBO_0, ATK_COMBO_1, ATK_COMBO_2, ATK_COMBO_3 };
        for (int i = 0; i < 4; i++)
        {
            float hp = Npc.HP;
            Press("ATK");
            // 0.28 s after each press the strike has landed; the first three put the NPC in a
            // normal hit, the fourth in a hard hit.
            Seconds(0.28f);
            Assert.Equal(StateID.AtkComboStateID, P.stateID);
            Assert.Equal(hp - Dame(hit[i]), Npc.HP);
            Assert.Equal(i < 3 ? StateID.HitNormalStateID : StateID.HitHardStateID, Npc.stateID);
        }
        Seconds(0.3f);
        Assert.Equal(StateID.IdleStateID, P.stateID);
        // Each landed strike refunds 5 KI: 50 + 4 × 5 = 70.
        Assert.Equal(50 + 4 * 5, P.KI);
    }

    // Contact stops the lunge (~30 of its ~56 units); a guarded strike does no damage and refunds
    // nothing; a landed one refunds nothing at the KI cap.
    [Theory]
    [InlineData(true, 50, 50)]
    [InlineData(false, 100, 100)]
    public void ComboContact_StopsLunge_BlockAndCapRules(bool guarded, float ki, float kiAfter)
    {
        Battle();
        Npc.enabled = false;
        if (guarded) Npc.ChangeState(Npc.blockState);
        Put(P, 100, -200);
        P.KI = ki;
        Press("ATK");
        Seconds(0.6f);
        // From x 100, the lunge stops between 125 and 135 on contact.
        Assert.InRange(Pos(P).x, 125, 135);
        // When guarded, HP stays 1000 and KI stays 50. When unguarded at 100 KI, the damage lands
        // and KI stays at 100.
        Assert.Equal(guarded ? 1000 : 1000 - Dame(ATK_COMBO_0), Npc.HP);
        Assert.Equal(kiAfter, P.KI);
    }

    [Fact]
    public void Block_GuardsNormalAndHard_BrokenLands()
    {
        Battle();
        Npc.enabled = false;
        // The NPC stands 80 units left of the player.
        Put(Npc, -120, -200);
        CF2Input.SetButton("BLOCK", true);
        Seconds(0.1f);
        // With BLOCK held, combo strikes 0 and 3 do no damage and leave the block in place; the
        // ultimate's hit breaks it.
        Npc.AtkEvent("ATK_COMBO_0");
        Npc.AtkEvent("ATK_COMBO_3");
        Assert.Equal(StateID.BlockStateID, P.stateID);
        Assert.Equal(1000, P.HP);
        Npc.AtkEvent("ULTIMATE_MOVE_0");
        Assert.Equal(StateID.HitNormalStateID, P.stateID);
        Assert.Equal(1000 - Dame(ULTIMATE_MOVE_0), P.HP);
    }

    [Fact]
    public void Charge_RaisesKIByRecoverySpeedUpToMax()
    {
        Battle();
        Npc.enabled = false;
        CF2Input.SetButton("CHARGE", true);
        // The first 0.5 s covers entering the charge. The next 0.5 s must add recoverySpd × 0.5
        // KI; precision 0 compares whole numbers.
        Seconds(0.5f);
        float ki = P.KI;
        Seconds(0.5f);
        Assert.Equal(StateID.ChargeEnergyStateID, P.stateID);
        Assert.Equal(P.currentPowerData.chargeEnergyData.recoverySpd * 0.5f, P.KI - ki, 0);
        Seconds(2);
        // Two more seconds bring KI to maxKI, allowing up to one unit over.
        Assert.InRange(P.KI, P.maxKI, P.maxKI + 1);
    }

    // Then, at the last level, a full-KI charge does nothing but idle.
    [Fact]
    public void Transform_AtFullKI_NextLevelGainsMaxHP()
    {
        Battle();
        Npc.enabled = false;
        // With 100 KI, holding CHARGE transforms within 0.1 s.
        P.KI = 100;
        P.HP = 600;
        CF2Input.SetButton("CHARGE", true);
        Seconds(0.1f);
        Assert.Equal(1, P.currentPowerLevel);
        Assert.Equal(P.levelPowerInfo[1].maxHP, P.maxHP);
        // HP rises by the difference between the two levels' maxHP, added to the 600 it had, and
        // KI drops to 50.
        Assert.Equal(600 + P.maxHP - P.levelPowerInfo[0].maxHP, P.HP);
        Assert.Equal(50, P.KI);
        Assert.Equal(P.levelPowerInfo[1].animatorController, P.animator.runtimeAnimatorController.name);
        CF2Input.SetButton("CHARGE", false);
        Seconds(1.5f);
        // At the last level with full KI, charging for 1 s changes nothing: the level, KI and HP
        // stay, and the animation is idle.
        P.KI = P.maxKI;
        CF2Input.SetButton("CHARGE", true);
        Seconds(1);
        Assert.Equal(1, P.currentPowerLevel);
        Assert.Equal(P.maxKI, P.KI);
        Assert.Equal(1100, P.HP);
        Assert.Equal(AnimationIndex.IDLE, P.animator.currentStateName);
    }

    // The NPC's own combo strike meets the counter at melee contact (the NPC is held until then);
    // the COUNTER hit knocks it back and both shots must still catch it.
    [Fact]
    public void Counter_SendsCounterHitBack_ShotsFlyAndHit()
    {
        Battle();
        Npc.enabled = false;
        Put(P, 120, -200);
        CF2Input.SetButton("CHARGE", true);
        Seconds(0.1f);
        // Pressing BLOCK while CHARGE is held starts the counter stance.
        Press("BLOCK");
        Assert.Equal(StateID.CounterStateID, P.stateID);
        Npc.enabled = true;
        // Only now is the NPC switched on and forced into its first combo strike.
        Npc.ChangeState(Npc.atkComboState[0]);
        // Within 0.15 s the counter takes the strike without damage, and its COUNTER hit lands
        // hard.
        Seconds(0.15f);
        Assert.Equal(1000, P.HP);
        Assert.Equal(StateID.HitHardStateID, Npc.stateID);
        Assert.Equal(1000 - Dame(COUNTER), Npc.HP);
        Seconds(0.5f);
        // By 0.5 s later both COUNTER_ATK shots have hit as well: total COUNTER + 2 × COUNTER_ATK.
        Assert.Equal(1000 - Dame(COUNTER) - 2 * Dame(COUNTER_ATK), Npc.HP);
    }

    // From afar, and from melee contact (where a combo's lunge stops, half a reach short of the hurtbox).
    [Theory]
    [InlineData(-200)]
    [InlineData(130)]
    public void KiBlast_SpendsKI_FliesAndHits(float px)
    {
        Battle();
        Npc.enabled = false;
        Put(P, px, -200);
        // KI pressed alone fires a ki blast and spends its kiCost at once.
        Press("KI");
        Assert.Equal(StateID.NormalMoveStateID, P.stateID);
        Assert.Equal(50 - P.currentPowerData.normalMoveData.kiCost, P.KI);
        // Within 1 s the blast reaches the NPC and lands a normal hit.
        Seconds(1);
        Assert.Equal(StateID.HitNormalStateID, Npc.stateID);
        Assert.Equal(1000 - Dame(NORMAL_MOVE), Npc.HP);
    }

    // The NPC fires too (it runs for its blast to fly); the blasts meet midway.
    [Fact]
    public void KiBlasts_ThatMeet_Cancel()
    {
        Battle();
        // The NPC is forced into its own blast as the player fires. After 0.45 s no KiBlast is
        // left and neither fighter has lost HP.
        Npc.ChangeState(Npc.normalMoveState);
        Press("KI");
        Seconds(0.45f);
        Assert.Null(Object.FindObjectOfType<KiBlast>());
        Assert.Equal(1000, P.HP);
        Assert.Equal(1000, Npc.HP);
    }

    [Fact]
    public void SuperMove_RushesAndStrikesOnContact()
    {
        // From the spawn points, with the NPC's reactions running: the push hit must not shove it out of the strike's reach.
        Battle();
        // ATK pressed while CHARGE is held starts the super move instead of a combo.
        CF2Input.SetButton("CHARGE", true);
        Seconds(0.1f);
        Press("ATK");
        Assert.Equal(StateID.SuperMoveStateID, P.stateID);
        Seconds(0.4f);
        Assert.Equal(AnimationIndex.SUPER_ATK, P.animator.currentStateName);
        // After 0.4 s the player is in the strike animation between x 90 and 170, having rushed
        // from -200.
        Assert.InRange(Pos(P).x, 90, 170);
        Seconds(0.4f);
        Assert.Equal(StateID.HitHardStateID, Npc.stateID);
        // The NPC takes both the push hit and the strike.
        Assert.Equal(1000 - Dame(SUPER_ATK_PUSH) - Dame(SUPER_ATK), Npc.HP);
    }

    [Fact]
    public void Ultimate_BeamHitsFiveTimesThenEnds()
    {
        Battle();
        Npc.enabled = false;
        // KI pressed while CHARGE is held starts the ultimate. Starting from 60 KI, the check for
        // 10 after it puts the cost at 50.
        P.KI = 60;
        CF2Input.SetButton("CHARGE", true);
        Seconds(0.1f);
        Press("KI");
        CF2Input.SetButton("CHARGE", false);
        Assert.Equal(StateID.UltimateMoveStateID, P.stateID);
        Assert.Equal(10, P.KI);
        int u1 = Dame(ULTIMATE_MOVE_1);
        // Over 3 s the beam must deal exactly five ULTIMATE_MOVE_1 hits and then one
        // ULTIMATE_MOVE_0 hit, in that order.
        Assert.Equal(new float[] { u1, u1, u1, u1, u1, Dame(ULTIMATE_MOVE_0) }, Drops(Npc, 3));
        Assert.Equal(StateID.IdleStateID, P.stateID);
    }

    [Fact]
    public void Ultimate_ClashPushedBackOwnerTakesLoseHit()
    {
        Battle();
        // Both fighters have 60 KI and the NPC is forced into its ultimate, so the two beams meet.
        P.KI = Npc.KI = 60;
        Npc.ChangeState(Npc.ultimateMoveState);
        CF2Input.SetButton("CHARGE", true);
        Seconds(0.1f);
        Press("KI");
        CF2Input.SetButton("CHARGE", false);
        GameObject push = SingletonMono<InGameGUI>.I.pushBtn;
        // Waits up to 120 steps for the push button to appear.
        for (int i = 0; i < 120 && !push.activeSelf; i++)
            Engine.Step(Host.Dt);
        Assert.True(push.activeSelf);
        float hp = Npc.HP;
        // Taps SCREEN_TAB every 0.05 s, at most 60 times, until the NPC loses HP.
        for (int i = 0; i < 60 && Npc.HP == hp; i++)
        {
            Press("SCREEN_TAB");
            Seconds(0.05f);
        }
        // The pushed-back NPC takes exactly the LOSE hit, and the player takes no damage.
        Assert.Equal(Dame(ULTIMATE_MOVE_LOSE), hp - Npc.HP);
        Assert.Equal(StateID.HitNormalStateID, Npc.stateID);
        Assert.Equal(1000, P.HP);
    }

    [Fact]
    public void FingerBeam_HitsEachTargetOnceACast()
    {
        // Picks the first fighter row whose level-0 ultimate projectile carries a FingerBeam
        // component.
        int row = ConfigDataManager.configFighter.records.FindIndex(r =>
            ((CharacterInfo)Resources.Load("CharacterInfo/" + r.GetLevelData()[0])).ultimateMoveData.projectile.prefab.GetComponent<FingerBeam>() != null);
        // That row plays the player, against NPC row 0.
        Battle(GameMode.VERSUS, row, 0);
        Npc.enabled = false;
        P.KI = 60;
        CF2Input.SetButton("CHARGE", true);
        Seconds(0.1f);
        Press("KI");
        // Over 3 s there is a single drop: one hit on the target per cast.
        Assert.Equal(new float[] { Dame(ULTIMATE_MOVE_0) }, Drops(Npc, 3));
    }

    [Fact]
    public void Teleport_NeedsDashableOpponent_StrikesBesideIt()
    {
        Battle();
        Npc.enabled = false;
        // The NPC cannot be dash-attacked yet, so TELEPORT leaves the player idle.
        Press("TELEPORT");
        Assert.Equal(StateID.IdleStateID, P.stateID);
        // Once the NPC can be dash-attacked, TELEPORT starts the dash and spends its kiCost.
        Npc.canBeDashAtk = true;
        Press("TELEPORT");
        Assert.Equal(StateID.DashStateID, P.stateID);
        Assert.Equal(50 - P.currentPowerData.dashStateData.kiCost, P.KI);
        Seconds(0.5f);
        // After 0.5 s the player strikes from 80 units away, within 1 unit.
        Assert.Equal(80, Vector3.Distance(Pos(P), Pos(Npc)), 1);
        Assert.Equal(StateID.HitHardStateID, Npc.stateID);
        Assert.Equal(1000 - Dame(DASH_ATK), Npc.HP);
    }

    [Fact]
    public void NormalHit_PushesBackThenIdles()
    {
        Battle();
        Npc.enabled = false;
        // The NPC stands right of the player at -200, so the push sends the player left of -200.
        Put(Npc, -120, -200);
        Npc.AtkEvent("ATK_COMBO_0");
        Assert.Equal(StateID.HitNormalStateID, P.stateID);
        Assert.Equal(1000 - Dame(ATK_COMBO_0), P.HP);
        Seconds(0.5f);
        Assert.True(Pos(P).x < -200);
        Assert.Equal(StateID.IdleStateID, P.stateID);
    }

    // A hard hit knocks the player away from the striker: off the left wall and the sky it bounces
    // back; onto the ground it smashes down and can no longer be dash-attacked.
    [Theory]
    [InlineData(-570, 0, -490, 0, -600, true)]
    [InlineData(0, 370, 0, 290, 400, true)]
    [InlineData(0, -170, 0, -90, -200, false)]
    public void HardHit_KnocksBack_BouncesOrSmashes(float px, float py, float nx, float ny, float bound, bool bounces)
    {
        Battle();
        Npc.enabled = false;
        Put(P, px, py);
        Put(Npc, nx, ny);
        Npc.AtkEvent("ATK_COMBO_3");
        Assert.Equal(StateID.HitHardStateID, P.stateID);
        // Fighters at the same height are knocked along x; otherwise the knock is along y.
        bool onX = px != nx;
        float far = onX ? px : py;
        // Over 36 steps, far keeps the furthest point the player reaches toward the bound.
        for (int i = 0; i < 36; i++)
        {
            Engine.Step(Host.Dt);
            float v = onX ? Pos(P).x : Pos(P).y;
            far = bound < 0 ? Mathf.Min(far, v) : Mathf.Max(far, v);
        }
        // The player must reach the bound exactly. A bounce ends away from it; a smash ends on it
        // in the DEAD animation and can no longer be dash-attacked.
        Assert.Equal(bound, far);
        Assert.Equal(bounces, (onX ? Pos(P).x : Pos(P).y) != bound);
        Assert.Equal(!bounces, P.animator.currentStateName == AnimationIndex.DEAD);
        Assert.Equal(bounces, P.canBeDashAtk);
    }

    // Both airborne; the loser, facing right, falls to the ground pushed away from the winner before lying dead, the other one wins.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AtZeroHP_FallsDead_OpponentWins(bool playerLoses)
    {
        Battle();
        // Both start at height 0 with the loser on the left; UpdateFacingEnemy turns the NPC
        // toward the player before the strike.
        BaseCharacter loser = playerLoses ? P : Npc, winner = playerLoses ? Npc : P;
        Put(loser, -40, 0);
        Put(winner, 40, 0);
        Npc.UpdateFacingEnemy();
        loser.HP = 10;
        // One strike from the winner takes the loser's 10 HP to zero.
        winner.AtkEvent("ATK_COMBO_0");
        Assert.Equal(StateID.DeadStateID, loser.stateID);
        Assert.Equal(AnimationIndex.FALL, loser.animator.currentStateName);
        // The NPC's win is checked through its winState object, the player's through WinStateID.
        Assert.True(playerLoses ? Npc.currentState == Npc.winState : P.stateID == StateID.WinStateID);
        Seconds(2);
        // After 2 s the loser lies on the ground at y -200, 200 to 300 units out from the centre.
        Assert.Equal(-200, Pos(loser).y);
        Assert.InRange(Mathf.Abs(Pos(loser).x), 200, 300);
        Assert.Equal(AnimationIndex.DEAD, loser.animator.currentStateName);
        Assert.Equal(!playerLoses, SingletonMono<GameManager>.I.isWin);
    }

    [Fact]
    public void TrainingMode_HitsReactWithoutDamage()
    {
        Battle(GameMode.TRANING);
        Npc.enabled = false;
        Put(Npc, -120, -200);
        // In training, both fighters enter the hard hit state and keep 1000 HP.
        Npc.AtkEvent("ATK_COMBO_3");
        P.AtkEvent("ATK_COMBO_3");
        Assert.Equal(StateID.HitHardStateID, P.stateID);
        Assert.Equal(StateID.HitHardStateID, Npc.stateID);
        Assert.Equal(1000, P.HP);
        Assert.Equal(1000, Npc.HP);
    }

    // A move without enough KI for its cost does nothing.
    [Theory]
    [InlineData("KI", 9, false)]
    [InlineData("KI", 49, true)]
    [InlineData("TELEPORT", 19, false)]
    public void MoveWithoutEnoughKI_DoesNothing(string button, float ki, bool charging)
    {
        Battle();
        Npc.enabled = false;
        Npc.canBeDashAtk = true;
        P.KI = ki;
        CF2Input.SetButton("CHARGE", charging);
        Seconds(0.1f);
        StateID before = P.stateID;
        Press(button);
        Seconds(0.05f);
        // State and KI must be exactly what they were before the press.
        Assert.Equal(before, P.stateID);
        Assert.Equal(ki, P.KI);
    }
}
