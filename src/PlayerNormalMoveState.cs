/*
 * Handles the KI-costing basic skill. Entering spends kiCost and plays one of two alternating hand
 * animations. After their configured delays, it spawns a particle effect and then a projectile
 * aimed at the opponent. The state returns to idle after endTime. Idle and move check
 * CanEnterState before switching in.
 */
using UnityEngine;

public class PlayerNormalMoveState : BasicState
{
	
	PlayerControl _parent;

	bool isLeftHand;

	float _runStateTime;

	NormalMoveData stateData;

	bool isSpawnParticle;
	bool isSpawnProjectile;

	public PlayerNormalMoveState(PlayerControl fighter)
	{
		_stateID =  StateID.NormalMoveStateID;
		_parent = fighter;
	}

	public override void LoadData()
	{
		stateData = _parent.currentPowerData.normalMoveData;
		// Registers pools for both prefabs so that the SpawnPrefab calls below can draw from them.
		_parent.effectSpam.AddNewPrefab(stateData.projectile.prefab, 5, 10);
		_parent.effectSpam.AddNewPrefab(stateData.particleFx.prefab, 3, 10);
	}

	public override void EnterState ()
	{
		_parent.KI -= stateData.kiCost;
		_parent.ForceFacingEnemy();
		_parent.audioHandle.PlaySound(SoundIndex.NORMAL_SKILL);
		if(isLeftHand)
		{
			_parent.animator.Play(AnimationIndex.NORMAL_SKILL_0);
		}
		else{
			_parent.animator.Play(AnimationIndex.NORMAL_SKILL_1);
		}
		isSpawnParticle = false;
		isSpawnProjectile = false;
		_runStateTime = 0;
	}

	public override void ExcuseState ()
	{
		_runStateTime += Time.deltaTime;
		// The flags make each spawn happen once per entry, and EnterState resets them. The timer
		// is advanced before the checks, so a timeCreate of 0 fires on the first frame.
		if(_runStateTime > stateData.particleFx.timeCreate && !isSpawnParticle)
		{
			SpawnParticleFX();
			isSpawnParticle = true;
		}

		if(_runStateTime > stateData.projectile.timeCreate && !isSpawnProjectile)
		{
			SpawnProjectile();
			isSpawnProjectile = true;
		}
	}

	void SpawnParticleFX()
	{
		Transform fx = _parent.effectSpam.SpawnPrefab(stateData.particleFx.prefab);
		fx.position = _parent.CalculatorSpawnPosition(stateData.particleFx.offset);
		fx.right = _parent.GetOpDirection();
	}

	void SpawnProjectile()
	{
		Transform projectile = _parent.effectSpam.SpawnPrefab(stateData.projectile.prefab);
		projectile.position = _parent.CalculatorSpawnPosition(stateData.projectile.offset);
		projectile.right = _parent.GetOpDirection();
		// Besides being placed and aimed, the projectile has its BaseSkill started with this
		// fighter as owner.
		projectile.GetComponent<BaseSkill>().StartSkill(_parent);
	}

	public override void CheckNextState ()
	{
		if(_runStateTime > stateData.endTime)
		{
			_parent.ChangeState(_parent.idleState);
		}
	}

	public override void ExitState ()
	{
		// Flipping on exit alternates the animation on each use. The flag starts false, so the
		// first use plays NORMAL_SKILL_1.
		isLeftHand = !isLeftHand;
	}

	public override bool CanEnterState()
	{
		// Exactly kiCost is enough. With 30 KI and a cost of 30, entry is allowed and leaves 0.
		if(_parent.KI >= stateData.kiCost)
		{
			return true;
		}
		return false;
	}
}
