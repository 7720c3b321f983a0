/*
 * Applies a lighter hit to an NPC. It picks a hit clip from hitData.hitDirection, pushes the NPC
 * away along the reversed GetOpDirection result, and stops its AI task. Unlike the hard hit, the
 * push ignores walls, ceiling and landing, and no ghost trail runs. Push speed starts at pushForce
 * and decays by friction each frame until moveTime. After stunTime the AI task is ended, unless
 * the NPC is dead.
 */
using UnityEngine;

public class NPCHitNormalState : BasicState
{
    private NpcControl _parent;
    public HitData hitData;
    public Vector2 hitDirection;

    private float _runStateTime;
    private float _hitSpeed;

    public NPCHitNormalState(NpcControl fighter)
    {
        _stateID = StateID.HitNormalStateID;
        _parent = fighter;
    }

    public override void EnterState()
    {
        _parent.ForceFacingEnemy();
        // Only Vertical and Horizontal pick an animation, as in the player's twin; any other
        // direction keeps the clip that was already playing.
        if (hitData.hitDirection == HitDirection.Vertical)
        {
            _parent.animator.Play(AnimationIndex.HIT_NORMAL_0);
        }
        else if (hitData.hitDirection == HitDirection.Horizontal)
        {
            _parent.animator.Play(AnimationIndex.HIT_NORMAL_1);
        }

        hitDirection = _parent.GetOpDirection() * -1f;
        _hitSpeed = hitData.pushForce;
        _runStateTime = 0f;
        // Sorting order 0 is set here and restored to 1 in ExitState, so the two must stay paired.
        _parent.ghostEffect.SetSprSortingOrder(0);
        _parent.aiControl.ForceStopTask();
    }
    public override void ReloadState(ReloadStateParam reloadData = null)
    {
        _parent.ForceFacingEnemy();
        if (hitData.hitDirection == HitDirection.Vertical)
        {
            _parent.animator.Play(AnimationIndex.HIT_NORMAL_0);
        }
        else if (hitData.hitDirection == HitDirection.Horizontal)
        {
            _parent.animator.Play(AnimationIndex.HIT_NORMAL_1);
        }
        // A reload restarts the push and both timers without stopping the AI task again or
        // touching the sorting order.
        hitDirection = _parent.GetOpDirection() * -1f;
        _hitSpeed = hitData.pushForce;
        _runStateTime = 0f;
    }
    public override void ExcuseState()
    {
        if (_runStateTime < hitData.moveTime)
        {
            _parent.moveHandler.move(hitDirection * _hitSpeed * Time.deltaTime);
            if (_hitSpeed > 0f)
            {
                _hitSpeed -= hitData.friction * _hitSpeed * Time.deltaTime;
            }
            else
            {
                _hitSpeed = 0f;
            }
        }
        // The timer advances even after moveTime, because CheckNextState compares it with
        // stunTime.
        _runStateTime += Time.deltaTime;
    }

    public override void CheckNextState()
    {
        if (_parent.isDead)
        {
            _parent.ChangeState(_parent.deadState);
        }
        else if (_runStateTime > hitData.stunTime)
        {
            _parent.aiControl.EndCurrentTask();
        }
    }
    public override void ExitState()
    {
        _parent.ghostEffect.SetSprSortingOrder(1);
    }
}
