/*
 * Idle state that keeps the fighter facing the opponent and picks the next state from the input
 * snapshot each frame.
 */
using UnityEngine;

public class PlayerIdleState : BasicState {

	PlayerControl _parent;

	public PlayerIdleState(PlayerControl fighter)
	{
		_stateID =  StateID.IdleStateID;
		_parent = fighter;
	}

	public override void LoadData(){}

	public override void EnterState ()
	{
		_parent.animator.Play(AnimationIndex.IDLE);
	}

	public override void ExcuseState ()
	{
		_parent.UpdateFacingEnemy();
	}

	public override void CheckNextState ()
	{
		// The else-if order sets priority: block, charge, ki skill, attack, movement, then
		// teleport. When several inputs arrive in the same frame, the earliest one wins.
		if(_parent.inputCtr.blockHold)
		{
			_parent.ChangeState(_parent.blockState);
		}else if(_parent.inputCtr.charge)
		{
			_parent.ChangeState(_parent.chargeEnergyState);
			
		}else if(_parent.inputCtr.ki)
		{
			// With too little KI, the press is ignored and the fighter stays idle. It does not
			// fall through to attack or movement.
			if(_parent.normalMoveState.CanEnterState())
				_parent.ChangeState(_parent.normalMoveState);
		}else if(_parent.inputCtr.attack)
		{
			_parent.ChangeState(_parent.atkComboState[0]);
		} else if(_parent.inputCtr.moveX != 0 || _parent.inputCtr.moveY != 0)
		{
			_parent.ChangeState(_parent.moveState);
		}else if(_parent.inputCtr.teleport)
		{
			if(_parent.dashState.CanEnterState())
				_parent.ChangeState(_parent.dashState);
		} 
	}

	public override void ExitState ()
	{
	}
}
