using UnityEngine;

public class NPCChargeEnergyState : BasicState
{
    /// <summary>
    /// Charges KI, the player's twin: entering at full KI transforms to the next level instead.
    /// The AI decides when the charge ends and what follows.
    /// </summary>
    private NpcControl _parent;
    private bool isActiveCharge;
    private float waitTime;
    private bool isMaxKi;

    public NPCChargeEnergyState(NpcControl fighter)
    {
        _stateID = StateID.ChargeEnergyStateID;
        _parent = fighter;
    }

    public override void EnterState()
    {
        isMaxKi = false;
        // Full ki on entry transforms; at the top level the fighter just idles.
        if (_parent.KI >= _parent.currentPowerData.maxKI)
        {
            if (_parent.isMaxPowerLevel)
            {
                isMaxKi = true;
                _parent.animator.Play(AnimationIndex.IDLE);
            }
            else
            {
                // The 50 ki is taken before PowerUpLevel; the new level's colours and tranformTime
                // are read after it.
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
                // Charging starts once the transformation or wind-up time has run out.
                if (waitTime < 0)
                {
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
        // Like the player's release, the charge can end only after the wait time.
        _parent.aiControl.ChargeStateThinking(waitTime < 0);
    }

    public override void ExitState()
    {
        // Both auras are cleared on every exit, since an interruption can leave them shown.
        _parent.effectSpam.ShowAuraTranform(false, Color.white);
        _parent.effectSpam.ShowAura(false, true, Color.white);
    }
}
