/*
 * Records the win and the current HP, truncated to int, in GameManager and stops facing the
 * opponent. If the fighter is airborne, it falls under its own gravity in the falling pose until
 * landing switches to the WIN animation.
 */
using UnityEngine;

public class PlayerWinState : BasicState
{
    
	PlayerControl _parent;
	float gravity;

	Vector2 _velocity;

	public PlayerWinState(PlayerControl fighter)
	{
		_stateID = StateID.WinStateID;
		_parent = fighter;
		// Subtracted from vertical velocity per second while airborne, about 8.3 per frame at 60
		// fps.
		gravity = 500f;
	}

	public override void EnterState ()
	{
		SingletonMono<GameManager>.I.isWin = true;
		SingletonMono<GameManager>.I.currentHP = (int)_parent.HP;
		_parent.StopFacingEnemy();
		if(_parent.moveHandler.isGrounded)
		{
			_parent.animator.Play(AnimationIndex.WIN);
		}else
		{
			_parent.animator.Play(AnimationIndex.MOVE_DOWN);
		}
		
	}

	public override void ExcuseState ()
	{
		if(!_parent.moveHandler.isGrounded)
		{
			_velocity.y -= gravity * Time.deltaTime;
			_parent.moveHandler.move(_velocity * Time.deltaTime);
			// The velocity is read back from the handler so that the fall continues from what move
			// actually produced.
			_velocity = _parent.moveHandler.velocity;
		}

		if(_parent.moveHandler.becameGroundedThisFrame)
		{
			_parent.animator.Play(AnimationIndex.WIN);
		}
	}
}
