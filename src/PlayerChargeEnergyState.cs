/*
 * Charges KI, or transforms to the next power level when KI is already full. Entry picks a mode
 * and a wait time. ExcuseState counts the wait down, then shows the aura and fills KI at
 * recoverySpd per second until the maximum, while CheckNextState lets other moves cut in.
 */
using UnityEngine;

public class PlayerChargeEnergyState : BasicState
{
    private PlayerControl _parent;
    private bool isActiveCharge;
    private float waitTime;
    private bool isMaxKi;

    public PlayerChargeEnergyState(PlayerControl fighter)
    {
        _stateID = StateID.ChargeEnergyStateID;
        _parent = fighter;
    }

    public override void EnterState()
    {
        isMaxKi = false;
        // At full KI on the top power level, nothing is charged and the fighter idles. Otherwise
        // 50 KI pays for PowerUpLevel, and the transform animation runs for tranformTime.
        if (_parent.KI >= _parent.currentPowerData.maxKI)
        {
            if (_parent.isMaxPowerLevel){
                isMaxKi = true;
                _parent.animator.Play(AnimationIndex.IDLE);
            }
            else{
                _parent.KI -= 50;
                _parent.PowerUpLevel();
                _parent.effectSpam.ShowAuraTranform(true, _parent.currentPowerData.kiColor);
                _parent.animator.Play(AnimationIndex.TRANSFORM);
                _parent.audioHandle.PlaySound(SoundIndex.TRANSFORM);
                _parent.effectSpam.ActiveSuperAuraFX();
                waitTime = _parent.currentPowerData.chargeEnergyData.tranformTime;
                isActiveCharge = false;
            }
        }
        else
        {
            _parent.animator.Play(AnimationIndex.CHARGE);
            waitTime = _parent.currentPowerData.chargeEnergyData.waitTime;
            isActiveCharge = false;
        }
    }

    public override void ExcuseState()
    {
        if (!isMaxKi)
        {
            if (!isActiveCharge)
            {
                if (waitTime < 0)
                {
                    // When the wait runs out, the transform aura is swapped for the charge aura
                    // and KI filling starts.
                    isActiveCharge = true;
                    SingletonMono<CameraFxHandle>.I.ShakeNormal();
                    _parent.animator.Play(AnimationIndex.CHARGE);
                    _parent.effectSpam.ShowAuraTranform(false, Color.white);
                    _parent.effectSpam.ShowAura(true, _parent.moveHandler.isGrounded, _parent.currentPowerData.kiColor);
                }
                waitTime -= Time.deltaTime;
            }
            else
            {
                if (_parent.KI < _parent.currentPowerData.maxKI)
                {
                    // KI grows with frame time, so recoverySpd 20 for half a second adds 10. It is
                    // checked against the maximum only before each addition.
                    _parent.KI += Time.deltaTime * _parent.currentPowerData.chargeEnergyData.recoverySpd;
                }
                else
                {
                    isMaxKi = true;
                    _parent.effectSpam.ShowAura(false, true, Color.white);
                    _parent.animator.Play(AnimationIndex.IDLE);
                }
            }
        }
        _parent.UpdateFacingEnemy();
    }

    public override void CheckNextState()
    {
        // Priority is counter, then ultimate if allowed, then super move, then idle.
        if (_parent.inputCtr.blockPress)
        {
            _parent.ChangeState(_parent.counterState);
        }
        else if (_parent.inputCtr.ki)
        {
            if (_parent.ultimateMoveState.CanEnterState())
            {
                _parent.ChangeState(_parent.ultimateMoveState);
            }
        }
        else if (_parent.inputCtr.attack)
        {
            _parent.ChangeState(_parent.superMoveState);
        }
        else if (!_parent.inputCtr.charge && waitTime < 0)
        {
            _parent.ChangeState(_parent.idleState);
        }
    }

    public override void ExitState()
    {
        _parent.effectSpam.ShowAuraTranform(false, Color.white);
        _parent.effectSpam.ShowAura(false, true, Color.white);
    }
}
