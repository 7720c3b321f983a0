using UnityEngine;

public class NPCDeadState : BasicState
{
    /// <summary>
    /// The player's twin: a grounded NPC plays the death at once, an airborne one falls with a
    /// sideways push and plays it on landing.
    /// </summary>
    private NpcControl _parent;
    private float gravity = 500f;
    private float friction = 500f;
    private Vector2 _velocity;

    public NPCDeadState(NpcControl fighter)
    {
        _stateID = StateID.DeadStateID;
        _parent = fighter;
    }

    public override void EnterState()
    {
        if (_parent.moveHandler.isGrounded)
        {
            _parent.animator.Play(AnimationIndex.DEAD);
            _parent.effectSpam.SpawnGroundSmashFX();
            _parent.UpdateFacingEnemy();
            _parent.audioHandle.PlaySound(SoundIndex.GROUND_SMASH);
            SingletonMono<InGameGUI>.I.startShowDeadOne = true;
        }
        else
        {
            _parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);
            _parent.animator.Play(AnimationIndex.FALL);
            // The sideways push goes against the facing.
            if (_parent.isFacingRight)
            {
                _velocity.x = -500f;
            }
            else
            {
                _velocity.x = 500f;
            }
        }
    }

    public override void ExcuseState()
    {
        if (!_parent.moveHandler.isGrounded)
        {
            _velocity.y -= gravity * Time.deltaTime;
            _velocity.x = Mathf.MoveTowards(_velocity.x, 0, friction * Time.deltaTime);
            _parent.moveHandler.move(_velocity * Time.deltaTime);
            _velocity = _parent.moveHandler.velocity;
            // Landing finishes the death as a grounded entry does. It is checked only after a
            // move, since a grounded NPC no longer moves and the flag would stay set.
            if (_parent.moveHandler.becameGroundedThisFrame)
            {
                _parent.ghostEffect.StopGhostFx();
                _parent.animator.Play(AnimationIndex.DEAD);
                _parent.effectSpam.SpawnGroundSmashFX();
                _parent.UpdateFacingEnemy();
                _parent.audioHandle.PlaySound(SoundIndex.GROUND_SMASH);
                SingletonMono<InGameGUI>.I.startShowDeadOne = true;
            }
        }
    }
}
