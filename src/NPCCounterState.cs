/*
 * Runs the NPC's counter in two phases that the state machine drives through LoadData, EnterState,
 * ReloadState, ExcuseState and CheckNextState. LoadData caches the current power level's counter
 * data and registers its prefabs with the effect pool. EnterState starts a lunge whose speed
 * shrinks each frame until moveTime. Once ReloadState switches to the active phase, the restarted
 * clock spawns each projectile and effect after its timeCreate. CheckNextState leaves the choice
 * of the next state to the AI.
 */
using UnityEngine;

/// <summary>
/// The NPC's counter, the player's twin. The prepare phase lunges and waits for a counterable hit;
/// ReloadState switches to the active phase, which fires the configured projectiles and effects.
/// </summary>
public class NPCCounterState : BasicState
{
    private NpcControl _parent;
    private float _runStateTime;
    private float _counterSpeed;
    private bool counterActive;
    private CounterStateData stateData;
    private int spawnProjectileIndex;
    private int spawnFXIndex;

    private Vector2 _counterDirection = Vector2.zero;

    public NPCCounterState(NpcControl fighter)
    {
        _stateID = StateID.CounterStateID;
        _parent = fighter;
    }

    public override void EnterState()
    {
        // Opens the counter window; ExitState closes it.
        _parent.canCounterAtk = true;
        _parent.animator.Play(AnimationIndex.COUNTER_PREPARE);
        _parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);
        _parent.audioHandle.PlaySound(SoundIndex.COUNTER);
        counterActive = false;
        _runStateTime = 0f;
        spawnProjectileIndex = 0;
        spawnFXIndex = 0;
        // stateData is set by LoadData, so LoadData must run before the first entry or this line
        // throws a NullReferenceException.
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
        // The clock restarts, so timeCreate and counterTime count from the moment the counter
        // triggers.
        counterActive = true;
        _runStateTime = 0f;
        _parent.animator.Play(AnimationIndex.COUNTER);
        _parent.ghostEffect.StopGhostFx();
        _parent.ForceFacingEnemy();
    }

    public override void ExcuseState()
    {
        if (counterActive)
        {
            // Entries are expected sorted by timeCreate; the running index fires each once.
            int count = stateData.projectile.Length;
            for (int i = 0; i < count; i++)
            {
                // Example: with timeCreate 0.1 and 0.3, at 0.2 entry 0 fires and the index becomes
                // 1. At 0.4 entry 0 is skipped because 1 <= 0 fails, and entry 1 fires. Several
                // entries can fire in the same frame.
                if (stateData.projectile[i].timeCreate < _runStateTime && spawnProjectileIndex <= i)
                {
                    SpawnProjectile(i);
                    spawnProjectileIndex++;
                }
            }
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
                // Friction is a per-frame factor here.
                _counterSpeed *= stateData.friction;
            }
            else
            {
                // Once the lunge time is over, the ghost trail stops while the NPC waits for a
                // hit.
                _parent.ghostEffect.StopGhostFx();
            }
        }
        _runStateTime += Time.deltaTime;
    }

    public override void CheckNextState()
    {
        // The active phase ends at counterTime, the prepare phase at endTime; the AI picks what
        // follows.
        if (counterActive)
        {
            if (_runStateTime > stateData.counterTime)
            {
                // Nothing here stops repeats, so this call is made on every frame past the limit
                // until the AI leaves the state.
                _parent.aiControl.CounterStateThinking(true);
            }
        }
        else if (_runStateTime > stateData.endTime)
        {
            _parent.aiControl.CounterStateThinking(false);
        }
    }

    public override void ExitState()
    {
        // This runs on every exit, including interruptions, so the counter window does not stay
        // open into the next state.
        _parent.canCounterAtk = false;
        _parent.ghostEffect.StopGhostFx();
    }

    private void AddPrefabs()
    {
        int count = stateData.particleFx.Length;
        for (int i = 0; i < count; i++)
        {
            // Registering happens on each LoadData, which lets SpawnPrefab hand out instances of
            // these prefabs later.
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
        _projectile.position = _parent.CalculatorSpawnPosition(stateData.projectile[_index].offset);
        // The projectile points along the attack direction, and StartSkill gives it the NPC as its
        // owner.
        _projectile.right = _parent.GetAtkDirection();
        _projectile.GetComponent<BaseSkill>().StartSkill(_parent);
    }

    private void SpawnFX(int _index)
    {
        Transform _fx = _parent.effectSpam.SpawnPrefab(stateData.particleFx[_index].prefab);
        _fx.position = _parent.CalculatorSpawnPosition(stateData.particleFx[_index].offset);
        _fx.right = _parent.GetAtkDirection();
    }
}
