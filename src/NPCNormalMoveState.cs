/*
 * Runs an NPC's normal ranged attack from the current power data. It pays KI, plays a
 * hand-specific clip, and at set times after the start spawns one particle effect and one
 * projectile from the effect pool. LoadData registers both prefabs with the pool and must run
 * before the state is used. CanEnterState gates entry on KI, while ResetMove restarts the attack
 * in place. After endTime, the AI's NormalMoveThinking picks what comes next.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class NPCNormalMoveState : BasicState
{
    private NpcControl _parent;
    private bool isLeftHand;
    private float _runStateTime;
    private NormalMoveData stateData;
    private bool isSpawnParticle;
    private bool isSpawnProjectile;

    public NPCNormalMoveState(NpcControl fighter)
    {
        _stateID = StateID.NormalMoveStateID;
        _parent = fighter;
    }

    public override void LoadData()
    {
        stateData = _parent.currentPowerData.normalMoveData;
        _parent.effectSpam.AddNewPrefab(stateData.projectile.prefab, 5, 10);
        _parent.effectSpam.AddNewPrefab(stateData.particleFx.prefab, 3, 10);
    }

    public override void EnterState()
    {
        _parent.KI -= stateData.kiCost;
        _parent.ForceFacingEnemy();
        _parent.audioHandle.PlaySound(SoundIndex.NORMAL_SKILL);
        // EnterState does not flip isLeftHand. ExitState and ResetMove do, so consecutive attacks
        // alternate between the two clips.
        if (isLeftHand)
        {
            _parent.animator.Play(AnimationIndex.NORMAL_SKILL_0);
        }
        else
        {
            _parent.animator.Play(AnimationIndex.NORMAL_SKILL_1);
        }
        isSpawnParticle = false;
        isSpawnProjectile = false;
        _runStateTime = 0f;
    }
    public override void ExcuseState()
    {
        _runStateTime += Time.deltaTime;
        // Each spawn fires once per attack. Its flag is cleared on entry and on reset, then set on
        // the first frame past its timeCreate.
        if (_runStateTime > stateData.particleFx.timeCreate && !isSpawnParticle)
        {
            SpawnParticleFX();
            isSpawnParticle = true;
        }
        if (_runStateTime > stateData.projectile.timeCreate && !isSpawnProjectile)
        {
            SpawnProjectile();
            isSpawnProjectile = true;
        }
    }

    public override void CheckNextState()
    {
        if (_runStateTime > stateData.endTime)
        {
            _parent.aiControl.NormalMoveThinking();
        }
    }
    public override void ExitState()
    {
        isLeftHand = !isLeftHand;
    }

    public override bool CanEnterState()
    {
        if (_parent.KI >= stateData.kiCost)
        {
            return true;
        }
        return false;
    }

    public void ResetMove()
    {
        // Flips the hand itself, the way ExitState would. KI is charged here with no check of its
        // own, so the caller decides whether it is affordable.
        isLeftHand = !isLeftHand;
        _parent.KI -= stateData.kiCost;
        _parent.ForceFacingEnemy();
        _parent.audioHandle.PlaySound(SoundIndex.NORMAL_SKILL);
        if (isLeftHand)
        {
            _parent.animator.Play(AnimationIndex.NORMAL_SKILL_0);
        }
        else
        {
            _parent.animator.Play(AnimationIndex.NORMAL_SKILL_1);
        }
        isSpawnParticle = false;
        isSpawnProjectile = false;
        _runStateTime = 0f;
    }

    #region function for normal skill
    private void SpawnParticleFX()
    {
        Transform fx = _parent.effectSpam.SpawnPrefab(stateData.particleFx.prefab);
        fx.position = _parent.CalculatorSpawnPosition(stateData.particleFx.offset);
        fx.right = _parent.GetSkillDirection();
    }

    private void SpawnProjectile()
    {
        Transform obj = _parent.effectSpam.SpawnPrefab(stateData.projectile.prefab);
        obj.position = _parent.CalculatorSpawnPosition(stateData.projectile.offset);
        obj.right = _parent.GetSkillDirection();
        // The projectile is placed and aimed along the skill direction first, then started with
        // this NPC as its owner.
        obj.GetComponent<BaseSkill>().StartSkill(_parent);
    }
    #endregion

}
