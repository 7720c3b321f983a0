using UnityEngine;

/// <summary>
/// Teleport strike, the player's twin. After waitTime the NPC jumps to an offset around the
/// opponent and plays the strike that matches that offset.
/// </summary>
public class NPCDashState : BasicState
{
    private NpcControl _parent;
    private DashStateData stateData;
    private float _runStateTime;
    private bool isAtk;

    public NPCDashState(NpcControl fighter)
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
        _runStateTime = 0f;
        isAtk = false;
        _parent.audioHandle.PlaySound(SoundIndex.TELEPORT);
        // Ki is paid on entry; the AI checks CanEnterState first.
        _parent.KI -= stateData.kiCost;
    }

    public override void ExcuseState()
    {
        if (!isAtk && _runStateTime > stateData.waitTime)
        {
            // The offset from CalDashPosition is added to the opponent's position.
            Vector3 pos = _parent._oppenent._trans.position;
            Vector2 newPos = _parent.moveHandler.CalDashPosition(pos);
            pos.x += newPos.x;
            pos.y += newPos.y;
            _parent._trans.position = pos;
            _parent.UpdateFacingEnemy();
            // The larger axis of the offset picks the strike.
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
            _parent.aiControl.EndCurrentTask();
        }
    }

    public override bool CanEnterState()
    {
        // Needs the opponent flagged as dashable and enough ki for one teleport.
        return _parent._oppenent.canBeDashAtk && _parent.KI >= stateData.kiCost;
    }
}
