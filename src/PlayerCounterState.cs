/*
 * Counter stance for the player. Entry arms canCounterAtk and slides the fighter along the attack
 * direction. If a counterable hit arrives, ReloadState switches to the active phase, which spawns
 * the configured projectiles and effects at their times and ends into idle after counterTime.
 * Without a hit, the stance ends after endTime into block or idle.
 */
using UnityEngine;

public class PlayerCounterState : BasicState
{
    private PlayerControl _parent;
    private float _runStateTime;
    private float _counterSpeed;
    private bool counterActive;
    private CounterStateData stateData;
    /// <summary>
    /// Counts entries already spawned. Entry i spawns once its timeCreate has passed and the count
    /// has not yet gone past i.
    /// </summary>
    private int spawnProjectileIndex;
    private int spawnFXIndex;

    private Vector2 _counterDirection = Vector2.zero;
    public PlayerCounterState(PlayerControl fighter)
    {
        _stateID = StateID.CounterStateID;
        _parent = fighter;
    }

    public override void EnterState()
    {
        // Other code reads canCounterAtk when a hit arrives, and ExitState clears it.
        _parent.canCounterAtk = true;
        _parent.animator.Play(AnimationIndex.COUNTER_PREPARE);
        _parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);
        _parent.audioHandle.PlaySound(SoundIndex.COUNTER);
        counterActive = false;
        _runStateTime = 0;
        spawnProjectileIndex = 0;
        spawnFXIndex = 0;
        _counterSpeed = stateData.spd;
        _counterDirection = _parent.GetAtkDirection();
    }

    public override void LoadData()
    {
        stateData = _parent.currentPowerData.counterStateData;
        AddPrefabs();
    }


    public override void ReloadState(ReloadStateParam reloadData = null)
    {
        // Called on a successful counter. Resetting _runStateTime makes projectile times count
        // from the counter rather than from entry.
        counterActive = true;
        _runStateTime = 0;
        _parent.animator.Play(AnimationIndex.COUNTER);
        _parent.ghostEffect.StopGhostFx();
        _parent.ForceFacingEnemy();
    }

    public override void ExcuseState()
    {
        if (counterActive)
        {
            //Spawn Pro
            int count = stateData.projectile.Length;
            for (int i = 0; i < count; i++)
            {
                // With timeCreate 0.1 and 0.3, entry 0 spawns on the first frame after 0.1 and the
                // count becomes 1, so entry 0 is skipped afterwards. Entry 1 spawns after 0.3, and
                // several entries can spawn in one frame.
                if (stateData.projectile[i].timeCreate < _runStateTime && spawnProjectileIndex <= i)
                {
                    SpawnProjectile(i);
                    spawnProjectileIndex++;
                }
            }
            // Spawn Fx
            count = stateData.particleFx.Length;
            for (int i = 0; i < count; i++)
            {
                if (stateData.particleFx[i].timeCreate < _runStateTime && spawnFXIndex <= i)
                {
                    SpawnFX(i);
                    spawnFXIndex++;
                }
            }
        }
        else
        {
            if (_runStateTime < stateData.moveTime)
            {
                Vector2 frameVelocity = _counterDirection * _counterSpeed * Time.deltaTime;
                _parent.moveHandler.moveATK(frameVelocity);
                // Friction scales speed once per frame, not per second, so spd 400 with friction
                // 0.9 gives 360 and then 324.
                _counterSpeed *= stateData.friction;
            }
            else
            {
                _parent.ghostEffect.StopGhostFx();
            }

        }
        _runStateTime += Time.deltaTime;
    }

    public override void CheckNextState()
    {
        if (counterActive)
        {
            if (_runStateTime > stateData.counterTime)
            {
                _parent.ChangeState(_parent.idleState);
            }
        }
        else
        {
            if (_runStateTime > stateData.endTime)
            {
                if (_parent.inputCtr.blockHold)
                {
                    _parent.ChangeState(_parent.blockState);
                }
                else
                {
                    _parent.ChangeState(_parent.idleState);
                }
            }
        }
    }

    public override void ExitState()
    {
        _parent.canCounterAtk = false;
        _parent.ghostEffect.StopGhostFx();
    }
    /// <summary>
    /// Registers every effect and projectile prefab with the spawner at data load, so each can be
    /// spawned by reference later.
    /// </summary>
    private void AddPrefabs()
    {
        int count = stateData.particleFx.Length;
        for (int i = 0; i < count; i++)
        {
            _parent.effectSpam.AddNewPrefab(stateData.particleFx[i].prefab, 1, 5);
        }
        count = stateData.projectile.Length;
        for (int i = 0; i < count; i++)
        {
            _parent.effectSpam.AddNewPrefab(stateData.projectile[i].prefab, 1, 5);
        }
    }
    private void SpawnProjectile(int _index)
    {
        Transform _projectile = _parent.effectSpam.SpawnPrefab(stateData.projectile[_index].prefab);
        // The offset goes through the fighter's spawn-position helper. The projectile is aimed
        // along the attack direction and started with this fighter passed in.
        _projectile.position = _parent.CalculatorSpawnPosition(stateData.projectile[_index].offset);
        _projectile.right = _parent.GetAtkDirection();
        _projectile.GetComponent<BaseSkill>().StartSkill(_parent);
    }

    private void SpawnFX(int _index)
    {
        Transform _projectile = _parent.effectSpam.SpawnPrefab(stateData.particleFx[_index].prefab);
        _projectile.position = _parent.CalculatorSpawnPosition(stateData.particleFx[_index].offset);
        _projectile.right = _parent.GetAtkDirection();
    }
}
