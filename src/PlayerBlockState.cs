/*
 * Holds a guard while block is held and returns to idle on release. Blocked hits call ReloadState,
 * which only turns the fighter toward the opponent.
 */
using UnityEngine;

public class PlayerBlockState : BasicState
{
    private PlayerControl _parent;
    public PlayerBlockState(PlayerControl fighter)
    {
        _stateID = StateID.BlockStateID;
        _parent = fighter;
    }
    public override void ReloadState (ReloadStateParam reloadData = null)
    {
        _parent.ForceFacingEnemy();
    }

    public override void EnterState()
    {
        _parent.audioHandle.PlaySound(SoundIndex.JUMP);
        _parent.animator.Play(AnimationIndex.BLOCK);
    }

    public override void CheckNextState()
    {
        if (!_parent.inputCtr.blockHold)
        {
            _parent.ChangeState(_parent.idleState);
        }
    }

    public override void ExitState()
    {
    }
}
