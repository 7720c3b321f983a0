/*
 * Runs one step of the player's four-hit attack chain. On entry it plays the step's animation and
 * locks a lunge direction. Each frame it slides the fighter until a hit, a block or moveTime stops
 * the lunge. After changeTime it may chain to the next step or, from the last step, to block,
 * charge or a normal move. Contact is reported through ReloadState, and a step that connected
 * restores KI on exit.
 */
using UnityEngine;

public class PlayerAtkComboState : BasicState
{
    /// <summary>
    /// Selects the atkData entry and the animation; only 0 to 3 have animations.
    /// </summary>
    private int _comboIndex;
    private PlayerControl _parent;
    private float _runStateTime;
    private AtkStateData stateData;

    private float _atkSpeed;
    private Vector2 _atkDirection = Vector2.zero;
    private bool _isHitOP;
    private bool _isHitBlock;

    public PlayerAtkComboState(PlayerControl fighter, int comboIndex)
    {
        _stateID = StateID.AtkComboStateID;
        _parent = fighter;
        _comboIndex = comboIndex;
    }

    public override void LoadData()
    {
        stateData = _parent.currentPowerData.atkData[_comboIndex];

    }

    public override void EnterState()
    {
        _runStateTime = 0;
        // Speed starts at spdMax and the direction is fixed now, so turning mid-lunge has no
        // effect.
        _atkSpeed = stateData.spdMax;
        _atkDirection = _parent.GetAtkDirection();
        _isHitOP = false;
        _isHitBlock = false;
        // run animation
        if (_comboIndex == 0)
        {
            _parent.animator.Play(AnimationIndex.ATK_COMBO_0);
        }
        if (_comboIndex == 1)
        {
            _parent.animator.Play(AnimationIndex.ATK_COMBO_1);
        }
        if (_comboIndex == 2)
        {
            _parent.animator.Play(AnimationIndex.ATK_COMBO_2);
        }
        if (_comboIndex == 3)
        {
            _parent.animator.Play(AnimationIndex.ATK_COMBO_3);
        }
        _parent.UpdateFacingEnemy();
        _parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);
        _parent.audioHandle.PlaySound(stateData.atkSound);

    }


    public override void ReloadState(ReloadStateParam reloadData)
    {
        // Expects an AtkReloadParam. Setting either flag ends the lunge on the next frame.
        AtkReloadParam data = (AtkReloadParam)reloadData;
        _isHitOP = data.isHitOP;
        _isHitBlock = data.isHitBlock;
    }

    public override void ExcuseState()
    {
        if (!_isHitOP && !_isHitBlock && _runStateTime < stateData.moveTime)
        {
            Vector2 frameVelocity = _atkDirection * _atkSpeed * Time.deltaTime;
            _parent.moveHandler.moveATK(frameVelocity);
            if (_atkSpeed > 0) {
                // Speed drops by friction per second and is floored at zero. With spdMax 300 and
                // friction 600 at 60 frames per second, it loses 10 per frame and stops after half
                // a second.
                _atkSpeed = Mathf.Max(0, _atkSpeed - stateData.friction * Time.deltaTime);
            }
            else {
                _atkSpeed = 0;
            }
        }
        else {
            _parent.ghostEffect.StopGhostFx();
        }
        _runStateTime += Time.deltaTime;
    }

    public override void CheckNextState()
    {
        // After endTime the attack ends into move or idle, depending on stick input. Between
        // changeTime and endTime, steps 0 to 2 chain on attack and step 3 offers block, charge or
        // a normal move.
        if (_runStateTime > stateData.endTime)
        {
            if (_parent.inputCtr.moveX != 0 || _parent.inputCtr.moveY != 0) {
                _parent.ChangeState(_parent.moveState);
            }
            else
            {
                _parent.ChangeState(_parent.idleState);
            }
        }
        else if(_runStateTime > stateData.changeTime)
        {
            if (_comboIndex < 3)
            {
                if (_parent.inputCtr.attack)
                {
                    _parent.ChangeState(_parent.atkComboState[_comboIndex + 1]);
                }
            }
            else
            {
                if (_parent.inputCtr.blockHold)
                {
                    _parent.ChangeState(_parent.blockState);
                }else if (_parent.inputCtr.charge)
                {
                    _parent.ChangeState(_parent.chargeEnergyState);
                }else if (_parent.inputCtr.ki && _parent.normalMoveState.CanEnterState())
                {
                    _parent.ChangeState(_parent.normalMoveState);
                }
            }
        }
    }

    public override void ExitState()
    {
        // KI is restored only if this step connected and KI is still below the maximum.
        if (_isHitOP && _parent.KI < _parent.currentPowerData.maxKI)
        {
            _parent.RecoveryKI();
        }
        _parent.ghostEffect.StopGhostFx();
    }

}
