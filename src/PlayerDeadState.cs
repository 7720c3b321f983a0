/*
 * Death reaction for the player. On the ground it plays the death pose at once. In the air it
 * falls under gravity with a backward push that friction wears down, then plays the same pose,
 * ground-smash effect and sound on the landing frame.
 */
using UnityEngine;

public class PlayerDeadState : BasicState
{
    private PlayerControl _parent;
    private float gravity;
    private float friction;
    private Vector2 _velocity;

    public PlayerDeadState(PlayerControl fighter)
    {
        _stateID = StateID.DeadStateID;
        _parent = fighter;
        gravity = 500f;
        friction = 500f;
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
            // The push is 500 away from the facing side, so facing right sends the body left.
            if (_parent.isFacingRight)
            {
                _velocity.x = -500;
            }
            else
            {
                _velocity.x = 500;
            }
        }
    }

    public override void ExcuseState()
    {
        // The landing below runs once: the move flags keep describing the last move.
        if (_parent.moveHandler.isGrounded) return;
        if (!_parent.moveHandler.isGrounded)
        {
            // At 60 frames per second, gravity removes about 8.3 from the vertical speed each
            // frame.
            _velocity.y -= gravity * Time.deltaTime;
            _velocity.x = Mathf.MoveTowards(_velocity.x, 0, friction * Time.deltaTime);

            _parent.moveHandler.move(_velocity * Time.deltaTime);
            // Velocity is read back from the move handler, so the next frame continues from the
            // handler's velocity rather than the requested one.
            _velocity = _parent.moveHandler.velocity;
        }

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
