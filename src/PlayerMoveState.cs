/*
 * Handles free movement. Each frame the velocity is eased toward the stick direction times
 * moveSpeed, passed to moveHandler.move, and then read back from the handler. Vertical speed gets
 * a bonus when the stick points toward the opponent's side. The animation follows the dominant
 * stick axis and the facing, and ground effects are throttled by one shared cooldown. Transitions
 * match idle, except that teleport is checked before the zero-input return to idle.
 */
using UnityEngine;

public class PlayerMoveState : BasicState
{
	PlayerControl _parent;
	
	Vector2 _velocity = Vector2.zero;
	Vector2 moveSpeed;
	/// <summary>
	/// Easing rate per second. At 60 fps, deltaTime*20 ≈ 0.33, so the velocity closes about a third
	/// of the gap to its target each frame.
	/// </summary>
	float smoothedMovementFactor = 20f;
	float timeSpamFX;

	public PlayerMoveState(PlayerControl fighter)
	{
		_stateID =  StateID.MoveStateID;
		_parent = fighter;
	}

	public override void LoadData()
	{
		// LoadData must run first. Until then moveSpeed is zero, so the eased target is zero.
		moveSpeed = _parent.currentPowerData.moveSpd;
	}

	public override void EnterState ()
	{
		// Starting from the handler's current velocity avoids a sudden stop when entering from
		// another state.
		_velocity = _parent.moveHandler.velocity;
	}

	public override void ExcuseState ()
	{
		_velocity.x = Mathf.Lerp(_velocity.x, _parent.inputCtr.moveX * moveSpeed.x, Time.deltaTime * smoothedMovementFactor);
		Vector3 oppentDir = _parent.GetOpDirection();
		// Moving vertically toward the opponent adds 50 to the vertical target. With moveSpeed.y
		// 100, full down tilt and the opponent below, the target is -150 instead of -100.
		if(oppentDir.y < 0 && _parent.inputCtr.moveY < 0)
		{
			_velocity.y = Mathf.Lerp(_velocity.y, _parent.inputCtr.moveY * (moveSpeed.y + 50), Time.deltaTime * smoothedMovementFactor);
		}else if(oppentDir.y > 0 && _parent.inputCtr.moveY > 0)
		{
			_velocity.y = Mathf.Lerp(_velocity.y, _parent.inputCtr.moveY * (moveSpeed.y + 50), Time.deltaTime * smoothedMovementFactor);
		}else{
			_velocity.y = Mathf.Lerp(_velocity.y, _parent.inputCtr.moveY * moveSpeed.y, Time.deltaTime * smoothedMovementFactor);
		}
		
		_parent.moveHandler.move( _velocity * Time.deltaTime);
		// Whatever velocity the handler reports after move becomes the base for the next frame's
		// easing.
		_velocity = _parent.moveHandler.velocity;

		_parent.UpdateFacingEnemy();

		UpdateAnimation();
	}

	void UpdateAnimation()
	{
		// Horizontal wins ties, so a perfect diagonal plays a forward or back animation.
		if(Mathf.Abs(_parent.inputCtr.moveX) >= Mathf.Abs(_parent.inputCtr.moveY))
		{
			if(_parent.inputCtr.moveX  > 0)
			{
				if(_parent.isFacingRight)
				{
					_parent.animator.Play(AnimationIndex.MOVE_FORWARD);
					SpawnMoveForwardFX(false);
				}else
				{
					_parent.animator.Play(AnimationIndex.MOVE_BACK);
					SpawnMoveBackFX();
				}

			}else if(_parent.inputCtr.moveX < 0)
			{
				if(!_parent.isFacingRight)
				{
					_parent.animator.Play(AnimationIndex.MOVE_FORWARD);
					SpawnMoveForwardFX(true);
				}else
				{
					_parent.animator.Play(AnimationIndex.MOVE_BACK);
					SpawnMoveBackFX();
				}
			}
		}else
		{
			if(_parent.inputCtr.moveY > 0)
			{
				_parent.animator.Play(AnimationIndex.MOVE_UP);
			}else if(_parent.inputCtr.moveY < 0)
			{
				// Pressing down while grounded shows idle instead of the falling pose.
				if(_parent.moveHandler.isGrounded)
				{
					_parent.animator.Play(AnimationIndex.IDLE);
				}else
				{
					_parent.animator.Play(AnimationIndex.MOVE_DOWN);
				}
				
			}
		}
		
		if(_parent.moveHandler.becameGroundedThisFrame)
		{
			_parent.effectSpam.SpawnJumpFX();
		}

		// The cooldown counts down here every frame. The spawn helpers fire only once it is below
		// zero, so forward effects repeat at most every 0.1 s and back smoke at most every 0.2 s.
		if(timeSpamFX >= 0)
		{
			timeSpamFX -= Time.deltaTime;
		}
	}

	void SpawnMoveForwardFX(bool isFlip)
	{
		if(_parent.moveHandler.isGrounded && timeSpamFX < 0)
		{
			_parent.effectSpam.SpawnMoveFX(isFlip);
			timeSpamFX = 0.1f;
		}
	}

	void SpawnMoveBackFX()
	{
		if(_parent.moveHandler.isGrounded && timeSpamFX < 0)
		{
			_parent.effectSpam.SpawnSmokeFX();
			timeSpamFX = 0.2f;
		}
	}

	public override void CheckNextState ()
	{
		if(_parent.inputCtr.blockHold)
		{
			_parent.ChangeState(_parent.blockState);
		}else if(_parent.inputCtr.charge)
		{
			_parent.ChangeState(_parent.chargeEnergyState);
			
		}else if(_parent.inputCtr.ki)
		{
			if(_parent.normalMoveState.CanEnterState())
				_parent.ChangeState(_parent.normalMoveState);
		}else if(_parent.inputCtr.attack)
		{
			_parent.ChangeState(_parent.atkComboState[0]);
		}else if(_parent.inputCtr.teleport)
		{
			if(_parent.dashState.CanEnterState())
				_parent.ChangeState(_parent.dashState);
		}else if(_parent.inputCtr.moveX == 0 && _parent.inputCtr.moveY == 0)
		{
			_parent.ChangeState(_parent.idleState);
		}
    }

	public override void ExitState ()
	{
	}
}
