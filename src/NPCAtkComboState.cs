using UnityEngine;

/// <summary>
/// One link of the NPC's four-hit chain: the player's twin, with the AI choosing whether to chain.
/// comboIndex 0–3 picks the animation and the atkData entry.
/// </summary>
public class NPCAtkComboState : BasicState
{
    private int _comboIndex;
    private NpcControl _parent;
    private float _runStateTime;
    private AtkStateData stateData;

    private float _atkSpeed;
    private Vector2 _atkDirection = Vector2.zero;
    private bool _isHitOP;
    private bool _isHitBlock;
    /// <summary>
    /// The AI is asked once per link whether to chain, on the first frame past changeTime.
    /// </summary>
    private bool _isAskedChain;

    public NPCAtkComboState(NpcControl fighter, int comboIndex)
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
        _runStateTime = 0f;
        // The lunge starts at top speed and friction slows it each frame.
        _atkSpeed = stateData.spdMax;
        _atkDirection = _parent.GetAtkDirection();
        _isHitOP = false;
        _isHitBlock = false;
        _isAskedChain = false;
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

    /// <summary>
    /// Hit results come from hitOpponent. Either flag stops the lunge for the rest of this link.
    /// </summary>
    public override void ReloadState(ReloadStateParam reloadData)
    {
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
            if (_atkSpeed > 0f)
            {
                _atkSpeed = Mathf.Max(0f, _atkSpeed - stateData.friction * Time.deltaTime);
            }
            else
            {
                _atkSpeed = 0f;
            }
        }
        else
        {
            _parent.ghostEffect.StopGhostFx();
        }
        _runStateTime += Time.deltaTime;
    }

    public override void CheckNextState()
    {
        if (_runStateTime > stateData.endTime)
        {
            _parent.aiControl.AtkComboEndThinking();
        }
        else if (_runStateTime > stateData.changeTime && !_isAskedChain)
        {
            _isAskedChain = true;
            if (_comboIndex < 3 && _parent.aiControl.AtkComboThinking(_isHitBlock))
            {
                _parent.ChangeState(_parent.atkComboState[_comboIndex + 1]);
            }
        }
    }

    public override void ExitState()
    {
        // A landed hit refunds ki once, on leaving the state, and only while ki is below the cap.
        if (_isHitOP && _parent.KI < _parent.currentPowerData.maxKI)
        {
            _parent.RecoveryKI();
        }
        _parent.ghostEffect.StopGhostFx();
    }
}
