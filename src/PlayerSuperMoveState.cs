/*
 * Handles the dash attack. The fighter charges along the attack direction at a speed that decays
 * from spdMax, with a ghost trail, a push sound and a camera shake. ReloadState marks contact with
 * the opponent, which stops the dash and plays the strike animation and sound. The state ends at
 * endAtkTime after contact, or at endMoveTime otherwise.
 */
using UnityEngine;

public class PlayerSuperMoveState : BasicState
{
    
	PlayerControl _parent;

	float _runStateTime;

	Vector2 _atkDirection = Vector2.zero;
	float _pushSpeed;
	bool _isHitOP;

    SuperMoveData stateData;

	public PlayerSuperMoveState(PlayerControl fighter)
	{
		_stateID =  StateID.SuperMoveStateID;
		_parent = fighter;
	}

	public override void LoadData()
	{
        stateData = _parent.currentPowerData.superMoveData;
    }

	public override void EnterState ()
	{
		_runStateTime = 0;
		_pushSpeed = stateData.spdMax;

		_atkDirection = _parent.GetAtkDirection();
		_isHitOP = false;
		_parent.animator.Play(AnimationIndex.SUPER_ATK_DASH);

		_parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);

		_parent.audioHandle.PlaySound(stateData.pushSound);

        SingletonMono<CameraFxHandle>.I.ShakeShort();
    }

	public override void ReloadState (ReloadStateParam reloadData)
	{
		// Resetting the timer means endAtkTime counts from contact, not from the start of the
		// dash.
		_isHitOP = true;
        _runStateTime = 0;
        _parent.ghostEffect.StopGhostFx();
        _parent.animator.Play(AnimationIndex.SUPER_ATK);

        _parent.audioHandle.PlaySound(stateData.atkSound);
    }

	public override void ExcuseState ()
	{
		// Movement stops on contact or after moveTime, whichever comes first.
		if(!_isHitOP && _runStateTime < stateData.moveTime)
		{
			Vector2 move = _atkDirection * _pushSpeed * Time.deltaTime;
			_parent.moveHandler.moveATK(move);
			if(_pushSpeed > 0)
			{
				// The speed decays like the hit states' push: spdMax 600 with friction 4 at 60 fps
				// becomes 560 after one frame.
				_pushSpeed -= stateData.friction * _pushSpeed * Time.deltaTime;
			}else{
				_pushSpeed = 0;
			}
		}else
		{
            _parent.ghostEffect.StopGhostFx();
        }
		
		_runStateTime += Time.deltaTime;
	}

	public override void CheckNextState ()
	{
		if (_isHitOP)
		{
			if(_runStateTime > stateData.endAtkTime)
			{
				_parent.ChangeState(_parent.idleState);
			}
		}else{
			if(_runStateTime > stateData.endMoveTime)
				_parent.ChangeState(_parent.idleState);
		}
	}

	public override void ExitState ()
	{
        _parent.ghostEffect.StopGhostFx();
    }
}
