/*
 * Moves an NPC in the direction written from outside into moveDirection, easing its velocity
 * toward that direction scaled by the moveSpd loaded from the current power data. Vertical speed
 * gets a 50-unit bonus when the NPC moves vertically the same way as the GetOpDirection result.
 * After each move the velocity is read back from the move handler. Clips and dust or smoke effects
 * are then chosen from the direction relative to facing, and the AI's MoveStateThinking decides
 * the next state. LoadData must run before ticking so that moveSpeed is set.
 */
using UnityEngine;

public class NPCMoveState : BasicState
{
    private NpcControl _parent;

    private Vector2 _velocity;

    /// <summary>
    /// Velocity eases toward the target speed at this rate per second, as the player's move does.
    /// </summary>
    private float smoothedMovementFactor = 20f;

    private Vector2 moveSpeed;
    private float timeSpamFX;

    public Vector2 moveDirection;

    public NPCMoveState(NpcControl fighter)
    {
        _stateID = StateID.MoveStateID;
        _parent = fighter;
    }

    public override void LoadData()
    {
        moveSpeed = _parent.currentPowerData.moveSpd;
    }
    public override void EnterState()
    {
    }
    public override void ExcuseState()
    {
        // The lerp factor is deltaTime*20. At 60 fps that is about 0.33, so a third of the gap to
        // the target speed closes each frame.
        _velocity.x = Mathf.Lerp(_velocity.x, moveDirection.x * moveSpeed.x, Time.deltaTime * smoothedMovementFactor);
        var opDirection = _parent.GetOpDirection();
        // Example: with moveSpeed.y 100, moveDirection.y -1 and a negative opDirection.y, the
        // target becomes -150 instead of -100.
        if (opDirection.y < 0 && moveDirection.y < 0)
        {
            _velocity.y = Mathf.Lerp(_velocity.y, moveDirection.y * (moveSpeed.y + 50), Time.deltaTime * smoothedMovementFactor);
        }
        else if (opDirection.y > 0 && moveDirection.y > 0)
        {
            _velocity.y = Mathf.Lerp(_velocity.y, moveDirection.y * (moveSpeed.y + 50f), Time.deltaTime * smoothedMovementFactor);
        }
        else
        {
            _velocity.y = Mathf.Lerp(_velocity.y, moveDirection.y * moveSpeed.y, Time.deltaTime * smoothedMovementFactor);
        }

        _parent.moveHandler.move(_velocity * Time.deltaTime);
        // Reading velocity back makes the next frame's easing start from what the move handler
        // actually applied, not from the requested value.
        _velocity = _parent.moveHandler.velocity;

        _parent.UpdateFacingEnemy();

        UpdateAnimation();
    }

    private void UpdateAnimation()
    {
        // Horizontal input wins ties. Moving toward the side the NPC faces counts as forward, and
        // the other way counts as back. If both components are zero, nothing is played and the
        // previous clip stays.
        if (Mathf.Abs(moveDirection.x) >= Mathf.Abs(moveDirection.y))
        {
            if (moveDirection.x > 0)
            {
                if (_parent.isFacingRight)
                {
                    _parent.animator.Play(AnimationIndex.MOVE_FORWARD);
                    SpawnMoveForwardFX();
                }
                else
                {
                    _parent.animator.Play(AnimationIndex.MOVE_BACK);
                    SpawnMoveBackFX();
                }
            }
            else if (moveDirection.x < 0)
            {
                if (!_parent.isFacingRight)
                {
                    _parent.animator.Play(AnimationIndex.MOVE_FORWARD);
                    SpawnMoveForwardFX(true);
                }
                else
                {
                    _parent.animator.Play(AnimationIndex.MOVE_BACK);
                    SpawnMoveBackFX();
                }
            }
        }
        else
        {
            if (moveDirection.y >= 0)
            {
                _parent.animator.Play(AnimationIndex.MOVE_UP);
            }
            else
            {
                // Downward input while grounded shows idle instead of a falling clip.
                if (_parent.moveHandler.isGrounded)
                {
                    _parent.animator.Play(AnimationIndex.IDLE);
                }
                else
                {
                    _parent.animator.Play(AnimationIndex.MOVE_DOWN);
                }
            }
        }
        if (_parent.moveHandler.becameGroundedThisFrame)
        {
            _parent.effectSpam.SpawnJumpFX();
        }

        // timeSpamFX is one cooldown shared by both dust kinds. Forward dust re-arms it for 0.1 s
        // and smoke for 0.2 s, and neither spawns again until it drops below zero.
        if (timeSpamFX >= 0)
        {
            timeSpamFX -= Time.deltaTime;
        }
    }

    private void SpawnMoveForwardFX(bool isFlip = false)
    {
        if (_parent.moveHandler.isGrounded && timeSpamFX < 0)
        {
            _parent.effectSpam.SpawnMoveFX(isFlip);
            timeSpamFX = 0.1f;
        }
    }
    private void SpawnMoveBackFX()
    {
        if (_parent.moveHandler.isGrounded && timeSpamFX < 0)
        {
            _parent.effectSpam.SpawnSmokeFX();
            timeSpamFX = 0.2f;
        }
    }

    public override void CheckNextState()
    {
        _parent.aiControl.MoveStateThinking();
    }
    public override void ExitState()
    {
    }
}
