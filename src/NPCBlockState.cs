using UnityEngine;

public class NPCBlockState : BasicState
{
    /// <summary>
    /// Guard: absorbs normal and hard hits. The AI ends it, or turns it into a counter after an
    /// absorbed hit.
    /// </summary>
    private NpcControl _parent;
    private float _guardTime;
    private bool _isHit;

    public NPCBlockState(NpcControl fighter)
    {
        _stateID = StateID.BlockStateID;
        _parent = fighter;
    }

    /// <summary>
    /// An absorbed hit turns the body toward the opponent and restarts the guard time.
    /// </summary>
    public override void ReloadState(ReloadStateParam reloadData = null)
    {
        _parent.ForceFacingEnemy();
        _guardTime = 0f;
        _isHit = true;
    }

    public override void EnterState()
    {
        _parent.audioHandle.PlaySound(SoundIndex.JUMP);
        _parent.animator.Play(AnimationIndex.BLOCK);
        _guardTime = 0f;
        _isHit = false;
    }

    public override void ExcuseState()
    {
        _guardTime += Time.deltaTime;
    }

    public override void CheckNextState()
    {
        _parent.aiControl.BlockStateThinking(_isHit, _guardTime);
        _isHit = false;
    }

    public override void ExitState()
    {
    }
}
