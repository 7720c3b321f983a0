/*
 * Runs the ultimate skill. Entering spends kiCost and fixes the attack direction toward the
 * opponent. During chargeEnergyTime the fighter can be dash-attacked and the opponent is alerted.
 * Prepare and aura effects spawn at their scheduled times, and then a projectile launches and
 * removes the prepare effects. ReloadState reacts to a SuperSkillReloadParam (losing, ending or
 * hitting). After a hit, screen taps push the skill. Effects that do not destroy themselves are
 * tracked and despawned on exit.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerUltimateMoveState : BasicState
{

    PlayerControl _parent;
    float _runStateTime;

    UltimateMoveData stateData;

    /// <summary>
    /// These lists hold spawned effects whose config has isAutoDestroy false. auraFxSpawn also
    /// holds such a projectile.
    /// </summary>
    List<Transform> prepareFxSpawn;
    List<Transform> auraFxSpawn;
    bool isSpawnProjectile;

    /// <summary>
    /// Counts how many entries of each effect array have spawned. With times ordered ascending,
    /// e.g. [0.1, 0.5] at time 0.2, only entry 0 passes, since its time is below 0.2 and the
    /// counter 0 ≤ 0. Once the counter is 1, entry 1 waits for time 0.5.
    /// </summary>
    int spawnPrepareFxIndex;
    int spawnAuraFxIndex;

    Vector3 atkDirection;

    bool hitUltimateMove;

    BaseSkill superSkill;

    public PlayerUltimateMoveState(PlayerControl fighter)
    {
        _stateID = StateID.UltimateMoveStateID;
        _parent = fighter;

        prepareFxSpawn = new List<Transform>();
        auraFxSpawn = new List<Transform>();
    }

    public override void LoadData()
    {
        stateData = _parent.currentPowerData.ultimateMoveData;

        AddPrefabs();
    }

    public override void EnterState()
    {
        _parent.ForceFacingEnemy();
        _parent.KI -= stateData.kiCost;
        _parent.audioHandle.PlaySound(SoundIndex.FINAL_SKILL_CHARGE);
        _parent.animator.Play(AnimationIndex.ULTIMATE_SKILL);

        atkDirection = _parent.GetOpDirection();


        _runStateTime = 0;
        spawnAuraFxIndex = 0;
        spawnPrepareFxIndex = 0;
        isSpawnProjectile = false;
        hitUltimateMove = false;
    }

    public override void ReloadState(ReloadStateParam reloadData)
    {
        if(reloadData != null)
        {
            SuperSkillReloadParam data = reloadData as SuperSkillReloadParam;
            if (data.isLosehitFight)
            {
                SingletonMono<InGameGUI>.I.pushBtn.SetActive(false);
                _parent.OnGetHit(_parent.GetHitData(HitDataIndexName.ULTIMATE_MOVE_LOSE), Vector3.zero);
            }
            else if (data.isEndSkill)
            {
                _parent.ChangeState(_parent.idleState);
            }else if(data.isHitSuperSkill)
            {
                hitUltimateMove = true;
                SingletonMono<InGameGUI>.I.pushBtn.SetActive(true);
            }
        }
    }

    public override void ExcuseState()
    {
        if(_runStateTime < stateData.chargeEnergyTime)
        {
            // The alert fires only while the flag is still false, and the flag is set right after.
            // So within one charge window the opponent is alerted on the first frame, provided the
            // flag started false.
            if (!_parent.canBeDashAtk)
            {
                _parent._oppenent.AlertUltimateMove();
            }
            _parent.canBeDashAtk = true;
        }else
        {
            _parent.canBeDashAtk = false;
        }


        int totalPrepareFx = stateData.prepareFx.Length;
        for (int i = 0; i < totalPrepareFx; i++)
        {
            // The timer is 0 during the first frame and the comparison is strict, so an effect
            // with timeCreate 0 spawns on the second frame. The same holds for the projectile
            // below.
            if (stateData.prepareFx[i].timeCreate < _runStateTime && spawnPrepareFxIndex <= i)
            {
                SpawnPrepareEffect(i);
                spawnPrepareFxIndex++;
            }
        }

        int totalAuraFx = stateData.auraFx.Length;
        for(int i = 0; i < totalAuraFx; i++)
        {
            if (stateData.auraFx[i].timeCreate < _runStateTime && spawnAuraFxIndex <= i)
            {
                SpawnAuraEffect(i);
                spawnAuraFxIndex++;
            }
        }

        if(stateData.projectile.timeCreate < _runStateTime && !isSpawnProjectile)
        {
            SpawnProjectile();
            isSpawnProjectile = true;
            SingletonMono<CameraFxHandle>.I.ShakeShort();
        }

        // screenTab is a button-down, so each tap calls OwnerPushSpeed once, and holding adds
        // nothing. superSkill is set when the projectile spawns.
        if(hitUltimateMove && _parent.inputCtr.screenTab)
        {
            superSkill.OwnerPushSpeed(stateData.pushSpeed);
        }

        _runStateTime += Time.deltaTime;
    }

    public override void CheckNextState()
    {
        // Once hitUltimateMove is set, this check no longer ends the state, which leaves the exit
        // to ReloadState.
        if (!hitUltimateMove && _runStateTime > stateData.endTime)
        {
            _parent.ChangeState(_parent.idleState);
        }
    }

    public override void ExitState()
    {
        _parent.canBeDashAtk = false;
        // Despawns any persistent effects and a persistent projectile, so none outlive the state.
        if(auraFxSpawn.Count > 0)
        {
            _parent.effectSpam.DespawnPrefabs(auraFxSpawn);
            auraFxSpawn.Clear();
        }

        if(prepareFxSpawn.Count > 0)
        {
            _parent.effectSpam.DespawnPrefabs(prepareFxSpawn);
            prepareFxSpawn.Clear();
        }
    }

    public override bool CanEnterState()
    {
        if (_parent.KI >= stateData.kiCost)
        {
            return true;
        }

        return false;
    }

    void AddPrefabs()
    {
        int totalPrepareFx = stateData.prepareFx.Length;
        for (int i = 0; i < totalPrepareFx; i++)
        {
            _parent.effectSpam.AddNewPrefab(stateData.prepareFx[i].prefab, 1, 5);
        }

        int totalAuraFx = stateData.auraFx.Length;
        for (int i = 0; i < totalAuraFx; i++)
        {
            _parent.effectSpam.AddNewPrefab(stateData.auraFx[i].prefab, 1, 5);
        }

        // Only one projectile is pooled, matching the single launch per entry.
        _parent.effectSpam.AddNewPrefab(stateData.projectile.prefab, 1, 1);
    }

    void SpawnProjectile()
    {
        _parent.audioHandle.PlaySound(SoundIndex.FINAL_SKILL_LAUNCH);
        Transform projectile = _parent.effectSpam.SpawnPrefab(stateData.projectile.prefab);
        projectile.position = _parent.CalculatorSpawnPosition(stateData.projectile.offset);
        projectile.right = atkDirection;

        superSkill = projectile.GetComponent<BaseSkill>();
        superSkill.StartSkill(_parent);

        // A self-destroying projectile is not tracked. A persistent one joins auraFxSpawn so that
        // ExitState despawns it along with the auras.
        if (!stateData.projectile.isAutoDestroy)
        {
            auraFxSpawn.Add(projectile);
        }

        if (prepareFxSpawn.Count > 0)
        {
            // Launching removes any persistent prepare effects still showing.
            _parent.effectSpam.DespawnPrefabs(prepareFxSpawn);
            prepareFxSpawn.Clear();
        }
    }

    void SpawnAuraEffect(int _index)
    {
        Transform auraFx = _parent.effectSpam.SpawnPrefab(stateData.auraFx[_index].prefab);
        auraFx.position = _parent.CalculatorSpawnPosition(stateData.auraFx[_index].offset);
        auraFx.right = atkDirection;

        if (!stateData.auraFx[_index].isAutoDestroy)
        {
            auraFxSpawn.Add(auraFx);
        }
    }

    void SpawnPrepareEffect(int _index)
    {
        Transform prepareFx = _parent.effectSpam.SpawnPrefab(stateData.prepareFx[_index].prefab);
        prepareFx.position = _parent.CalculatorSpawnPosition(stateData.prepareFx[_index].offset);
        prepareFx.right = atkDirection;

        if (!stateData.prepareFx[_index].isAutoDestroy)
        {
            prepareFxSpawn.Add(prepareFx);
        }
    }
}
