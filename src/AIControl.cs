using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The computer fighter's brain. One ConfigAIRecord decides everything: the ranges say where to
/// strike or defend, each rate is a percent drawn with Random.Range(0, 100), and action_delay is
/// the pause before each new decision. The NPC states call the thinking methods from
/// CheckNextState; the player's state changes arrive through Alert and last one frame.
/// </summary>
public class AIControl : MonoBehaviour
{
    /// <summary>
    /// A guard holds at least this long after it starts or absorbs a hit, then drops once the
    /// opponent is no longer attacking.
    /// </summary>
    private const float BLOCK_HOLD_TIME = 0.5f;

    private NpcControl npc;
    private ConfigAIRecord record;
    private float _delay;
    private StateID _alertState;
    private bool _alertUltimate;

    public void InitData()
    {
        npc = GetComponent<NpcControl>();
        int difficult = (int)ConfigDataManager.configGameMode.records[(int)GameManager.I.gameMode].GetGameDifficult();
        List<ConfigAIRecord> levels = ConfigDataManager.configAI.GetAiLevel(difficult);
        int level = ConfigDataManager.configFighter.records[GameManager.I.npc].ai_level;
        record = levels[Mathf.Clamp(level, 0, levels.Count - 1)];
        _delay = record.action_delay;
    }

    public void Alert(StateID stateID)
    {
        _alertState = stateID;
    }

    public void AlertUltimateMove()
    {
        _alertUltimate = true;
    }

    public void ResetAlertData()
    {
        _alertState = StateID.NullStateID;
        _alertUltimate = false;
    }

    public void IdleStateThinking()
    {
        if (CheckAlert()) return;
        _delay -= Time.deltaTime;
        if (_delay > 0) return;
        _delay = record.action_delay;
        float distance = GetDistance();
        // Entering the charge state at full KI transforms, as the player's does.
        if (IsFullKI() && !npc.isMaxPowerLevel && Rate(record.transorm_rate))
        {
            npc.ChangeState(npc.chargeEnergyState);
        }
        else if (distance <= record.melee_range && Rate(record.melee_rate))
        {
            npc.ChangeState(npc.atkComboState[0]);
        }
        else if (distance <= record.strong_atk_range && Rate(record.atk_strong_rate))
        {
            npc.ChangeState(npc.superMoveState);
        }
        else if (npc.ultimateMoveState.CanEnterState() && Rate(record.super_skill_rate))
        {
            npc.ChangeState(npc.ultimateMoveState);
        }
        else if (npc.normalMoveState.CanEnterState() && Rate(record.normal_skill_rate))
        {
            npc.ChangeState(npc.normalMoveState);
        }
        else if (!IsFullKI() && distance > record.melee_range && Rate(record.charge_rate))
        {
            npc.ChangeState(npc.chargeEnergyState);
        }
        else if (distance > record.melee_range)
        {
            npc.moveState.moveDirection = npc.GetOpDirection();
            npc.ChangeState(npc.moveState);
        }
    }

    public void MoveStateThinking()
    {
        if (CheckAlert()) return;
        // The target is the opponent; the direction follows it every frame.
        npc.moveState.moveDirection = npc.GetOpDirection();
        if (GetDistance() <= record.melee_range)
        {
            if (Rate(record.melee_rate))
            {
                npc.ChangeState(npc.atkComboState[0]);
            }
            else
            {
                EndCurrentTask();
            }
        }
    }

    /// <summary>
    /// Asked once per combo link, after its changeTime: whether to chain the next link. A blocked
    /// link stops the chain at stop_atk_rate.
    /// </summary>
    public bool AtkComboThinking(bool isHitBlock)
    {
        if (isHitBlock && Rate(record.stop_atk_rate)) return false;
        return Rate(record.atk_combo_rate);
    }

    public void AtkComboEndThinking()
    {
        DashOrEndTask(record.dash_atk_combo_rate);
    }

    public void NormalMoveThinking()
    {
        if (npc.normalMoveState.CanEnterState() && Rate(record.normal_skill_rate))
        {
            npc.normalMoveState.ResetMove();
        }
        else
        {
            EndCurrentTask();
        }
    }

    public void StrongAtkThinking()
    {
        DashOrEndTask(record.dash_atk_strong_rate);
    }

    /// <summary>
    /// A guard that just absorbed a hit turns into a counter at block_counter_rate.
    /// </summary>
    public void BlockStateThinking(bool isHit, float guardTime)
    {
        if (isHit && Rate(record.block_counter_rate))
        {
            npc.ChangeState(npc.counterState);
        }
        else if (guardTime > BLOCK_HOLD_TIME && !IsOpAttacking())
        {
            EndCurrentTask();
        }
    }

    /// <summary>
    /// After a counter that struck, a dash may follow; a prepare phase that caught nothing goes
    /// back to guard at defend_rate while the opponent still attacks.
    /// </summary>
    public void CounterStateThinking(bool isCounterActive)
    {
        if (isCounterActive)
        {
            DashOrEndTask(record.dash_atk_counter_rate);
        }
        else if (IsOpAttacking() && Rate(record.defend_rate))
        {
            npc.ChangeState(npc.blockState);
        }
        else
        {
            EndCurrentTask();
        }
    }

    /// <summary>
    /// Charging goes on until KI is full or the opponent comes into melee range; then the charge
    /// ends in the ultimate, the super move or idle, as the player's input could.
    /// </summary>
    public void ChargeStateThinking(bool canStop)
    {
        if (CheckAlert() || !canStop) return;
        if (!IsFullKI() && GetDistance() > record.melee_range) return;
        if (npc.ultimateMoveState.CanEnterState() && Rate(record.super_skill_rate))
        {
            npc.ChangeState(npc.ultimateMoveState);
        }
        else if (GetDistance() <= record.strong_atk_range && Rate(record.atk_strong_rate))
        {
            npc.ChangeState(npc.superMoveState);
        }
        else
        {
            EndCurrentTask();
        }
    }

    public void EndCurrentTask()
    {
        _delay = record.action_delay;
        npc.ChangeState(npc.idleState);
    }

    /// <summary>
    /// Called from a state's ExitState, so it only notes the end; the state that follows is
    /// already chosen.
    /// </summary>
    public void CompleteTask()
    {
        _delay = record.action_delay;
    }

    /// <summary>
    /// Called when a hit reaction starts: pending reactions are dropped and the next decision
    /// waits a full action_delay. The hit state itself runs on.
    /// </summary>
    public void ForceStopTask()
    {
        _delay = record.action_delay;
        ResetAlertData();
    }

    /// <summary>
    /// Reacts to this frame's alert: dash at a player charging an ultimate or guard against it,
    /// and counter or block an attack that starts within defend_move_range.
    /// </summary>
    private bool CheckAlert()
    {
        if (_alertUltimate)
        {
            if (npc.dashState.CanEnterState() && Rate(record.dash_counter_rate))
            {
                npc.ChangeState(npc.dashState);
                return true;
            }
            return TryChange(npc.blockState, record.defend_rate);
        }
        if (GetDistance() > record.defend_move_range) return false;
        if (_alertState == StateID.AtkComboStateID)
        {
            return TryChange(npc.counterState, record.counter_atk_rate) || TryChange(npc.blockState, record.defend_rate);
        }
        if (_alertState == StateID.SuperMoveStateID)
        {
            return TryChange(npc.counterState, record.counter_strong_atk_rate) || TryChange(npc.blockState, record.defend_rate);
        }
        if (_alertState == StateID.NormalMoveStateID)
        {
            return TryChange(npc.blockState, record.defend_rate);
        }
        return false;
    }

    private bool TryChange(BasicState state, int rate)
    {
        if (!Rate(rate)) return false;
        npc.ChangeState(state);
        return true;
    }

    private void DashOrEndTask(int rate)
    {
        if (npc.dashState.CanEnterState() && Rate(rate))
        {
            npc.ChangeState(npc.dashState);
        }
        else
        {
            EndCurrentTask();
        }
    }

    private bool IsOpAttacking()
    {
        StateID id = npc._oppenent.stateID;
        return id == StateID.AtkComboStateID || id == StateID.SuperMoveStateID || id == StateID.NormalMoveStateID
            || id == StateID.UltimateMoveStateID || id == StateID.DashStateID;
    }

    private bool IsFullKI()
    {
        return npc.KI >= npc.maxKI;
    }

    private float GetDistance()
    {
        return Vector3.Distance(npc._trans.position, npc._oppenent._trans.position);
    }

    private bool Rate(int rate)
    {
        return Random.Range(0, 100) < rate;
    }
}
