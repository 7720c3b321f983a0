/*
 * Handles knockback from a heavy hit. The fighter is pushed away from the opponent at
 * hitData.pushForce, and the speed decays by friction each frame. The push reverses on walls and
 * sky, and landing during the push plays the DEAD animation with ground-smash effects and sound. A
 * ghost trail runs while pushed, the sprite sort order is lowered on entry and set back to 2 on
 * exit, and after stunTime the fighter returns to idle unless dead.
 */
using UnityEngine;

public class PlayerHitHardState: BasicState {

	PlayerControl _parent;
	/// <summary>
	/// hitData must be assigned before EnterState or ReloadState. Both read pushForce, and later
	/// frames read moveTime, friction and stunTime.
	/// </summary>
	public HitData hitData;
	public Vector2 hitDirection;
	float _runStateTime;
    float _hitSpeed;

	public PlayerHitHardState(PlayerControl fighter)
	{
		_stateID = StateID.HitHardStateID;
		_parent = fighter;
	}

	public override void EnterState ()
	{
        _parent.canBeDashAtk = true;
        _parent.ForceFacingEnemy();

        _parent.animator.Play(AnimationIndex.HIT_HARD);

        _parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);
        _parent.ghostEffect.SetSprSortingOrder(0);

		_hitSpeed = hitData.pushForce;
		_runStateTime = 0;
		// Negating the direction toward the opponent gives the direction away from them.
		hitDirection = _parent.GetOpDirection() * -1;
	}

	/// <summary>
	/// Restarts the push speed and timer from the current hitData without leaving the state, so
	/// stunTime counts from this call.
	/// </summary>
	public override void ReloadState (ReloadStateParam reloadData = null)
	{
        _parent.ForceFacingEnemy();
        _parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);
        _parent.animator.Play(AnimationIndex.HIT_HARD);

        _parent.UpdateFacingEnemy();
        hitDirection = _parent.GetOpDirection() * -1;
        _hitSpeed = hitData.pushForce;
        _runStateTime = 0;
	}


	public override void ExcuseState ()
	{
		
		if(_runStateTime < hitData.moveTime)
		{
			if (_parent.moveHandler.hitWall)
			{
				hitDirection.x = -hitDirection.x;
			}

            if (_parent.moveHandler.hitSky)
            {
                hitDirection.y = -hitDirection.y;
            }

            if(_parent.moveHandler.becameGroundedThisFrame)
            {
            	
                // Landing zeroes the horizontal push, so the fighter slides no further sideways.
                // Any vertical part still passes through move.
                hitDirection.x = 0;

                _parent.animator.Play(AnimationIndex.DEAD);
                _parent.effectSpam.SpawnGroundSmashFX();
                _parent.UpdateFacingEnemy();

                _parent.canBeDashAtk = false;

                _parent.audioHandle.PlaySound(SoundIndex.GROUND_SMASH);
            }

			_parent.moveHandler.move(hitDirection * _hitSpeed * Time.deltaTime);
			if(_hitSpeed > 0)
			{
				// The speed loses friction times itself per second. With pushForce 400, friction 5
				// and 60 fps, one frame gives 400 - 5*400/60 ≈ 367.
				_hitSpeed -= hitData.friction * _hitSpeed * Time.deltaTime;
			}else{
				_hitSpeed = 0;
			}
		}else
		{
            // After moveTime the fighter stops moving and the trail stops, but the state lasts
            // until stunTime.
            _parent.ghostEffect.StopGhostFx();
        }

		_runStateTime += Time.deltaTime;
	}

	public override void CheckNextState ()
	{
		if (_parent.isDead)
		{
			_parent.ChangeState(_parent.deadState);
		}else if(_runStateTime > hitData.stunTime)
        {
			_parent.ChangeState(_parent.idleState);
        }
	}

	public override void ExitState ()
	{
        _parent.canBeDashAtk = false;
        _parent.ghostEffect.StopGhostFx();
        _parent.ghostEffect.SetSprSortingOrder(2);
    }
}
