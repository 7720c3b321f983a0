/*
 * Handles knockback from a light hit. It picks a hit animation from hitData.hitDirection and
 * pushes the fighter away from the opponent, with the speed decaying by friction for moveTime. It
 * returns to idle after stunTime unless the fighter is dead. Unlike the heavy hit, it does not
 * react to walls, sky or landing.
 */
using UnityEngine;

public class PlayerHitNormalState: BasicState {

	PlayerControl _parent;
	public HitData hitData;
	public Vector2 hitDirection;
	float _runStateTime;
    float _hitSpeed;

	public PlayerHitNormalState(PlayerControl fighter)
	{
		_stateID = StateID.HitNormalStateID;
		_parent = fighter;
	}

	public override void EnterState ()
	{
        _parent.ghostEffect.SetSprSortingOrder(0);
        _parent.ForceFacingEnemy();
		// A hitDirection other than Vertical or Horizontal plays no new animation, so the current
		// one keeps running.
		if(hitData.hitDirection == HitDirection.Vertical)
		{
			_parent.animator.Play(AnimationIndex.HIT_NORMAL_0);
		}else if(hitData.hitDirection == HitDirection.Horizontal)
		{
			_parent.animator.Play(AnimationIndex.HIT_NORMAL_1);
		}

		hitDirection = _parent.GetOpDirection() * -1;
		_hitSpeed = hitData.pushForce;
		_runStateTime = 0;
	}

	/// <summary>
	/// Does the same setup as EnterState except the sort-order change, so a repeat call restarts
	/// the push speed and the stun timer.
	/// </summary>
	public override void ReloadState (ReloadStateParam reloadData = null)
	{
		_parent.ForceFacingEnemy();
		if(hitData.hitDirection == HitDirection.Vertical)
		{
			_parent.animator.Play(AnimationIndex.HIT_NORMAL_0);
		}else if(hitData.hitDirection == HitDirection.Horizontal)
		{
			_parent.animator.Play(AnimationIndex.HIT_NORMAL_1);
		}

		hitDirection = _parent.GetOpDirection() * -1;
		_hitSpeed = hitData.pushForce;
		_runStateTime = 0;
	}


	public override void ExcuseState ()
	{
		if(_runStateTime < hitData.moveTime)
		{
			_parent.moveHandler.move(hitDirection * _hitSpeed * Time.deltaTime);
			if(_hitSpeed > 0)
			{
				// The speed shrinks by friction*speed*deltaTime, so it nears zero without crossing
				// it as long as friction*deltaTime stays below 1.
				_hitSpeed -= hitData.friction * _hitSpeed * Time.deltaTime;
			}else{
				_hitSpeed = 0;
			}
		}
		// The timer keeps advancing after moveTime so that CheckNextState can compare it against
		// stunTime.
		_runStateTime += Time.deltaTime;
	}

	public override void CheckNextState ()
	{
		if (_parent.isDead)
		{
			_parent.ChangeState(_parent.deadState);
		}
		else if(_runStateTime > hitData.stunTime)
			_parent.ChangeState(_parent.idleState);
	}

	public override void ExitState ()
	{
        _parent.ghostEffect.SetSprSortingOrder(2);
    }
}
