/*
 * Shows an NPC's victory pose. It stops facing the enemy and plays the win clip, or a falling clip
 * while airborne. While in the air, each tick adds downward speed at 500 units per second squared,
 * moves, and reads the resulting velocity back from the move handler. Landing switches to the win
 * clip.
 */
using UnityEngine;

public class NPCWinState : BasicState
{
    private NpcControl _parent;
    float gravity = 500f;
    private Vector2 _velocity = Vector2.zero;

    public NPCWinState(NpcControl fighter)
    {
        _stateID = StateID.NullStateID;
        _parent = fighter;
    }

    public override void EnterState()
    {
        SingletonMono<GameManager>.I.isWin = false;
        _parent.StopFacingEnemy();
        if (_parent.moveHandler.isGrounded)
        {
            _parent.animator.Play(AnimationIndex.WIN);
        }
        else
        {
            _parent.animator.Play(AnimationIndex.MOVE_DOWN);
        }
    }
    public override void ExcuseState()
    {
        if (!_parent.moveHandler.isGrounded)
        {
            _velocity.y -= gravity * Time.deltaTime;
            _parent.moveHandler.move(_velocity * Time.deltaTime);
            _velocity = _parent.moveHandler.velocity;
        }
        if (_parent.moveHandler.becameGroundedThisFrame)
        {
            _parent.animator.Play(AnimationIndex.WIN);
        }
    }
}
