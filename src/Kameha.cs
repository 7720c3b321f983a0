/*
 * Beam skill that grows or shrinks from startPoint and can clash with an opposing KI_BEAM.
 * StartSkill caches half sprite widths once per pooled instance and resets all per-cast state.
 * Each frame, Update moves the tip by currentSpeed minus the push received this frame, then
 * overlap-checks the beam. Beams push each other through OwnerPushSpeed and OppenentPushSpeed. A
 * hitbox takes up to five spaced ULTIMATE_MOVE_1 hits and then an ULTIMATE_MOVE_0 finisher that
 * ends the skill. The owner's state is reloaded when the beam is pushed back, wins a clash or
 * finishes.
 */
using UnityEngine;
using PathologicalGames;

public class Kameha : BaseSkill {
	Transform _mTrans;
	public float height;
	public Transform startPoint;
	public Transform midPoint;
	public Transform endPoint;

	public float moveSpeed;
	float currentSpeed;
	/// <summary>
	/// The opposing beam writes oppSpeed and Move clears it after each use, so a push only counts
	/// while it is renewed every frame.
	/// </summary>
	float oppSpeed = 0f;

	float midSprWidth;
	float startSprWidth;
	float endSprWidth;

	float currentDistance;
	float moveDirection;
	SpriteRenderer renderer;
	BoxCollider2D boxCollider2D;
	SpawnPool spawnPool;

	HitData hitNormal, hitData;

	float lastHitTime;
	int hitTime;
	/// <summary>
	/// isCheckHitKiBeam records that the first beam contact has been judged, and canHitOp keeps
	/// that single verdict for the rest of the cast.
	/// </summary>
	bool isCheckHitKiBeam, canHitOp;
	bool isEndSkill;
	Vector2 offset, textureScale;

	void Start() {
		_mTrans = transform;
	}

	public override void StartSkill(BaseCharacter _owner) {
		base.StartSkill(_owner);
		hitData = owner.GetHitData(HitDataIndexName.ULTIMATE_MOVE_0);
		hitNormal = owner.GetHitData(HitDataIndexName.ULTIMATE_MOVE_1);
		if (boxCollider2D == null) {
			renderer = midPoint.GetComponent<SpriteRenderer>();
			// get sprite width from midpoint to endpoint, divided by 2 for easy calculate
			startSprWidth = startPoint.GetComponent<SpriteRenderer>().sprite.rect.size.x/2;
			midSprWidth = midPoint.GetComponent<SpriteRenderer>().sprite.rect.size.x/2;
			endSprWidth = endPoint.GetComponent<SpriteRenderer>().sprite.rect.size.x/2;
			boxCollider2D = GetComponent<BoxCollider2D>();
		}
		// Every start resets these fields because a pooled instance keeps the values from its
		// previous cast.
		currentSpeed = moveSpeed;
		oppSpeed = 0;
		lastHitTime = 0;
		hitTime = 0;
		isEndSkill = false;
		canHitOp = false;
		isCheckHitKiBeam = false;
		ResetSkill();
	}

	public override void OwnerPushSpeed (float speed) {
		currentSpeed += speed;
	}

	public override void OppenentPushSpeed (float speed) {
		oppSpeed = speed;
	}

	private void ResetSkill() {
		// move direction
		moveDirection = (transform.localScale.x > 0f) ? 1 : -1;

		// init distance
		currentDistance = startSprWidth + endSprWidth ;

		// endPoint position
		Vector3 v3 = startPoint.right * moveDirection;
		endPoint.position = startPoint.position + v3 * currentDistance;
		
		// boxcollider 2d
		Vector2 v2 = boxCollider2D.size;
		v2.x = currentDistance;
		boxCollider2D.size = v2;
		v2.y = 0;
		v2.x /=  2;
		boxCollider2D.offset = v2;

		Vector3 v3scale = midPoint.localScale;
		v3scale.x = 1;
		midPoint.localScale = v3scale;
	}

	#region METHODS
	private void OnSpawned(SpawnPool pool) {
		spawnPool = pool;
	}

	void Update () {
		if (isEndSkill)
			return;
		Move();
		CheckHit();
	}

	void Move () {
		Vector3 v3 = startPoint.right * moveDirection;
		// Net growth per frame: currentSpeed 300 against oppSpeed 400 at a deltaTime of 0.02 gives
		// -2, so the beam shrinks.
		currentDistance += (currentSpeed - oppSpeed) * Time.deltaTime;
		endPoint.position = startPoint.position + v3 * currentDistance;
		// boxcollider 2d
		Vector2 vector2 = boxCollider2D.size;
		vector2.x = currentDistance ;
		boxCollider2D.size = vector2;
		vector2.y = 0;
		vector2.x /=  2;
		boxCollider2D.offset = vector2;

		Vector3 v3scale = midPoint.localScale;
		// With halved widths of 50, 25 and 50, a length of 200 gives a middle scale of (200 - 100)
		// / 25 = 4.
		v3scale.x = (currentDistance - startSprWidth - endSprWidth)/midSprWidth;
		midPoint.localScale = v3scale;
		// raio beam
		textureScale.x = v3scale.x;
		renderer.material.mainTextureScale = textureScale;
		// The offset follows Time.time, so the texture scrolls at a fixed rate whatever the beam's
		// length.
		offset.x = Time.time * -5;
		renderer.material.mainTextureOffset = offset;
		oppSpeed = 0;
		// When pushed back below its starting length, the beam reloads the owner's state with all
		// three flags set.
		if (currentDistance < startSprWidth + endSprWidth) {
			SuperSkillReloadParam param = new SuperSkillReloadParam(true, true, true);
			owner.currentState.ReloadState(param);
		}
	}

	private void CheckHit() {
		Vector3 center = (startPoint.position + endPoint.position)/2;
		float mag = Vector3.Distance(startPoint.position, endPoint.position);
		Vector2 boxSize = new Vector2(mag, height);
		RaycastHit2D[] hits = Physics2D.BoxCastAll(center, boxSize, startPoint.eulerAngles.z, Vector2.zero, 0, targetMask);
		int length = hits.Length;
		if (length > 0) {
			for (int i = 0; i < length; i++) {
				if (hits[i].transform == _mTrans)
					continue;
				
				if (hits[i].collider.CompareTag("KI_BLAST")) {
					hits[i].collider.GetComponent<BaseSkill>().GetDestroy();
				} else {
					if (hits[i].collider.CompareTag("KI_BEAM")) {
						BaseSkill skill = hits[i].collider.GetComponent<BaseSkill>();
						if (skill != null) {
							// After the first contact, only a beam that won the check keeps
							// pushing, and the break skips every other hit this frame.
							if (isCheckHitKiBeam) {
								if (canHitOp) {
									skill.OppenentPushSpeed(currentSpeed);
									break;
								}
							} else {
								isCheckHitKiBeam = true;
								// The clash is won only if both beams have a clear line to a
								// hitbox; otherwise this collider still goes on to the hitbox
								// check below.
								if (skill.CanHitOppenent() && CanHitOppenent()) {
									canHitOp = true;
									skill.OppenentPushSpeed(currentSpeed);
									SuperSkillReloadParam param = new SuperSkillReloadParam(false, true, false);
									owner.currentState.ReloadState(param);
									break;
								} 
							}
						}
					}
					HitboxArea hitbox = hits[i].collider.GetComponent<HitboxArea>();
					if (hitbox != null) {
						// Five normal hits at least 0.15 s apart come first. The next contact
						// after that deals the finisher with no interval check and stops Update
						// through isEndSkill.
						if (hitTime < 5) {
							if (Time.time - lastHitTime > 0.15f) {
								hitTime++;
								lastHitTime = Time.time;
								hitbox.parent.OnGetHit(hitNormal, hits[i].point);
								Transform fx = owner.effectSpam.SpawnPrefab(hitNormal.hitFx);
								fx.position = hits[i].point;
							}
						} else {
							isEndSkill = true;
							hitbox.parent.OnGetHit(hitData, hits[i].point);
							Transform fx = owner.effectSpam.SpawnPrefab(hitData.hitFx);
							fx.position = hits[i].point;
							SuperSkillReloadParam param = new SuperSkillReloadParam(true, false, false);
							owner.currentState.ReloadState(param);
						}
						
					}
				}
			}
		}
	}

	/// <summary>
	/// A box 2000 long centred 1000 ahead covers the line forward from startPoint. The own
	/// collider, KI_BLAST and KI_BEAM are skipped, so finding any hitbox means the path is clear.
	/// </summary>
	public override bool CanHitOppenent () {
		Vector3 moveVector = startPoint.right * moveDirection;
		Vector3 centerPoint = startPoint.position;
		Vector3 center = centerPoint + moveVector * 1000;
		Vector2 boxSize = new Vector2(2000, height);
		RaycastHit2D[] hits = Physics2D.BoxCastAll(center, boxSize, startPoint.eulerAngles.z, Vector2.zero, 0, targetMask);
		int length = hits.Length;
		if (length > 0) {
			for (int i = 0; i < length; i++) {
				if (hits[i].transform == _mTrans)
					continue;
				
				if (hits[i].collider.CompareTag("KI_BLAST")) {
					continue;
				}
				if (hits[i].collider.CompareTag("KI_BEAM")) {
					continue;
				}
				HitboxArea hitbox = hits[i].collider.GetComponent<HitboxArea>();
				if (hitbox != null) {
					return true;
				}	
			}
		}
		return false;
	}
	#endregion
}
