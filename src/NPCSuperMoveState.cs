/*
 * Runs an NPC's dash attack. Entry aims along GetAtkDirection and pushes the NPC, with speed
 * decaying by friction, until moveTime passes or ReloadState reports contact. ReloadState switches
 * to the strike clip and restarts the timer. CheckNextState then waits for endAtkTime and asks the
 * AI for StrongAtkThinking, while a dash that never connects ends the AI task after endMoveTime.
 * LoadData must supply stateData before entry.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class NPCSuperMoveState : BasicState
{
    private NpcControl _parent;

    private float _runStateTime;
    private float _pushSpeed;
    private Vector2 _atkDirection = Vector2.zero;
    private bool _isHitOP;

    private SuperMoveData stateData;

    public NPCSuperMoveState(NpcControl fighter)
    {
        _stateID = StateID.SuperMoveStateID;
        _parent = fighter;
    }

    public override void LoadData()
    {
        stateData = _parent.currentPowerData.superMoveData;
    }

    public override void EnterState()
    {
        _runStateTime = 0f;
        _pushSpeed = stateData.spdMax;
        // The direction is fixed at entry, so the dash keeps a straight line whatever the target
        // does afterwards.
        _atkDirection = _parent.GetAtkDirection();
        _isHitOP = false;
        _parent.animator.Play(AnimationIndex.SUPER_ATK_DASH);
        _parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);
        _parent.audioHandle.PlaySound(stateData.pushSound);
        SingletonMono<CameraFxHandle>.I.ShakeShort();
    }

    public override void ReloadState(ReloadStateParam reloadData)
    {
        _isHitOP = true;
        // Restarting the timer makes endAtkTime count from the moment of contact, not from the
        // start of the dash.
        _runStateTime = 0f;
        _parent.ghostEffect.StopGhostFx();
        _parent.animator.Play(AnimationIndex.SUPER_ATK);
        _parent.audioHandle.PlaySound(stateData.atkSound);
    }

    public override void ExcuseState()
    {
        if (!_isHitOP && _runStateTime < stateData.moveTime)
        {
            Vector2 velocity = _atkDirection * _pushSpeed * Time.deltaTime;
            _parent.moveHandler.moveATK(velocity);
            if (_pushSpeed > 0f)
            {
                _pushSpeed -= stateData.friction * _pushSpeed * Time.deltaTime;
            }
            else
            {
                _pushSpeed = 0f;
            }
        }
        else
        {
            _parent.ghostEffect.StopGhostFx();
        }
        _runStateTime += Time.deltaTime;
    }

    public override void CheckNextState()
    {
        if (_isHitOP)
        {
            if (_runStateTime > stateData.endAtkTime)
            {
                _parent.aiControl.StrongAtkThinking();
            }
        }
        else
        {
            if (_runStateTime > stateData.endMoveTime)
            {
                _parent.aiControl.EndCurrentTask();
            }
        }
    }
    public override void ExitState()
    {
        _parent.ghostEffect.StopGhostFx();
    }
}
