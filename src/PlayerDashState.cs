/*
 * Teleport attack. Entry pays kiCost, and after waitTime the fighter jumps once to the opponent's
 * position plus an offset from CalDashPosition. It then plays an attack animation picked from that
 * offset and returns to idle after endTime. After changeTime, teleport input triggers the dash
 * again in place and pays the cost again.
 */
using UnityEngine;

public class PlayerDashState : BasicState
{
    private PlayerControl _parent;
    private DashStateData stateData;
    private float _runStateTime;
    private bool isAtk;

    public PlayerDashState(PlayerControl fighter)
    {
        _stateID = StateID.DashStateID;
        _parent = fighter;
    }

    public override void LoadData()
    {
        stateData = _parent.currentPowerData.dashStateData;
    }

    public override void EnterState()
    {
        _parent.animator.Play(AnimationIndex.DASH);
        _runStateTime = 0;
        isAtk = false;
        _parent.audioHandle.PlaySound(SoundIndex.TELEPORT);
        _parent.KI -= stateData.kiCost;
    }

    public override void ExcuseState()
    {
        if (!isAtk && _runStateTime > stateData.waitTime)
        {
            Vector3 pos = _parent._oppenent._trans.position;
            Vector2 newPos = _parent.moveHandler.CalDashPosition(pos);
            pos.x += newPos.x;
            pos.y += newPos.y;
            _parent._trans.position = pos;
            _parent.UpdateFacingEnemy();
            // The larger offset axis picks the animation, and equal sizes count as vertical.
            // Offset (-2,1) plays DASH_ATK_FORWARD, and (0.5,-3) plays DASH_ATK_UP.
            if (Mathf.Abs(newPos.x) > Mathf.Abs(newPos.y))
            {
                if (newPos.x > 0)
                {
                    _parent.animator.Play(AnimationIndex.DASH_ATK_BACK);
                }
                else
                {
                    _parent.animator.Play(AnimationIndex.DASH_ATK_FORWARD);
                }
            }
            else
            {
                if (newPos.y > 0)
                {
                    _parent.animator.Play(AnimationIndex.DASH_ATK_DOWN);
                }
                else
                {
                    _parent.animator.Play(AnimationIndex.DASH_ATK_UP);
                }

            }
            isAtk = true;
        }
        _runStateTime += Time.deltaTime;
    }

    public override void CheckNextState()
    {
        if (_runStateTime > stateData.endTime)
        {
            _parent.ChangeState(_parent.idleState);
        }
        else
        {
            if (_runStateTime > stateData.changeTime)
            {
                if (_parent.inputCtr.teleport && CanEnterState())
                {
                    // A repeat dash resets the timer and flags directly, without going through
                    // ChangeState.
                    _parent.animator.Play(AnimationIndex.DASH);
                    _runStateTime = 0;
                    isAtk = false;
                    _parent.audioHandle.PlaySound(SoundIndex.TELEPORT);
                    _parent.KI -= stateData.kiCost;
                }
            }
        }
    }

    public override bool CanEnterState()
    {
        // Allowed only while the opponent can be dash-attacked and KI covers kiCost.
        if (_parent._oppenent.canBeDashAtk)
        {
            if (_parent.KI >= stateData.kiCost)
            {
                return true;
            }
        }

        return false;
    }
}
