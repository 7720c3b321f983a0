/*
 * Drives an NPC through a hard hit. On entry or reload it takes the push force from hitData, aims
 * the push opposite the GetOpDirection result, stops the current AI task and starts the ghost
 * trail. Each ExcuseState tick moves the NPC while moveTime lasts, bouncing off walls and ceiling
 * and switching to the ground-smash clip on landing, with speed decaying by friction.
 * CheckNextState hands off to the dead state, or ends the AI task after stunTime. hitData must be
 * set before EnterState or ReloadState runs, since both read it.
 */
using UnityEngine;

public class NPCHitHardState : BasicState
{
    private NpcControl _parent;
    public HitData hitData;
    public Vector2 hitDirection;

    private float _runStateTime;
    private float _hitSpeed;

    public NPCHitHardState(NpcControl fighter)
    {
        _stateID = StateID.HitHardStateID;
        _parent = fighter;
    }


    public override void EnterState()
    {
        _parent.canBeDashAtk = true;
        _parent.ForceFacingEnemy();
        _parent.animator.Play(AnimationIndex.HIT_HARD);
        _parent.ghostEffect.SetSprSortingOrder(0);
        _parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);

        _hitSpeed = hitData.pushForce;
        _runStateTime = 0f;
        hitDirection = _parent.GetOpDirection() * -1f;
        _parent.aiControl.ForceStopTask();
    }
    public override void ReloadState(ReloadStateParam reloadData = null)
    {
        _parent.ForceFacingEnemy();
        _parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);
        _parent.animator.Play(AnimationIndex.HIT_HARD);
        _parent.UpdateFacingEnemy();

        hitDirection = _parent.GetOpDirection() * -1f;
        _hitSpeed = hitData.pushForce;
        _runStateTime = 0f;
    }
    public override void ExcuseState()
    {
        if (_runStateTime < hitData.moveTime)
        {
            if (_parent.moveHandler.hitWall)
            {
                // Reflecting the axis sends the remaining push back the other way after contact
                // with a wall.
                hitDirection.x = -hitDirection.x;
            }
            if (_parent.moveHandler.hitSky)
            {
                hitDirection.y = -hitDirection.y;
            }
            if (_parent.moveHandler.becameGroundedThisFrame)
            {
                // Landing zeroes the horizontal push but keeps the vertical part, and dash attacks
                // stay disallowed from here until the state ends.
                hitDirection.x = 0f;
                _parent.animator.Play(AnimationIndex.DEAD);
                _parent.effectSpam.SpawnGroundSmashFX();
                _parent.UpdateFacingEnemy();

                _parent.canBeDashAtk = false;
                _parent.audioHandle.PlaySound(SoundIndex.GROUND_SMASH);
            }
            _parent.moveHandler.move(hitDirection * _hitSpeed * Time.deltaTime);

            if (_hitSpeed > 0f)
            {
                // Decay is proportional to speed. Example: with pushForce 400 and friction 5, a
                // 0.02 s frame removes 5*400*0.02 = 40, leaving 360.
                _hitSpeed -= hitData.friction * _hitSpeed * Time.deltaTime;
            }
            else
            {
                _hitSpeed = 0f;
            }
        }
        else
        {
            // The trail stops once moveTime has passed, but the timer keeps running below so
            // stunTime can still be reached.
            _parent.ghostEffect.StopGhostFx();
        }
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
        _parent.canBeDashAtk = false;
        _parent.ghostEffect.StopGhostFx();
        _parent.ghostEffect.SetSprSortingOrder(1);
    }
}
