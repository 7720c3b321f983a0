/*
 * Basic projectile that uses NORMAL_MOVE hit data after StartSkill. Each frame it raycasts this
 * frame's step along its local right and then moves. It despawns on any contact, destroying an
 * opposing KI_BLAST or hitting a hitbox. Spawning schedules a despawn after lifeTime, and
 * despawning shows the hit effect only if a contact happened.
 */
using UnityEngine;
using PathologicalGames;
public class KiBlast : BaseSkill {
	public float moveSpeed;
	public float lifeTime;
	private Transform _mTrans;
	private bool isCollider;
	private HitData hitData;
	void Start() {
		_mTrans = transform;
	}

	public override void StartSkill(BaseCharacter owner_) {
		base.StartSkill(owner_);
		hitData = owner.GetHitData(HitDataIndexName.NORMAL_MOVE);
	}
	void OnSpawned(SpawnPool pool) {
		// isCollider is cleared on each spawn because a pooled instance keeps the value from its
		// last flight.
		isCollider = false;
		pool.Despawn(transform, lifeTime);
	}

	void OnDespawned(SpawnPool pool) {
		if (isCollider) {
			Transform fx = owner.effectSpam.SpawnPrefab(hitData.hitFx);
			fx.position = _mTrans.position;
		}
	}
	
	public override void GetDestroy() {
		owner.effectSpam.DespawnPrefab(transform);
	}

	void Update () {
		Vector3 move = _mTrans.right * moveSpeed * Time.deltaTime;
		CheckHit(move);
		_mTrans.position += move;
	}

	void CheckHit (Vector2 move) {
		RaycastHit2D hit = Physics2D.Raycast(_mTrans.position, _mTrans.right, move.magnitude, targetMask);
		
		if (hit) {
			isCollider = true;
			if (hit.collider.CompareTag("KI_BLAST")) {
				hit.collider.GetComponent<BaseSkill>().GetDestroy();
				owner.effectSpam.DespawnPrefab(_mTrans);
				return;
			}
			HitboxArea hitbox = hit.collider.GetComponent<HitboxArea>();
			if (hitbox != null) {
				hitbox.parent.OnGetHit(hitData, _mTrans.position);
			}
			owner.effectSpam.DespawnPrefab(_mTrans);
		}
	}
}
