/*
 * Plays an NPC's ultimate attack as a timeline. After KI is paid on entry, prepare and aura
 * effects spawn at their timeCreate marks, then one projectile launches and clears the prepare
 * effects. ReloadState takes a SuperSkillReloadParam that can make the NPC take a losing hit, end
 * the attack, or start a clash in which the projectile is pushed at random intervals. Effects not
 * set to auto-destroy are kept in two lists and returned to the pool on exit. LoadData must run
 * first to load stateData and register every prefab.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class NPCUltimateMoveState : BasicState
{
    private NpcControl _parent;
    private float _runStateTime;
    private UltimateMoveData stateData;
    private List<Transform> prepareFxSpawn;
    private List<Transform> auraFxSpawn;
    private bool isSpawnProjectile;

    private int spawnPrepareFxIndex;
    private int spawnAuraFxIndex;

    private Vector3 atkDirection;
    private bool hitUltimateMove;
    private float _pushUltimateMoveDelay;
    private BaseSkill superSkill;

    public NPCUltimateMoveState(NpcControl fighter)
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
        _parent.KI -= stateData.kiCost;
        _parent.audioHandle.PlaySound(SoundIndex.FINAL_SKILL_CHARGE);
        _parent.ForceFacingEnemy();
        _parent.animator.Play(AnimationIndex.ULTIMATE_SKILL);
        atkDirection = _parent.GetSkillDirection();
        _runStateTime = 0f;
        spawnAuraFxIndex = 0;
        spawnPrepareFxIndex = 0;
        isSpawnProjectile = false;
        hitUltimateMove = false;
    }

    public override void ReloadState(ReloadStateParam reloadData)
    {
        if (reloadData != null)
        {
            // A non-null reloadData must be a SuperSkillReloadParam, because the cast result is
            // used without a null check. The flags are tested in order: a lost clash takes
            // precedence over ending the skill, which takes precedence over starting a clash.
            var param = reloadData as SuperSkillReloadParam;
            if (param.isLosehitFight)
            {
                InGameGUI.I.pushBtn.SetActive(false);
                _parent.OnGetHit(_parent.GetHitData(HitDataIndexName.ULTIMATE_MOVE_LOSE), Vector3.zero);
            }
            else if (param.isEndSkill)
            {
                _parent.ChangeState(_parent.idleState);
            }
            else if (param.isHitSuperSkill)
            {
                hitUltimateMove = true;
            }
        }
    }
    public override void ExcuseState()
    {
        if (_runStateTime < stateData.chargeEnergyTime)
        {
            // Dash attacks can hit the NPC only during the charge window.
            _parent.canBeDashAtk = true;
        }
        else
        {
            _parent.canBeDashAtk = false;
        }

        int length = stateData.prepareFx.Length;
        for (int i = 0; i < length; i++)
        {
            // spawnPrepareFxIndex counts the spawns so far, so each entry spawns once, and entries
            // must be ordered by timeCreate. Example: with marks 0.1 and 0.5 at time 0.3, entry 0
            // spawns and the index becomes 1, while entry 1 waits until the time passes 0.5.
            if (stateData.prepareFx[i].timeCreate < _runStateTime && spawnPrepareFxIndex <= i)
            {
                SpawnPrepareEffect(i);
                spawnPrepareFxIndex++;
            }
        }

        length = stateData.auraFx.Length;
        for (int i = 0; i < length; i++)
        {
            if (stateData.auraFx[i].timeCreate < _runStateTime && spawnAuraFxIndex <= i)
            {
                SpawnAuraEffect(i);
                spawnAuraFxIndex++;
            }
        }
        // The projectile launches only once per entry, and the shake marks the launch.
        if (stateData.projectile.timeCreate < _runStateTime && !isSpawnProjectile)
        {
            SingletonMono<CameraFxHandle>.I.ShakeShort();
            SpawnProjectile();
            isSpawnProjectile = true;
        }

        if (hitUltimateMove)
        {
            // During a clash, each time the delay runs below zero the projectile is pushed again
            // and a new random delay of up to 0.4 s is drawn. This relies on superSkill having
            // been set by SpawnProjectile. The delay is not reset in EnterState, so it carries
            // over between uses.
            if (_pushUltimateMoveDelay < 0)
            {
                _pushUltimateMoveDelay = Random.Range(0f, 0.4f);
                superSkill.OwnerPushSpeed(stateData.pushSpeed);
            }
            else
            {
                _pushUltimateMoveDelay -= Time.deltaTime;
            }
        }

        _runStateTime += Time.deltaTime;
    }

    public override void CheckNextState()
    {
        // While a clash is on, endTime is ignored, and the state lasts until a ChangeState call
        // such as the one in ReloadState's isEndSkill branch.
        if (!hitUltimateMove && _runStateTime > stateData.endTime)
        {
            _parent.ChangeState(_parent.idleState);
        }
    }
    public override void ExitState()
    {
        _parent.canBeDashAtk = false;
        // The AI task is reported complete on every exit, however the state ended.
        _parent.aiControl.CompleteTask();
        if (auraFxSpawn.Count > 0)
        {
            _parent.effectSpam.DespawnPrefabs(auraFxSpawn);
            auraFxSpawn.Clear();
        }
        if (prepareFxSpawn.Count > 0)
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

    #region function for ultimate skill
    private void AddPrefabs()
    {
        int length = stateData.prepareFx.Length;
        for (int i = 0; i < length; i++)
        {
            _parent.effectSpam.AddNewPrefab(stateData.prepareFx[i].prefab, 1, 5);
        }

        length = stateData.auraFx.Length;
        for (int i = 0; i < length; i++)
        {
            _parent.effectSpam.AddNewPrefab(stateData.auraFx[i].prefab, 1, 5);
        }

        _parent.effectSpam.AddNewPrefab(stateData.projectile.prefab, 1, 1);
    }

    private void SpawnProjectile()
    {
        _parent.audioHandle.PlaySound(SoundIndex.FINAL_SKILL_LAUNCH);
        Transform obj = _parent.effectSpam.SpawnPrefab(stateData.projectile.prefab);
        obj.position = _parent.CalculatorSpawnPosition(stateData.projectile.offset);
        obj.right = atkDirection;
        superSkill = obj.GetComponent<BaseSkill>();
        superSkill.StartSkill(_parent);
        if (!stateData.projectile.isAutoDestroy)
        {
            // A lasting projectile joins the aura list, so ExitState returns it to the pool
            // together with the aura effects.
            auraFxSpawn.Add(obj);
        }
        if (prepareFxSpawn.Count > 0)
        {
            // Launching ends the preparation phase, so the prepare effects still alive are
            // returned to the pool here and not in ExitState.
            _parent.effectSpam.DespawnPrefabs(prepareFxSpawn);
            prepareFxSpawn.Clear();
        }
    }

    private void SpawnAuraEffect(int _index)
    {
        Transform obj = _parent.effectSpam.SpawnPrefab(stateData.auraFx[_index].prefab);
        obj.position = _parent.CalculatorSpawnPosition(stateData.auraFx[_index].offset);
        obj.right = atkDirection;
        if (!stateData.auraFx[_index].isAutoDestroy)
        {
            auraFxSpawn.Add(obj);
        }
    }

    private void SpawnPrepareEffect(int _index)
    {
        Transform obj = _parent.effectSpam.SpawnPrefab(stateData.prepareFx[_index].prefab);
        obj.position = _parent.CalculatorSpawnPosition(stateData.prepareFx[_index].offset);
        obj.right = atkDirection;
        if (!stateData.prepareFx[_index].isAutoDestroy)
        {
            prepareFxSpawn.Add(obj);
        }
    }

    #endregion
}
