/*
 * Keeps an idle NPC playing the idle clip and facing the enemy every tick, and leaves every
 * transition decision to the AI controller's IdleStateThinking.
 */
using UnityEngine;

public class NPCIdleState : BasicState
{
    private NpcControl _parent;

    public NPCIdleState(NpcControl fighter)
    {
        _stateID = StateID.IdleStateID;
        _parent = fighter;
    }


    public override void EnterState()
    {
        _parent.animator.Play(AnimationIndex.IDLE);
    }
    public override void ExcuseState()
    {
        _parent.UpdateFacingEnemy();
    }
    public override void CheckNextState()
    {
        _parent.aiControl.IdleStateThinking();
    }
    public override void ExitState()
    {
    }
}
